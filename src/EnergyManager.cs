/*
 * Adds or subtracts energy in PlayerPrefs through the first DataHolder that FindObjectOfType
 * returns.
 */
using UnityEngine;

public class EnergyManager : MonoBehaviour
{
    public void addEnergy(int value)
    {
        FindObjectOfType<DataHolder>().energy += value;
    }

    public void spendEnergy(int value)
    {
        FindObjectOfType<DataHolder>().energy -= value;
    }
}
