using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the whole seconds left before its target spawns.
/// </summary>
public class CountdownText : MonoBehaviour
{
    public enum CountdownType
    {
        SCHOOL,
    }

    private School school;

    public void initialize(CountdownType type, GameObject target)
    {
        school = target.GetComponent<School>();
    }

    void Update()
    {
        GetComponent<Text>().text = Math.Ceiling(school.getRemainingTime()).ToString();
    }
}
