// Plays the engine's part: puts the saved game given as key=value arguments into PlayerPrefs,
// builds the scene, runs each job of the three scripts as a player would and prints what the
// screens show and what changed.
using System;
using UnityEngine;
using UnityEngine.UI;
using Type = Popup.PopupType;

// Every argument must be key=value. Build resets the engine and PlayerPrefs, then stores numbers
// with SetInt and anything else as a string, so money=1200 becomes the int 1200.
Scene.Build(args);
DataHolder data = UnityEngine.Object.FindObjectOfType<DataHolder>();
// DataHolder reads PlayerPrefs on every access, so State reports current values. The Buying job
// compares two State strings to tell whether a press changed anything.
string State() => $"money {data.money}, energy {data.energy}, slowers {data.slowers}, lifters {data.lifters}, autoAbducts {data.autoAbducts}";
Console.WriteLine($"Saved game: {State()}, level {data.currentLevel}");

void Job(string title) => Console.WriteLine("\n== " + title + " ==");

// Prints the visible labels, buttons and images under a screen.
void Show(Transform transform, string path = "")
{
    foreach (Transform child in transform)
    {
        // The continue comes before the recursive call, so an inactive child, or one whose
        // CanvasGroup has alpha 0, is skipped together with everything under it. Without a
        // CanvasGroup, null == 0 is false and the child is walked.
        if (!child.gameObject.activeSelf || child.GetComponent<CanvasGroup>()?.alpha == 0)
        {
            continue;
        }
        string name = path + child.gameObject.name, line = "";
        Text text = child.GetComponent<Text>();
        Button button = child.GetComponent<Button>();
        Image image = child.GetComponent<Image>();
        if (text != null)
        {
            // Any colour other than white is printed as (red); the shop's notEnoughMoneyColor is
            // red in Scene.
            line += $"\"{text.text}\"" + (text.color.Equals(Color.white) ? "" : " (red)");
        }
        if (button != null)
        {
            line += button.interactable ? " [on]" : " [off]";
        }
        // The lifted comparison is true only when a CanvasGroup exists and is not interactable;
        // with none, the result is null and nothing is added.
        if (child.GetComponent<CanvasGroup>()?.interactable == false)
        {
            line += " [off]";
        }
        if (image != null && image.enabled)
        {
            line += $" <{image.sprite?.name}>";
        }
        // A container with nothing to print gives no line, but its children are still walked.
        if (line != "")
        {
            Console.WriteLine($"  {name}: {line.Trim()}");
        }
        Show(child, name + "/");
    }
}

// At the end of a frame Destroy unparents the object, so a closed dialog's root becomes itself.
// Destroyed objects never compare equal to null here, so the root is checked instead.
bool Shown(Component component) => component.transform.root == Scene.Canvas.transform;

Popup Dialog(Type type)
{
    // Open has already run the dialog's Start frame, so the printed spawnPopup is the value it
    // left there.
    Popup popup = Scene.Open(type);
    Console.WriteLine($" {type} (spawnPopup {PlayerPrefs.GetInt("spawnPopup")}):");
    Show(popup.transform);
    return popup;
}

void Close(Component component)
{
    // The frame makes the destroy take effect, so later Find and FindObjectOfType calls no longer
    // see the object.
    UnityEngine.Object.Destroy(component.gameObject);
    Engine.Frame();
}

Job("Text dialogs");
foreach (Type type in new[] { Type.TEXT, Type.GIFT_CAR, Type.NOT_ENOUGH_ENERGY, Type.RATE_US, Type.NOT_ENOUGH_CREDITS, Type.DOUBLE_GOLD, Type.MORE_ENERGY, Type.GAME_CENTER_ERROR, Type.HELP_SCREEN })
{
    // A dialog waits to be shown.
    PlayerPrefs.SetInt("spawnPopup", 1);
    Close(Dialog(type));
}

Job("Statistics");
Console.WriteLine($" abducted slow {PlayerPrefs.GetString("abductedCarsSlow")}, average {PlayerPrefs.GetString("abductedCarsAverage")}, fast {PlayerPrefs.GetString("abductedCarsFast")}");
Close(Dialog(Type.STATISTICS));

Job("Daily gift");
Console.WriteLine($" dailyGiftIndex {PlayerPrefs.GetInt("dailyGiftIndex")}, gifts {string.Join(", ", GameData.DAILY_GIFT_MONEYS)}");
Close(Dialog(Type.DAILY_GIFT));

Job("Claim credits, claim energy");
Close(Dialog(Type.CLAIM_CREDITS));
Close(Dialog(Type.CLAIM_ENERGY));

Job("Boss tutorial");
// Next is pressed until the dialog leaves the canvas. The frame after each press lets a destroy
// take effect before Shown checks again; Scene gives this dialog three pages.
Popup boss = Dialog(Type.BOSS_MENU);
while (Shown(boss))
{
    boss.clickNext();
    Engine.Frame();
    Console.WriteLine(" next: " + (Shown(boss) ? boss.transform.Find("Monitor/Explanation").GetComponent<Text>().text : "closed"));
}

Job("Closing");
foreach (Type type in new[] { Type.NOT_ENOUGH_CREDITS, Type.NOT_ENOUGH_ENERGY })
{
    // The frame lets whatever the close opened start. The ShopEnergy found is then printed by
    // title and closed before the next type.
    Scene.Open(type).destroyPopup();
    Engine.Frame();
    ShopEnergy opened = UnityEngine.Object.FindObjectOfType<ShopEnergy>();
    Console.WriteLine($" {type} closed: the shop opens on " + opened.transform.Find("Monitor/Title").GetComponent<Text>().text);
    Close(opened);
}
Scene.Open(Type.GIFT_CAR).destroyPopup();
// No frame is needed here, since SetActive takes effect at once.
Console.WriteLine(" GIFT_CAR closed: car selection shown " + Scene.CarSelection.activeSelf);
Console.WriteLine(" DOUBLE_GOLD declined:");
Scene.Open(Type.DOUBLE_GOLD).destroyPopup();
Console.WriteLine(" DOUBLE_GOLD declined on a restart:");
// The restart flag is set before declining, for comparison with the plain decline above.
Popup declined = Scene.Open(Type.DOUBLE_GOLD);
declined.showVideoFor2XGoldSetForRestart();
declined.destroyPopup();
Engine.Frame();

Job("Double gold ad");
// The ad is run once plainly and once with the restart flag set first.
foreach (bool restart in new[] { false, true })
{
    Console.WriteLine(restart ? " watched on a restart:" : " watched:");
    Popup doubleGold = Scene.Open(Type.DOUBLE_GOLD);
    if (restart)
    {
        doubleGold.showVideoFor2XGoldSetForRestart();
    }
    int money = data.money;
    doubleGold.showVideoFor2XGold();
    // The ad result arrives through a zero-delay timer that the next Frame runs after its Update
    // pass. Without this frame, no reward would show yet.
    Engine.Frame();
    Console.WriteLine($" money {money} -> {data.money} (the level gave {PlayerPrefs.GetInt("levelGold")})");
}

Job("Extra energy ad");
int energy = data.energy;
Popup moreEnergy = Scene.Open(Type.MORE_ENERGY);
moreEnergy.showVideoForExtraEnergy();
Engine.Frame();
Console.WriteLine($" energy {energy} -> {data.energy}, dialog shown {Shown(moreEnergy)}");

Job("Resume");
// The pause menu has stopped the game.
Time.timeScale = 0;
// The TEXT prefab is the only dialog that Scene gives a CanvasGroup, so its alpha and interactable
// show whether resuming hid it.
Popup pause = Scene.Open(Type.TEXT);
pause.clickResume();
CanvasGroup pauseGroup = pause.GetComponent<CanvasGroup>();
Console.WriteLine($" time scale 0 -> {Time.timeScale}, pause dialog alpha {pauseGroup.alpha}, interactable {pauseGroup.interactable}");
Close(pause);

Job("Rate");
Popup rate = Scene.Open(Type.RATE_US);
rate.openStorePage();
Console.WriteLine(" ratedStorePage " + PlayerPrefs.GetInt("ratedStorePage"));
Close(rate);

Job("School bus");
// The bus was built inactive. Activating it and running one frame starts School, while the
// disabled CarMovement and Bus neither start nor update.
Scene.Bus.SetActive(true);
Engine.Frame();
School school = Scene.Bus.GetComponent<School>();
CarMovement bus = Scene.Bus.GetComponent<CarMovement>();
// The coefficient is 1 plus 0.05 for each level past the first, so currentLevel 3 gives 1.10.
// spawnTime is printed after School.Start could change it.
Console.WriteLine($" difficulty {GameData.getDifficultyCoefficient():F2}: waits {school.spawnTime:F2} s at {Scene.Bus.transform.position}");
// The countdown made in the bus's Start shows from the next frame on.
Engine.Frame();
// Each step runs 1 s of game time, or 50 frames of 0.02 s. Find sees only active scene objects, so
// the loop ends once the countdown is destroyed or hidden.
while (GameObject.Find("CountdownText(Clone)") is GameObject countdown)
{
    Console.WriteLine($"  countdown {countdown.GetComponent<Text>().text}, students shown {GameObject.FindGameObjectsWithTag("Student").Length}, bus moving {bus.enabled}");
    Engine.Run(1);
}
GameObject manager = GameObject.Find("Game Manager");
Console.WriteLine($" spawned: bus moving {bus.enabled}, students shown {GameObject.FindGameObjectsWithTag("Student").Length}, " +
    $"taking {Scene.Bus.GetComponent<Bus>().destinations.Length}, cars {manager.GetComponent<Objects>().cars.Count}, id {manager.GetComponent<ConvoyManager>().carIDs[bus]}");
// While the time scale is 1, each frame adds 0.02 s, so start lets the loop measure the drive in
// game seconds, giving up after 60.
float start = Time.time;
Engine.Run(1);
Console.WriteLine($" after 1 s at {Scene.Bus.transform.position}");
while (bus.enabled && Time.time - start < 60)
{
    Engine.Frame();
}
Console.WriteLine($" stopped after {Time.time - start:F1} s at {Scene.Bus.transform.position}, moving {bus.enabled}, marking {bus.reverseMarkMesh}");

Job("Shop opening");
// As in the Closing job, the shop is reached through a not enough credits dialog.
ShopEnergy shop = Scene.OpenShop();
Show(shop.transform);
shop.showMarketCategory(2);
Show(shop.transform.Find("Monitor/Group_2"));

Job("Power-up highlight");
// Read right after opening and again 2 s (100 frames) later, to show whether the shop changes this
// flag over time.
Console.WriteLine(" bumpShopPowerUp " + PlayerPrefs.GetInt("bumpShopPowerUp"));
Engine.Run(2);
Console.WriteLine(" 2 s after opening: bumpShopPowerUp " + PlayerPrefs.GetInt("bumpShopPowerUp"));

Job("Pages");
for (int press = 0; press < 3; press++)
{
    shop.clickNext();
    Console.WriteLine(" next: " + shop.transform.Find("Monitor/Title").GetComponent<Text>().text);
}
shop.showMarketCategory(3);
Console.WriteLine(" page 3: " + shop.transform.Find("Monitor/Title").GetComponent<Text>().text);

Job("Buying");
shop.showMarketCategory(1);
// Each item is pressed up to ten times and stops at the first press that changes none of the five
// values; selling energy is pressed only once.
foreach ((string item, Action press) in new (string, Action)[] { ("Slower", shop.clickBuySlower), ("Lifter", shop.clickBuyLifter), ("AutoAbduct", shop.clickBuyAutoAbduct), ("sell energy", shop.clickSellEnergy) })
{
    for (int count = 0; count < 10; count++)
    {
        string before = State();
        press();
        string after = State();
        Console.WriteLine($" {item}: " + (after == before ? "not enough, nothing changes" : after));
        if (after == before || item == "sell energy")
        {
            break;
        }
    }
}
// Printed after buying, so red prices and enabled lock icons show the new state.
Show(shop.transform.Find("Monitor"));

Job("Ad for energy");
energy = data.energy;
shop.clickWatchAds();
// 30 frames let the ad's result timer, and any delayed call due within 0.6 s, run before energy is
// read.
Engine.Run(0.6f);
Console.WriteLine($" energy {energy} -> {data.energy}, shown {shop.transform.Find("Monitor/Scoreboard/EnergyPart/Value").GetComponent<Text>().text}, ads button on {shop.adsGroup.interactable}");

Job("Energy pack");
shop.clickBuyButton(0);
// The popup is looked for right after the click and again after one frame, because destroys only
// take effect at the end of a frame.
Console.WriteLine(" waiting popup shown " + (shop.transform.Find("WaitingPopup(Clone)") != null));
Engine.Frame();
Console.WriteLine(" then shown " + (shop.transform.Find("WaitingPopup(Clone)") != null));

Job("Social");
shop.showMarketCategory(3);
// Buttons 0 and 2 are each followed by reads at 0.5 s (25 frames) and 0.7 s, to show on which side
// of those times any energy reward lands.
foreach (int social in new[] { 0, 2 })
{
    energy = data.energy;
    shop.clickSocialButton(social);
    Engine.Run(0.5f);
    Console.WriteLine($" 0.5 s later: energy {energy} -> {data.energy}; facebookLiked {PlayerPrefs.GetInt("facebookLiked")}, twitterFollowed {PlayerPrefs.GetInt("twitterFollowed")}");
    Engine.Run(0.2f);
    Console.WriteLine($" 0.7 s later: energy {energy} -> {data.energy}");
}
// These presses print nothing themselves; their effect shows in the Group_3 listing that follows.
shop.clickSocialButton(1);
shop.clickSocialButton(3);
Show(shop.transform.Find("Monitor/Group_3"));

Job("Back");
shop.clickBackButton();
Console.WriteLine(" garage money " + Scene.GarageMoney.text);
shop.destroyPanel();
Engine.Frame();
// Prints whether any ShopEnergy is still in the scene after destroyPanel and one frame.
Console.WriteLine(" shop open " + (UnityEngine.Object.FindObjectOfType<ShopEnergy>() != null));
