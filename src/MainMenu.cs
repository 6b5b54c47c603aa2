using UnityEngine;

public class MainMenu : MonoBehaviour
{
    /// <summary>Credits waiting to be claimed.</summary>
    public int getReservedCredits()
    {
        return PlayerPrefs.GetInt("reservedCredits");
    }

    /// <summary>Energy waiting to be claimed.</summary>
    public int getReservedEnergy()
    {
        return PlayerPrefs.GetInt("reservedEnergy");
    }
}
