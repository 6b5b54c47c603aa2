/*
 * Activates the car selection panel when clickSelectCarsButton is called.
 */
using UnityEngine;

public class Prelevel : MonoBehaviour
{
    public GameObject carSelectionPanel;

    public void clickSelectCarsButton()
    {
        carSelectionPanel.SetActive(true);
    }
}
