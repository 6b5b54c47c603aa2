/*
 * Each property reads or writes PlayerPrefs on every access and holds nothing itself. So every
 * DataHolder, and any code using PlayerPrefs directly, sees the same numbers, and energy += 5 is a
 * GetInt followed by a SetInt.
 */
using UnityEngine;

/// <summary>
/// The player's saved values, each kept in PlayerPrefs under its own name.
/// </summary>
public class DataHolder : MonoBehaviour
{
    public int money { get { return PlayerPrefs.GetInt("money"); } set { PlayerPrefs.SetInt("money", value); } }
    public int energy { get { return PlayerPrefs.GetInt("energy"); } set { PlayerPrefs.SetInt("energy", value); } }
    public int slowers { get { return PlayerPrefs.GetInt("slowers"); } set { PlayerPrefs.SetInt("slowers", value); } }
    public int lifters { get { return PlayerPrefs.GetInt("lifters"); } set { PlayerPrefs.SetInt("lifters", value); } }
    public int autoAbducts { get { return PlayerPrefs.GetInt("autoAbducts"); } set { PlayerPrefs.SetInt("autoAbducts", value); } }
    public int currentLevel { get { return PlayerPrefs.GetInt("currentLevel"); } set { PlayerPrefs.SetInt("currentLevel", value); } }
}
