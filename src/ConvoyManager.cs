using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives each car in the level its own number.
/// </summary>
public class ConvoyManager : MonoBehaviour
{
    public Dictionary<CarMovement, int> carIDs = new Dictionary<CarMovement, int>();

    public void attachCarID(CarMovement car)
    {
        carIDs[car] = carIDs.Count + 1;
    }
}
