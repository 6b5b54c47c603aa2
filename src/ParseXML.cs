using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The game's texts, read from Resources/texts. Each list keeps the positions its callers index.
/// </summary>
public class ParseXML : MonoBehaviour
{
    private XElement texts;

    private string[] list(string name)
    {
        if (texts == null)
        {
            texts = XDocument.Parse(Resources.Load<TextAsset>("texts").text).Root;
        }
        return texts.Element(name).Elements().Select(element => element.Value).ToArray();
    }

    public string[] getStandardPopupTexts()
    {
        return list("popup");
    }

    public string[] getShopTexts()
    {
        return list("shop");
    }

    /// <summary>1 Slower, 2 Lifter, 3 AutoAbduct.</summary>
    public string getMarketTitles(int index)
    {
        return list("market")[index];
    }
}
