using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages of the boss tutorial, shown one at a time in Monitor/Explanation of its popup; past the
/// last page the popup closes.
/// </summary>
public class BossTutorial : MonoBehaviour
{
    public string[] pages;
    private int page;

    public void Initialize()
    {
        page = 0;
        showPage();
    }

    public void clickNext()
    {
        page++;
        if (page < pages.Length)
        {
            showPage();
        }
        else
        {
            GetComponent<Popup>().destroyPopup();
        }
    }

    private void showPage()
    {
        transform.Find("Monitor/Explanation").GetComponent<Text>().text = pages[page];
    }
}
