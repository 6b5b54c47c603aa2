/*
 * Checks the shop's first page against level and wallet settings. These include which lock icons
 * show, which buy buttons can be pressed and which prices turn red, that falling one short buys
 * nothing, and that clickNext on a bare panel opens Shop-I.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The shop's rules that the jobs rest on: unlocking, affording and the page cycle.</summary>
public class ShopRuleTests
{
    /// <summary>
    /// The rows bracket each threshold: the slower unlocks from level 8, the auto-abduct from 13
    /// and the lifter from 17.
    /// </summary>
    [Theory]
    [InlineData(7, false, false, false)]
    [InlineData(8, true, false, false)]
    [InlineData(12, true, false, false)]
    [InlineData(13, true, true, false)]
    [InlineData(16, true, true, false)]
    [InlineData(17, true, true, true)]
    public void PowerUpsUnlockAboveTheirLevels(int level, bool slower, bool autoAbduct, bool lifter)
    {
        Scene.Build("currentLevel=" + level);
        Transform group = Scene.OpenShop().group1.transform;
        Assert.Equal(!slower, group.Find("BuySlower/LockIcon").GetComponent<Image>().enabled);
        Assert.Equal(!autoAbduct, group.Find("BuyAutoAbduct/LockIcon").GetComponent<Image>().enabled);
        Assert.Equal(!lifter, group.Find("BuyLifter/LockIcon").GetComponent<Image>().enabled);
    }

    /// <summary>
    /// The slower costs 500 coins and the lifter 1000, while the auto-abduct depends on energy: 4
    /// is not enough and 5 is.
    /// </summary>
    [Theory]
    [InlineData(499, 4, false, false, false)]
    [InlineData(500, 5, true, false, true)]
    [InlineData(999, 0, true, false, false)]
    [InlineData(1000, 0, true, true, false)]
    public void PricesFollowMoneyAndAutoAbductFollowsEnergy(int money, int energy, bool slower, bool lifter, bool autoAbduct)
    {
        Scene.Build("currentLevel=20", "money=" + money, "energy=" + energy);
        Transform group = Scene.OpenShop().group1.transform;
        foreach ((string item, bool affordable) in new[] { ("BuySlower", slower), ("BuyLifter", lifter), ("BuyAutoAbduct", autoAbduct) })
        {
            Assert.Equal(affordable, group.Find(item).GetComponent<Button>().interactable);
            Assert.Equal(affordable ? Color.white : Color.red, group.Find(item + "/Price").GetComponent<Text>().color);
        }
    }

    [Fact]
    public void OneShortOfThePriceBuysNothing()
    {
        // 499 coins and 4 energy are each one short, so no counter moves and no sound is printed.
        Scene.Build("currentLevel=20", "money=499", "energy=4");
        ShopEnergy shop = Scene.OpenShop();
        shop.clickBuySlower();
        shop.clickBuyAutoAbduct();
        DataHolder data = JobTests.Data;
        Assert.Equal((499, 4, 0, 0), (data.money, data.energy, data.slowers, data.autoAbducts));
        Assert.Empty(Engine.Lines.FindAll(l => l.StartsWith("sound")));
    }

    [Fact]
    public void NextFromNoPageShowsTheFirst()
    {
        Scene.Build();
        // The panel is made straight from the popup's shopPanel prefab, with no page chosen,
        // instead of through Scene.OpenShop.
        ShopEnergy shop = Object.Instantiate(Scene.Popups[Popup.PopupType.NOT_ENOUGH_CREDITS].GetComponent<Popup>().shopPanel, Scene.Canvas.transform).GetComponent<ShopEnergy>();
        shop.clickNext();
        Assert.Equal("Shop-I", JobTests.Label(shop, "Monitor/Title"));
        Assert.Equal(1, shop.group1.alpha);
    }
}
