// Stand-in for PlayerPrefsX, the array helper the game used on PlayerPrefs: here an int array is
// kept as a comma-separated string, such as "3,-1,4".
using System;
using UnityEngine;

public static class PlayerPrefsX
{
    public static int[] GetIntArray(string key)
    {
        return Array.ConvertAll(PlayerPrefs.GetString(key).Split(',', StringSplitOptions.RemoveEmptyEntries), int.Parse);
    }
}
