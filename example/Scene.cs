/*
 * Builds in code the scene objects and prefabs that the game's scripts look up by name and child
 * path. Build has to run first: it resets the engine and PlayerPrefs and loads the saved game. It
 * then makes the managers, canvas, prelevel, garage and shop, one popup prefab per popupTexts
 * entry, the countdown resource, and the school bus with its circle and stops. Prefabs are marked
 * through Engine.Prefab, which keeps them and their children out of Find and FindObjectOfType.
 * They stay there until Open instantiates a copy under Canvas and runs the frame in which it
 * starts. The static fields hold the objects that the example reads back afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the Unity editor would hold: the scene the scripts look things up in, and the prefabs they
/// instantiate, each with the child paths and components that the scripts find.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Set by Build and null before it runs; Canvas is the parent of every opened dialog, and
    /// Program tells whether a dialog is shown by whether its root is this object.
    /// </summary>
    public static GameObject Canvas, Bus, CarSelection;
    public static Text GarageMoney;
    /// <summary>
    /// Holds one prefab per popupTexts entry and is filled by Build; Open on a type without an
    /// entry throws KeyNotFoundException from the indexer.
    /// </summary>
    public static readonly Dictionary<Popup.PopupType, GameObject> Popups = new Dictionary<Popup.PopupType, GameObject>();

    // The labels that each dialog's branch of Popup.Start fills.
    private static readonly Dictionary<Popup.PopupType, string> popupTexts = new Dictionary<Popup.PopupType, string>
    {
        [Popup.PopupType.TEXT] = "Text",
        [Popup.PopupType.GIFT_CAR] = "Text NextButton",
        [Popup.PopupType.NOT_ENOUGH_ENERGY] = "Text NextButton",
        [Popup.PopupType.STATISTICS] = "Text NextButton Title",
        [Popup.PopupType.RATE_US] = "Text YesButton NoButton",
        [Popup.PopupType.DAILY_GIFT] = "Monitor/Explanation Monitor/Money Monitor/Title Monitor/NextButton",
        [Popup.PopupType.BOSS_MENU] = "Monitor/Explanation",
        [Popup.PopupType.NOT_ENOUGH_CREDITS] = "Text",
        [Popup.PopupType.HELP_SCREEN] = "Monitor/OkButton Monitor/Title Monitor/Explanation-1/Explanation_1 Monitor/Explanation-1/Explanation_2 " +
            "Monitor/Explanation-2/Explanation_1 Monitor/Explanation-2/Explanation_2 Monitor/Explanation-3/Explanation_1 Monitor/Explanation-3/Explanation_2",
        [Popup.PopupType.DOUBLE_GOLD] = "Text YesButton NoButton",
        [Popup.PopupType.MORE_ENERGY] = "Text 2x YesButton NoButton",
        [Popup.PopupType.CLAIM_CREDITS] = "Monitor/Explanation Monitor/Money",
        [Popup.PopupType.CLAIM_ENERGY] = "Monitor/Explanation Monitor/Money",
        [Popup.PopupType.GAME_CENTER_ERROR] = "Text OKButton",
    };

    /// <summary>Makes each child of the space-separated paths under root, with the components, and returns the last.</summary>
    public static GameObject Add(GameObject root, string paths, params Type[] components)
    {
        // Starts at root so that the return value is defined; after the loop it holds the object
        // at the end of the last path.
        GameObject child = root;
        foreach (string path in paths.Split(' '))
        {
            // Each path starts again at root, not where the previous path ended, so "Monitor/Title
            // Monitor/Explanation" puts both under the same Monitor.
            Transform parent = root.transform;
            foreach (string name in path.Split('/'))
            {
                // An existing child is reused, so a shared prefix such as Monitor is made only
                // once. SetParent still moves that child to the end of its parent's child list,
                // which can change the order in which Show prints siblings.
                Transform next = parent.Find(name) ?? new GameObject(name).transform;
                next.SetParent(parent);
                parent = next;
            }
            child = parent.gameObject;
            // Components go on the last object of every path. Adding again for a path that already
            // has one gives a second component of that type, and GetComponent returns the first.
            foreach (Type type in components)
            {
                child.AddComponent(type);
            }
        }
        return child;
    }

    /// <summary>Empties the engine, puts the saved game into PlayerPrefs and builds the scene and prefabs.</summary>
    public static void Build(params string[] savedGame)
    {
        Engine.Reset();
        foreach (string entry in savedGame)
        {
            // Each entry must contain '=', or pair[1] throws. The limit of 2 keeps any later '='
            // inside the value.
            string[] pair = entry.Split('=', 2);
            // Whole numbers, negative ones included, are stored with SetInt, so "money=1200"
            // becomes the int 1200. Anything else is stored as a string, so
            // "abductedCarsSlow=3,-1,4" stays text for PlayerPrefsX to split.
            if (int.TryParse(pair[1], out int number))
            {
                PlayerPrefs.SetInt(pair[0], number);
            }
            else
            {
                PlayerPrefs.SetString(pair[0], pair[1]);
            }
        }
        // currentLevel 3 gives "Level3"; this is the name AdManager reloads when a double gold
        // reward is set for a restart.
        Application.loadedLevelName = "Level" + PlayerPrefs.GetInt("currentLevel");

        // All managers share one object, so FindObjectOfType finds each through the first active
        // object that carries it.
        new GameObject("Managers", typeof(DataHolder), typeof(EnergyManager), typeof(ParseXML), typeof(Purchaser), typeof(AdManager),
            typeof(AnalyticsManager), typeof(TwitterManager), typeof(MainMenu), typeof(PauseMenu));
        // The single clip sits at index 0, the value of GameData.SoundType.MONEY_BUY, which
        // PlaySounds uses as the index into clips.
        new GameObject("Sounds", typeof(AudioSource), typeof(PlaySounds)).GetComponent<PlaySounds>().clips = new[] { new AudioClip { name = "money_buy" } };
        new GameObject("Game Manager", typeof(Objects), typeof(ConvoyManager));
        Canvas = new GameObject("Canvas");
        GameObject prelevel = new GameObject("Prelevel", typeof(Prelevel));
        // CarSelection starts inactive, so the GIFT_CAR job can print whether closing that dialog
        // turned it on.
        CarSelection = Add(prelevel, "CarSelection");
        CarSelection.SetActive(false);
        prelevel.GetComponent<Prelevel>().carSelectionPanel = CarSelection;
        GameObject garage = new GameObject("Garage", typeof(Garage));
        // Garage.moneyText and GarageMoney are the same Text, so Program reads exactly what
        // showChanges wrote.
        GarageMoney = garage.GetComponent<Garage>().moneyText = Add(garage, "Money", typeof(Text)).GetComponent<Text>();

        // The shop is a prefab and stays out of the scene until some script instantiates it, for
        // example through a popup's shopPanel field.
        GameObject shop = Engine.Prefab(new GameObject("ShopPanel", typeof(RectTransform), typeof(ShopEnergy), typeof(Animator)));
        ShopEnergy panel = shop.GetComponent<ShopEnergy>();
        panel.lockSprite = new Sprite { name = "lock" };
        panel.tickSprite = new Sprite { name = "tick" };
        // These CanvasGroups are the ones wired below to group1-3, adsGroup, buyGroup1 and
        // buyGroup2. BuyEnergy3 gets none and is created only by the Group_2 loop further down.
        Add(shop, "Monitor/Group_1 Monitor/Group_2 Monitor/Group_3 Monitor/Group_2/WatchAds Monitor/Group_2/BuyEnergy1 Monitor/Group_2/BuyEnergy2", typeof(CanvasGroup));
        Add(shop, "Monitor/Title Monitor/Explanation Monitor/NextButton Monitor/Scoreboard/MoneyPart/Value Monitor/Scoreboard/EnergyPart/Value Monitor/Group_1/Exchange/Title", typeof(Text));
        foreach (string item in new[] { "BuySlower", "BuyLifter", "BuyAutoAbduct" })
        {
            Add(shop, "Monitor/Group_1/" + item, typeof(Button), typeof(Animator));
            Add(shop, $"Monitor/Group_1/{item}/Title Monitor/Group_1/{item}/Price Monitor/Group_1/{item}/Owned", typeof(Text));
            Add(shop, $"Monitor/Group_1/{item}/Icon", typeof(Image)).GetComponent<Image>().sprite = new Sprite { name = "icon" };
            // Lock icons start disabled with the lock sprite, so Show prints <lock> only for items
            // where something enables them.
            Image lockIcon = Add(shop, $"Monitor/Group_1/{item}/LockIcon", typeof(Image)).GetComponent<Image>();
            lockIcon.sprite = panel.lockSprite;
            lockIcon.enabled = false;
        }
        foreach (string item in new[] { "FacebookLike", "FacebookShare", "TwitterFollow", "TwitterShare" })
        {
            Add(shop, "Monitor/Group_3/" + item, typeof(Button));
            Add(shop, $"Monitor/Group_3/{item}/Title Monitor/Group_3/{item}/Function", typeof(Text));
            Add(shop, $"Monitor/Group_3/{item}/Icon", typeof(Image)).GetComponent<Image>().sprite = new Sprite { name = "icon" };
        }
        foreach (string item in new[] { "WatchAds", "BuyEnergy1", "BuyEnergy2", "BuyEnergy3" })
        {
            Add(shop, $"Monitor/Group_2/{item}/Title Monitor/Group_2/{item}/Price Monitor/Group_2/{item}/Function", typeof(Text));
        }
        // The fields are wired after the hierarchy exists, because Find needs the children. When
        // the shop is instantiated, these references are repointed to the copy's own children.
        Transform monitor = shop.transform.Find("Monitor");
        panel.group1 = monitor.Find("Group_1").GetComponent<CanvasGroup>();
        panel.group2 = monitor.Find("Group_2").GetComponent<CanvasGroup>();
        panel.group3 = monitor.Find("Group_3").GetComponent<CanvasGroup>();
        panel.adsGroup = monitor.Find("Group_2/WatchAds").GetComponent<CanvasGroup>();
        panel.buyGroup1 = monitor.Find("Group_2/BuyEnergy1").GetComponent<CanvasGroup>();
        panel.buyGroup2 = monitor.Find("Group_2/BuyEnergy2").GetComponent<CanvasGroup>();
        panel.notEnoughMoneyColor = Color.red;
        // Program later looks under the shop for "WaitingPopup(Clone)", the name Instantiate gives
        // a copy of this prefab.
        panel.waitingPopup = Engine.Prefab(new GameObject("WaitingPopup"));

        // The prefab is named after its type. Each label path in the entry gets a Text, and
        // missing parents such as Monitor are made on the way.
        foreach (var texts in popupTexts)
        {
            GameObject popup = Engine.Prefab(new GameObject(texts.Key.ToString(), typeof(Popup)));
            Add(popup, texts.Value, typeof(Text));
            popup.GetComponent<Popup>().popupType = texts.Key;
            // Instantiate repoints only references into the copied popup hierarchy, so each opened
            // popup still refers to this shop prefab, not to a copy.
            popup.GetComponent<Popup>().shopPanel = shop;
            Popups[texts.Key] = popup;
        }
        // The pause dialog is a text dialog hidden through its CanvasGroup.
        Popups[Popup.PopupType.TEXT].AddComponent(typeof(CanvasGroup));
        ((BossTutorial)Popups[Popup.PopupType.BOSS_MENU].AddComponent(typeof(BossTutorial))).pages =
            new[] { "The boss car is faster than the others.", "Slow it down first.", "Then abduct it!" };

        // Registered under "CountdownText", the path that Resources.Load is answered for.
        Engine.AddResource("CountdownText", Engine.Prefab(new GameObject("CountdownText", typeof(Text), typeof(CountdownText))));
        // Radius 3 around the origin: the bus placed at (0, 0, 3) lies on it at Atan2(0, 3) = 0
        // degrees.
        GameObject circle = new GameObject("Circle", typeof(Circle));
        circle.GetComponent<Circle>().radius = 3;
        for (int i = 0; i < 3; i++)
        {
            // Three stops, each with a child tagged Student, which FindGameObjectsWithTag finds
            // while they are active. Given these three and maxNumberOfStudents 2,
            // Bus.setDestinations keeps the first two.
            Add(new GameObject("Stop" + i), "Student").tag = "Student";
        }
        Bus = new GameObject("SchoolBus", typeof(School), typeof(CarMovement), typeof(Bus));
        Add(Bus, "Egzoz", typeof(ParticleSystem));
        Bus.transform.position = new Vector3(0, 0, 3);
        // Both start disabled, so Frame neither starts nor updates them. CarMovement.FixedUpdate
        // reads a component from activeCircle and would throw while that is still unset.
        Bus.GetComponent<CarMovement>().enabled = false;
        Bus.GetComponent<Bus>().enabled = false;
        School school = Bus.GetComponent<School>();
        // Seconds to wait before spawning, before anything School.Start may change.
        school.spawnTime = 6;
        school.maxNumberOfStudents = 2;
        school.circle = circle;
        school.turnClockwise = true;
        // The bus waits in the scene until the example starts its job.
        Bus.SetActive(false);
    }

    /// <summary>Opens a dialog on the canvas and runs the frame in which it starts.</summary>
    public static Popup Open(Popup.PopupType type)
    {
        // Clone does not copy the prefab flag, so the copy is part of the scene, named after the
        // type plus "(Clone)". The frame then runs its Start.
        Popup popup = UnityEngine.Object.Instantiate(Popups[type], Canvas.transform).GetComponent<Popup>();
        Engine.Frame();
        return popup;
    }

    /// <summary>Opens the shop as the game does, by closing a not enough credits dialog, and runs its first frame.</summary>
    public static ShopEnergy OpenShop()
    {
        // The frame after the close lets the destroy take effect and whatever the close opened run
        // its Start. FindObjectOfType returns null if no ShopEnergy is in the scene.
        Open(Popup.PopupType.NOT_ENOUGH_CREDITS).destroyPopup();
        Engine.Frame();
        return UnityEngine.Object.FindObjectOfType<ShopEnergy>();
    }
}
