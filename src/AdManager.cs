using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows rewarded ads and gives the reward only when the ad was watched to the end: the level's
/// gold once more for DOUBLE_GOLD, 12 energy for MORE_ENERGY and 10 for DEFAULT_ENERGY.
/// </summary>
public class AdManager : MonoBehaviour
{
    public enum AdType
    {
        DOUBLE_GOLD,
        MORE_ENERGY,
        DEFAULT_ENERGY,
    }

    private bool rewardForRestart;

    public bool isReady()
    {
        return Advertisement.IsReady();
    }

    public void showAds(AdType type)
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = result =>
        {
            if (result == ShowResult.Finished)
            {
                giveReward(type);
            }
        };
        Advertisement.Show("rewardedVideo", options);
    }

    /// <summary>After a double gold ad, the level is reloaded instead of going to the main menu.</summary>
    public void SetRewardForRestart()
    {
        rewardForRestart = true;
    }

    private void giveReward(AdType type)
    {
        if (type == AdType.DOUBLE_GOLD)
        {
            // levelGold is the gold the level just gave.
            FindObjectOfType<DataHolder>().money += PlayerPrefs.GetInt("levelGold");
            SceneManager.LoadScene(rewardForRestart ? Application.loadedLevelName : "MainMenu");
        }
        else
        {
            FindObjectOfType<EnergyManager>().addEnergy(type == AdType.MORE_ENERGY ? 12 : 10);
        }
    }
}
