using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cars driving in the level.
/// </summary>
public class Objects : MonoBehaviour
{
    public List<CarMovement> cars = new List<CarMovement>();

    public void addCar(CarMovement car)
    {
        cars.Add(car);
    }
}
