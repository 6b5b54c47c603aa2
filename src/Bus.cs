using System.Linq;
using UnityEngine;

public class Bus : MonoBehaviour
{
    // The students the bus takes, at most its number of seats.
    public GameObject[] destinations;

    public void setDestinations(GameObject[] students, int maxNumberOfStudents)
    {
        destinations = students.Take(maxNumberOfStudents).ToArray();
    }
}
