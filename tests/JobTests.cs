/*
 * Checks what each popup and shop action leaves behind: label text, PlayerPrefs values, DataHolder
 * counters and the lines Engine records. Every test starts with Scene.Build and key=value
 * settings, opens a popup with Scene.Open or the shop with Scene.OpenShop, and calls the public
 * click methods. Effects that come later are checked after Engine.Frame or Engine.Run has moved
 * time on. ShopRuleTests reuses Label and Data.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Type = Popup.PopupType;

// The engine stand-in is one static scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job, on a scene built as the example builds it.</summary>
public class JobTests
{
    /// <summary>
    /// Reads the Text found at a slash-separated child path under the component, the way every
    /// label check here does.
    /// </summary>
    public static string Label(Component component, string path) => component.transform.Find(path).GetComponent<Text>().text;

    /// <summary>
    /// The first DataHolder in the scene, from which money, energy and power-up counts are read
    /// back.
    /// </summary>
    public static DataHolder Data => Object.FindObjectOfType<DataHolder>();

    /// <summary>
    /// Each row gives a dialog, the child holding the label, the expected text and the expected
    /// spawnPopup value. The build sets spawnPopup to 1, so a 0 means opening that dialog cleared
    /// it.
    /// </summary>
    [Theory]
    [InlineData(Type.GIFT_CAR, "NextButton", "OK", 0)]
    [InlineData(Type.NOT_ENOUGH_ENERGY, "Text", "You don't have enough energy. Get more in the shop!", 1)]
    [InlineData(Type.RATE_US, "NoButton", "No", 0)]
    [InlineData(Type.MORE_ENERGY, "Text", "Watch a video to get 12 energy?", 1)]
    [InlineData(Type.HELP_SCREEN, "Monitor/Explanation-3/Explanation_2", "Energy is spent on each level.", 1)]
    public void TextDialogsFillTheirLabels(Type type, string path, string text, int spawnPopup)
    {
        Scene.Build("spawnPopup=1");
        Assert.Equal(text, Label(Scene.Open(type), path));
        Assert.Equal(spawnPopup, PlayerPrefs.GetInt("spawnPopup"));
    }

    [Fact]
    public void StatisticsTotalSkipsNegativeEntries()
    {
        // Negative entries are skipped: 3+4+5+2+7 gives 21, while counting the -1 and -2 would
        // give 18.
        Scene.Build("abductedCarsSlow=3,-1,4", "abductedCarsAverage=5,2", "abductedCarsFast=-2,7");
        Assert.Equal("You have abducted 21 cars so far.", Label(Scene.Open(Type.STATISTICS), "Text"));
    }

    /// <summary>
    /// Each row gives the stored gift index, the coins promised for tomorrow and the coins shown
    /// for today.
    /// </summary>
    [Theory]
    [InlineData(2, "500", "250")]
    [InlineData(0, "100", "1000")]
    public void DailyGiftShowsTomorrowsAndTodaysGift(int index, string tomorrow, string today)
    {
        Scene.Build("dailyGiftIndex=" + index);
        Popup popup = Scene.Open(Type.DAILY_GIFT);
        Assert.Equal($"Here is your daily gift! Come back tomorrow for {tomorrow} coins.", Label(popup, "Monitor/Explanation"));
        Assert.Equal(today, Label(popup, "Monitor/Money"));
    }

    [Fact]
    public void ClaimDialogsShowTheReservedAmounts()
    {
        Scene.Build("reservedCredits=150", "reservedEnergy=8");
        Assert.Equal("150", Label(Scene.Open(Type.CLAIM_CREDITS), "Monitor/Money"));
        Assert.Equal("You have 8 energy to claim!", Label(Scene.Open(Type.CLAIM_ENERGY), "Monitor/Explanation"));
    }

    [Fact]
    public void BossTutorialTurnsPagesThenCloses()
    {
        Scene.Build();
        Popup popup = Scene.Open(Type.BOSS_MENU);
        Assert.Equal("The boss car is faster than the others.", Label(popup, "Monitor/Explanation"));
        popup.clickNext();
        Assert.Equal("Slow it down first.", Label(popup, "Monitor/Explanation"));
        // Two clicks reach the last page and the third closes the dialog. Its clone is looked up
        // only after Engine.Frame, once the removal has taken effect.
        popup.clickNext();
        popup.clickNext();
        Engine.Frame();
        Assert.Null(Scene.Canvas.transform.Find("BOSS_MENU(Clone)"));
    }

    /// <summary>
    /// Closing either shortage dialog opens the shop on the page for what ran short: credits on
    /// Shop-I, energy on Shop-II.
    /// </summary>
    [Theory]
    [InlineData(Type.NOT_ENOUGH_CREDITS, "Shop-I")]
    [InlineData(Type.NOT_ENOUGH_ENERGY, "Shop-II")]
    public void ClosingOpensTheShopOnItsPage(Type type, string title)
    {
        Scene.Build();
        Scene.Open(type).destroyPopup();
        Engine.Frame();
        Assert.Equal(title, Label(Object.FindObjectOfType<ShopEnergy>(), "Monitor/Title"));
        Assert.Null(Scene.Canvas.transform.Find(type + "(Clone)"));
    }

    [Fact]
    public void ClosingGiftCarShowsTheCarSelection()
    {
        Scene.Build();
        Scene.Open(Type.GIFT_CAR).destroyPopup();
        // No frame is run, so the car selection has to be active as soon as destroyPopup returns.
        Assert.True(Scene.CarSelection.activeSelf);
    }

    /// <summary>
    /// Without the restart call the player goes to MainMenu; with it the current level, 13 here, is
    /// loaded again. Assert.Single checks that exactly one scene load is printed.
    /// </summary>
    [Theory]
    [InlineData(false, "load scene MainMenu")]
    [InlineData(true, "load scene Level13")]
    public void DecliningDoubleGoldLeavesForTheMenuOrReloads(bool restart, string line)
    {
        Scene.Build("currentLevel=13");
        Popup popup = Scene.Open(Type.DOUBLE_GOLD);
        if (restart)
        {
            popup.showVideoFor2XGoldSetForRestart();
        }
        popup.destroyPopup();
        Assert.Equal(line, Assert.Single(Engine.Lines, l => l.StartsWith("load scene")));
    }

    [Theory]
    [InlineData(false, "load scene MainMenu")]
    [InlineData(true, "load scene Level13")]
    public void WatchedDoubleGoldAdAddsTheLevelsGoldOnce(bool restart, string line)
    {
        Scene.Build("currentLevel=13", "money=1000", "levelGold=300");
        Popup popup = Scene.Open(Type.DOUBLE_GOLD);
        if (restart)
        {
            popup.showVideoFor2XGoldSetForRestart();
        }
        popup.showVideoFor2XGold();
        // The gold is not added at once. Money stays at 1000 until a second of engine time has
        // passed, then gains the level's 300 a single time.
        Assert.Equal(1000, Data.money);
        Engine.Run(1);
        Assert.Equal(1300, Data.money);
        Assert.Equal(line, Assert.Single(Engine.Lines, l => l.StartsWith("load scene")));
    }

    [Fact]
    public void WatchedExtraEnergyAdAdds12AndTheDialogCloses()
    {
        Scene.Build("energy=3");
        Scene.Open(Type.MORE_ENERGY).showVideoForExtraEnergy();
        Engine.Frame();
        Assert.Equal(15, Data.energy);
        Assert.Null(Scene.Canvas.transform.Find("MORE_ENERGY(Clone)"));
    }

    [Fact]
    public void ResumeRunsTheGameAndHidesThePauseDialog()
    {
        Scene.Build();
        Time.timeScale = 0;
        Popup pause = Scene.Open(Type.TEXT);
        pause.clickResume();
        Assert.Equal(1, Time.timeScale);
        // The dialog is hidden through its CanvasGroup: it becomes fully transparent and stops
        // catching clicks.
        Assert.False(pause.GetComponent<CanvasGroup>().blocksRaycasts);
        Assert.Equal(0, pause.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void RatingStoresTheFlag()
    {
        Scene.Build();
        Scene.Open(Type.RATE_US).openStorePage();
        Assert.Equal(2, PlayerPrefs.GetInt("ratedStorePage"));
    }

    /// <summary>
    /// Level 1 waits 6 seconds before the bus leaves and level 21 waits 3.
    /// </summary>
    [Theory]
    [InlineData(1, 6f)]
    [InlineData(21, 3f)]
    public void SchoolBusWaitsScaledByDifficultyThenDrivesOneRound(int level, float wait)
    {
        Scene.Build("currentLevel=" + level);
        Scene.Bus.SetActive(true);
        CarMovement bus = Scene.Bus.GetComponent<CarMovement>();
        // Stopping 0.1 seconds early finds the countdown on 1, the bus disabled and no students.
        // Another 0.2 seconds has the bus driving, the countdown gone, three students present and
        // the bus listed among the cars.
        Engine.Run(wait - 0.1f);
        Assert.False(bus.enabled);
        Assert.Equal("1", GameObject.Find("CountdownText(Clone)").GetComponent<Text>().text);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Student"));
        Engine.Run(0.2f);
        Assert.True(bus.enabled);
        Assert.Null(GameObject.Find("CountdownText(Clone)"));
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Student").Length);
        Assert.Contains(bus, Object.FindObjectOfType<Objects>().cars);
        // After 3 more seconds the bus is still driving; 5 seconds after that it has stopped
        // within 0.25 of (0, 0.05, 3).
        Engine.Run(3);
        Assert.True(bus.enabled);
        Engine.Run(5);
        Assert.False(bus.enabled);
        Assert.True(Vector3.Distance(Scene.Bus.transform.position, new Vector3(0, 0.05f, 3)) < 0.25f);
    }

    [Fact]
    public void OpeningTheShopShowsPricesCountsAndLocks()
    {
        // At level 13 the lifter is still locked, so its title shows but its price is hidden. The
        // energy packs show - as their price, and their group cannot be pressed.
        Scene.Build("money=600", "currentLevel=13", "slowers=2");
        ShopEnergy shop = Scene.OpenShop();
        Assert.Equal("500", Label(shop.group1, "BuySlower/Price"));
        Assert.Equal("2", Label(shop.group1, "BuySlower/Owned"));
        Assert.Equal("Lifter", Label(shop.group1, "BuyLifter/Title"));
        Assert.False(shop.group1.transform.Find("BuyLifter/Price").gameObject.activeSelf);
        Assert.Equal("Energy-10", Label(shop.group2, "WatchAds/Title"));
        foreach (string tier in new[] { "BuyEnergy1", "BuyEnergy2", "BuyEnergy3" })
        {
            Assert.Equal("-", Label(shop.group2, tier + "/Price"));
        }
        Assert.False(shop.buyGroup2.interactable);
    }

    [Fact]
    public void NextCyclesThePages()
    {
        Scene.Build();
        ShopEnergy shop = Scene.OpenShop();
        shop.clickNext();
        Assert.Equal("Shop-II", Label(shop, "Monitor/Title"));
        Assert.Equal((0, 1), (shop.group1.alpha, shop.group2.alpha));
        // From page 3 the next click wraps round to Shop-I.
        shop.showMarketCategory(3);
        shop.clickNext();
        Assert.Equal("Shop-I", Label(shop, "Monitor/Title"));
    }

    [Fact]
    public void BuyingChangesCountsMoneyEnergyAndLabels()
    {
        // The slower costs 500 and the lifter 1000, which spends all 1500 coins. The auto-abduct
        // takes 5 of the 6 energy, and the 1 left is too little to buy it again.
        Scene.Build("money=1500", "energy=6", "currentLevel=20");
        ShopEnergy shop = Scene.OpenShop();
        shop.clickBuySlower();
        shop.clickBuyLifter();
        shop.clickBuyAutoAbduct();
        Assert.Equal((0, 1, 1, 1, 1), (Data.money, Data.energy, Data.slowers, Data.lifters, Data.autoAbducts));
        Assert.Equal("1", Label(shop.group1, "BuyAutoAbduct/Owned"));
        Assert.False(shop.group1.transform.Find("BuyAutoAbduct").GetComponent<Button>().interactable);
        // The first sale turns the last energy into 250 coins, and the second changes nothing.
        // Three purchases and one sale make the four buy sounds.
        shop.clickSellEnergy();
        shop.clickSellEnergy();
        Assert.Equal((250, 0), (Data.money, Data.energy));
        Assert.Equal("250", Label(shop, "Monitor/Scoreboard/MoneyPart/Value"));
        Assert.Equal(4, Engine.Lines.FindAll(l => l == "sound money_buy").Count);
    }

    [Fact]
    public void WatchedAdAdds10EnergyAndTheAdsGroupFollowsReadiness()
    {
        Scene.Build("energy=1");
        ShopEnergy shop = Scene.OpenShop();
        // Switched off first, so the final check shows the group turned back on.
        shop.adsGroup.interactable = false;
        // The 10 energy comes only after a delay: 1 becomes 11 within 0.6 seconds.
        shop.clickWatchAds();
        Assert.Equal(1, Data.energy);
        Engine.Run(0.6f);
        Assert.Equal(11, Data.energy);
        Assert.True(shop.adsGroup.interactable);
    }

    [Fact]
    public void EnergyPackShowsTheWaitingPopupUntilTheStoreFails()
    {
        Scene.Build();
        ShopEnergy shop = Scene.OpenShop();
        // The waiting popup appears at once and is gone one frame later, when the purchase fails.
        shop.clickBuyButton(1);
        Assert.NotNull(shop.transform.Find("WaitingPopup(Clone)"));
        Engine.Frame();
        Assert.Null(shop.transform.Find("WaitingPopup(Clone)"));
    }

    [Theory]
    [InlineData(0, "FacebookLike", "facebookLiked", "analytics: facebook liked")]
    [InlineData(2, "TwitterFollow", "twitterFollowed", "analytics: twitter followed")]
    public void SocialRewardArrivesAfterTheDelayThenTheTick(int social, string button, string flag, string analytics)
    {
        Scene.Build("energy=5");
        ShopEnergy shop = Scene.OpenShop();
        // The flag and the analytics line come at once. The 20 energy and the tick icon come
        // between 0.58 and 0.62 seconds, and the button stays enabled until then.
        shop.clickSocialButton(social);
        Assert.Equal(1, PlayerPrefs.GetInt(flag));
        Assert.Contains("log: " + analytics, Engine.Lines);
        Engine.Run(0.58f);
        Assert.Equal(5, Data.energy);
        Assert.True(shop.group3.transform.Find(button).GetComponent<Button>().interactable);
        Engine.Run(0.04f);
        Assert.Equal(25, Data.energy);
        Assert.Equal("tick", shop.group3.transform.Find(button + "/Icon").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void SharingOnlyLogsAndTweetingStartsTheSignIn()
    {
        Scene.Build();
        ShopEnergy shop = Scene.OpenShop();
        shop.clickSocialButton(1);
        // Neither index 1 nor index 3 gives energy, even after a second. Index 3 logs that the
        // sign-in is unavailable.
        shop.clickSocialButton(3);
        Engine.Run(1);
        Assert.Equal(0, Data.energy);
        Assert.Contains("log: twitter sign-in is not available here", Engine.Lines);
    }

    /// <summary>
    /// bumpShopPowerUp picks the item to highlight: 1 the slower, 3 the auto-abduct, after which it
    /// is reset to 0. The value 4 highlights nothing and is left as it was.
    /// </summary>
    [Theory]
    [InlineData(1, "BuySlower animates Bump", 0)]
    [InlineData(3, "BuyAutoAbduct animates Bump", 0)]
    [InlineData(4, null, 4)]
    public void PowerUpHighlightTwoSecondsAfterOpening(int bump, string line, int after)
    {
        Scene.Build("bumpShopPowerUp=" + bump);
        Scene.OpenShop();
        Engine.Run(1.9f);
        Assert.DoesNotContain(Engine.Lines, l => l.EndsWith("Bump"));
        Engine.Run(0.2f);
        Assert.Equal(line, Engine.Lines.Find(l => l.EndsWith("Bump")));
        Assert.Equal(after, PlayerPrefs.GetInt("bumpShopPowerUp"));
    }

    [Fact]
    public void BackAnimatesRefreshesTheGarageAndDestroyPanelRemovesTheShop()
    {
        Scene.Build("money=700");
        ShopEnergy shop = Scene.OpenShop();
        // Going back plays Show on the panel and sets the garage money label to the stored 700.
        // destroyPanel removes the shop once a frame has run.
        shop.clickBackButton();
        Assert.Contains("ShopPanel(Clone) animates Show", Engine.Lines);
        Assert.Equal("700", Scene.GarageMoney.text);
        shop.destroyPanel();
        Engine.Frame();
        Assert.Null(Object.FindObjectOfType<ShopEnergy>());
    }
}
