/*
 * Restores normal game speed by setting Time.timeScale back to 1.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public void continueGame()
    {
        Time.timeScale = 1;
    }
}
