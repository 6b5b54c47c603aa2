/*
 * Writes the saved money into its label whenever showChanges is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class Garage : MonoBehaviour
{
    public Text moneyText;

    public void showChanges()
    {
        moneyText.text = FindObjectOfType<DataHolder>().money.ToString();
    }
}
