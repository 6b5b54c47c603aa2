// Stand-in for the app store's billing: no store can be reached here, so it always answers unpaid.
using UnityEngine;

public class Purchaser : MonoBehaviour
{
    /// <summary>"FALSE": the store has no price to give.</summary>
    public string GetCurrencyPrice(int index)
    {
        return "FALSE";
    }

    /// <summary>The purchase fails, and the shop drops its waiting popup.</summary>
    public void BuyConsumable(int index)
    {
        Debug.Log("purchase of energy pack " + index + " failed: no store here");
        FindObjectOfType<ShopEnergy>().DestroyWaitingPopup();
    }
}
