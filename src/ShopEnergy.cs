/*
 * Runs a three-page shop panel. The player buys power-ups with money or energy, gets energy from
 * ads, in-app purchases and social actions, and sells energy for money. Balances live on a
 * DataHolder and energy changes go through EnergyManager. After each change, updateTexts redraws
 * titles, counts, lock states and affordability colors. Update polls the balances every half
 * second and pays out social rewards after a short delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopEnergy : MonoBehaviour
{

    public CanvasGroup group1; // Panel (Item EXCHANGE)
    public CanvasGroup group2; // Panel (Energy Exchange)
    public CanvasGroup group3; // Panel (Social Exchange)
    public Sprite lockSprite;

    private ParseXML parser;
    private Text explanation;
    private Transform monitor;
    private Purchaser purchaser;
    private bool adsReady;
    private PlaySounds soundPlayer;

    private bool slowerUnlocked;
    private bool lifterUnlocked;
    private bool autoAbductUnlocked;
    private EnergyManager energyManager;
    /// <summary>
    /// Set to white in Start; the not-enough color comes from the inspector.
    /// </summary>
    private Color enoughMoneyColor;
    public Color notEnoughMoneyColor;

    /// <summary>
    /// The current page, 1 to 3; it starts at 0, so the first clickNext shows page 1.
    /// </summary>
    private int category;
    /// <summary>
    /// The Roman numeral added to the title; it is null until showMarketCategory picks a page.
    /// </summary>
    private string pageNoStr;

    private AdManager adManager;
    public CanvasGroup adsGroup;
    public CanvasGroup buyGroup1;
    public CanvasGroup buyGroup2;

    /// <summary>
    /// Accumulates frame time, and triggers a balance refresh each time it passes half a second.
    /// </summary>
    private float updateTimer;
    private Text moneyText;
    private Text energyText;
    public Sprite tickSprite;
    private DataHolder dataHolder;

    /// <summary>
    /// The social reward countdown: delayTick arms it, this timer measures it, and delayedEnergy
    /// holds the amount to grant when it ends.
    /// </summary>
    private float delayedTickTimer;
    private bool delayTick;
    private int delayedEnergy;

    public GameObject waitingPopup;
    /// <summary>
    /// The popup shown while a purchase is pending; it stays until DestroyWaitingPopup removes it.
    /// </summary>
    private GameObject instWaitingPopup;

    // Use this for initialization
    void Start()
    {
        dataHolder = FindObjectOfType<DataHolder>();
        energyManager = FindObjectOfType<EnergyManager>();
        purchaser = FindObjectOfType<Purchaser>();
        adManager = FindObjectOfType<AdManager>();
        soundPlayer = FindObjectOfType<PlaySounds>();

        int money = dataHolder.money;
     
        // monitor and parser are assigned only inside updateTexts, so that method has to have run
        // before this line, for example through showMarketCategory.
        moneyText = monitor.Find("Scoreboard/MoneyPart/Value").GetComponent<Text>();
        moneyText.text = money.ToString();

        int energy = dataHolder.energy;

        energyText = monitor.Find("Scoreboard/EnergyPart/Value").GetComponent<Text>();
        energyText.text = energy.ToString();

        enoughMoneyColor = Color.white;

        // Titles join shop text 1 with an energy amount: the ad reward of 10 is fixed here, while
        // purchase amounts come from GameData.ENERGY_IAP_COUNTS.
        group2.transform.Find("WatchAds/Title").GetComponent<Text>().text = parser.getShopTexts()[1] + "-" + 10.ToString();
        group2.transform.Find("BuyEnergy1/Title").GetComponent<Text>().text = parser.getShopTexts()[1] + "-" + GameData.ENERGY_IAP_COUNTS[0].ToString();
        group2.transform.Find("BuyEnergy2/Title").GetComponent<Text>().text = parser.getShopTexts()[1] + "-" + GameData.ENERGY_IAP_COUNTS[1].ToString();
        group2.transform.Find("BuyEnergy3/Title").GetComponent<Text>().text = parser.getShopTexts()[1] + "-" + GameData.ENERGY_IAP_COUNTS[2].ToString();

        group2.transform.Find("WatchAds/Price").GetComponent<Text>().text = parser.getShopTexts()[13];
        group2.transform.Find("WatchAds/Function").GetComponent<Text>().text = parser.getShopTexts()[2];
        group2.transform.Find("BuyEnergy1/Function").GetComponent<Text>().text = parser.getShopTexts()[3];
        group2.transform.Find("BuyEnergy2/Function").GetComponent<Text>().text = parser.getShopTexts()[3];
        group2.transform.Find("BuyEnergy3/Function").GetComponent<Text>().text = parser.getShopTexts()[3];

        
        string energy1Price = purchaser.GetCurrencyPrice(0);
        string energy2Price = purchaser.GetCurrencyPrice(1);
        string energy3Price = purchaser.GetCurrencyPrice(2);
        
        // If the first tier's price is the string FALSE, prices are treated as unavailable:
        // buyGroup1 and buyGroup2 become non-interactable and all three prices show a dash.
        if (energy1Price == "FALSE")
        {
            buyGroup1.interactable = false;
            buyGroup2.interactable = false;
            group2.transform.Find("BuyEnergy1/Price").GetComponent<Text>().text = "-";
            group2.transform.Find("BuyEnergy2/Price").GetComponent<Text>().text = "-";
            group2.transform.Find("BuyEnergy3/Price").GetComponent<Text>().text = "-";
        }
        else
        {
            group2.transform.Find("BuyEnergy1/Price").GetComponent<Text>().text = energy1Price;
            group2.transform.Find("BuyEnergy2/Price").GetComponent<Text>().text = energy2Price;
            group2.transform.Find("BuyEnergy3/Price").GetComponent<Text>().text = energy3Price;
        }
        

        monitor.Find("NextButton").GetComponent<Text>().text = parser.getStandardPopupTexts()[6];

        // Runs bumpPowerup two seconds after Start.
        Invoke("bumpPowerup", 2);

        group1.transform.Find("Exchange/Title").GetComponent<Text>().text = parser.getShopTexts()[5];
        
        group1.transform.Find("BuySlower/Title").GetComponent<Text>().text = parser.getMarketTitles(1);
        group1.transform.Find("BuySlower/Price").GetComponent<Text>().text = GameData.getMarketPrice(0).ToString();

        group1.transform.Find("BuyLifter/Title").GetComponent<Text>().text = parser.getMarketTitles(2);
        group1.transform.Find("BuyLifter/Price").GetComponent<Text>().text = GameData.getMarketPrice(1).ToString();

        group1.transform.Find("BuyAutoAbduct/Price").GetComponent<Text>().text = GameData.getMarketPrice(2).ToString();
        group1.transform.Find("BuyAutoAbduct/Title").GetComponent<Text>().text = parser.getMarketTitles(3);

        // Group3
        group3.transform.Find("FacebookLike/Title").GetComponent<Text>().text = parser.getShopTexts()[1] + "-" + 20.ToString();
        group3.transform.Find("FacebookShare/Title").GetComponent<Text>().text = parser.getShopTexts()[1] + "-" + 30.ToString();
        group3.transform.Find("TwitterFollow/Title").GetComponent<Text>().text = parser.getShopTexts()[1] + "-" + 20.ToString();
        group3.transform.Find("TwitterShare/Title").GetComponent<Text>().text = parser.getShopTexts()[1] + "-" + 30.ToString();

        group3.transform.Find("FacebookLike/Function").GetComponent<Text>().text = parser.getShopTexts()[15];
        group3.transform.Find("FacebookShare/Function").GetComponent<Text>().text = parser.getShopTexts()[16];
        group3.transform.Find("TwitterFollow/Function").GetComponent<Text>().text = parser.getShopTexts()[17];
        group3.transform.Find("TwitterShare/Function").GetComponent<Text>().text = parser.getShopTexts()[18];

        // On very wide screens the whole panel is shrunk to 93 percent.
        if (GameData.isVeryWideScreen())
        {
            transform.localScale = new Vector3(0.93f, 0.93f, 0.93f);
        }

        // A final refresh so that counts, locks and colors match the current balances.
        updateTexts();
    }

    // Update is called once per frame
    void Update()
    {
        // The counter is reset only when it exceeds 0.5, so ad availability and both balances are
        // re-read about twice a second rather than every frame.
        if (updateTimer>0.5f)
        {
            
            adsGroup.interactable = adManager.isReady();

            updateTimer = 0;

            int money = dataHolder.money;
     
            moneyText.text = money.ToString();

            int energy = dataHolder.energy;

            energyText.text = energy.ToString();




        }

        // A social reward is granted 0.6 seconds after the button press, after the browser link
        // has opened. delayedEnergy adds up the rewards pressed inside that window, each once.
        if (delayTick)
        {
            delayedTickTimer += Time.deltaTime;
            
            if (delayedTickTimer > 0.6f)
            {
                delayTick = false;
                delayedTickTimer = 0;
                addEnergy(delayedEnergy);
                // Cleared after paying, so that rewards pressed later start again from zero.
                delayedEnergy = 0;
                updateTexts();
            } 
        }

        // Incremented after the check, so a refresh runs on the frame after the counter passes
        // 0.5.
        updateTimer += Time.deltaTime;
        
    
    }


    private void bumpPowerup()
    {
        // A saved flag names the power-up to highlight: 1 is slower, 2 is lifter and 3 is
        // auto-abduct. The flag is reset to 0 after one bump, so the animation plays once; any
        // other value does nothing.
        int bumpPower = PlayerPrefs.GetInt("bumpShopPowerUp");

        if (bumpPower == 1) // Hiz geciktirici
        {
            group1.transform.Find("BuySlower").GetComponent<Animator>().SetTrigger("Bump");
            PlayerPrefs.SetInt("bumpShopPowerUp", 0);
        } else if (bumpPower == 2) // Yukaridan birakici
        {
            group1.transform.Find("BuyLifter").GetComponent<Animator>().SetTrigger("Bump");
            PlayerPrefs.SetInt("bumpShopPowerUp", 0);
        }
        else if (bumpPower == 3)
        {
            group1.transform.Find("BuyAutoAbduct").GetComponent<Animator>().SetTrigger("Bump");
            PlayerPrefs.SetInt("bumpShopPowerUp", 0);
        }

    }

    public void clickWatchAds()
    {
        adManager.showAds(AdManager.AdType.DEFAULT_ENERGY);
    }

    public void clickBuyButton(int tier)
    {
        // The popup is parented to this panel and stays until DestroyWaitingPopup is called.
        instWaitingPopup = Instantiate(waitingPopup, transform);
        purchaser.BuyConsumable(tier);
    }

    public void DestroyWaitingPopup()
    {
        // Does nothing if no popup was created or it was already destroyed.
        if (instWaitingPopup!=null)
        {
            Destroy(instWaitingPopup);
        }
    }

    public void addEnergy(int value)
    {
        // Used by the social payout in Update; it goes through EnergyManager and then redraws the
        // panel.
        energyManager.addEnergy(value);
        updateTexts();
    }

    public void clickBuySlower()
    {
        int money = dataHolder.money;
        int price = GameData.getMarketPrice(0);
        // Nothing changes unless money covers the price. For example, 500 money and a price of 300
        // leave 200 money and one more slower. If money falls short, not even the sound plays.
        if (money >= price)
        {
            money -= price;

            dataHolder.slowers = dataHolder.slowers + 1;
            dataHolder.money = money;
            updateTexts();

            soundPlayer.playSound(GameData.SoundType.MONEY_BUY);
        }
    }
    public void clickBuyLifter()
    {
        // Follows the same pattern as clickBuySlower, using market price index 1 and the lifter
        // count.
        int money = dataHolder.money;
        int price = GameData.getMarketPrice(1);
        if (money >= price)
        {
            money -= price;
            
            dataHolder.lifters = dataHolder.lifters + 1;
            dataHolder.money = money;
            updateTexts();

            soundPlayer.playSound(GameData.SoundType.MONEY_BUY);
        }
    }

    public void clickSellEnergy()
    {
        int money = dataHolder.money;
        int energy = dataHolder.energy;
        // Sells exactly one energy for 250 money, and does nothing at 0 energy; for example, 3
        // energy and 100 money become 2 energy and 350 money.
        if (energy > 0)
        {
            energyManager.spendEnergy(1);
            money += 250;


            dataHolder.money = money;

            soundPlayer.playSound(GameData.SoundType.MONEY_BUY);

            updateTexts();
        }
        
    }



    public void clickBuyAutoAbduct()
    {
        // Unlike the other two power-ups, this one is paid in energy, priced by market index 2.
        int energy = dataHolder.energy;
        int price = GameData.getMarketPrice(2);
        if (energy >= price)
        {
            energyManager.spendEnergy(price);
            energy -= price;

            int autoAbducts = dataHolder.autoAbducts + 1;
            dataHolder.autoAbducts = autoAbducts;

            Debug.Log("autoa: " + dataHolder.autoAbducts);
            Debug.Log("autob: " + autoAbducts);
            dataHolder.energy = energy;

            soundPlayer.playSound(GameData.SoundType.MONEY_BUY);
            updateTexts();
        }
    }

    public void clickNext()
    {
        // Cycles through pages 1, 2 and 3 and back to 1; from the initial 0, the first press shows
        // page 1.
        category++;
        if (category > 3)
        {
            category = 1;
        }

        showMarketCategory(category);
    }

    public void showMarketCategory(int category)
    {
        // Only 1 to 3 switch panels; any other value is stored but leaves the panels and the page
        // number as they were.
        this.category = category;
        if (category == 1)
        {
            activatePanel(group1, true);
            activatePanel(group2, false);
            activatePanel(group3, false);
            pageNoStr = "I";
        }
        else if (category == 2)
        {
            activatePanel(group1, false);
            activatePanel(group2, true);
            activatePanel(group3, false);
            pageNoStr = "II";
        }
        else if (category == 3)
        {
            activatePanel(group1, false);
            activatePanel(group2, false);
            activatePanel(group3, true);
            pageNoStr = "III";
        }

        updateTexts();
    }

    private void activatePanel(CanvasGroup panel, bool value)
    {
        // A hidden page stays in the hierarchy but cannot be seen, because alpha is 0, or clicked,
        // because it is not interactable and blocks no raycasts.
        if(value)
        {
            panel.alpha = 1;
            panel.interactable = true;
            panel.blocksRaycasts = true;
        }
        else
        {
            panel.alpha = 0;
            panel.interactable = false;
            panel.blocksRaycasts = false;
        }
    }

    public void clickBackButton()
    {
        // Plays the panel's Show animation trigger and, if a Garage exists in the scene, asks it
        // to refresh its display.
        GetComponent<Animator>().SetTrigger("Show");
        Garage garage = FindObjectOfType<Garage>();
        if (garage != null)
        {
            garage.showChanges();
        }
    }

    public void destroyPanel()
    {
        Destroy(gameObject);
    }

    /** 
    0 = Like
    1 = Share
    2 = Follow
    3 = TwitterShare
    */
    public void clickSocialButton(int socialMediaType)
    {
        if (socialMediaType == 0) // Like
        {
            Application.OpenURL("https://www.facebook.com/ExampleGamePage");
            // The reward is queued only on the first press, while the saved flag is set on every
            // press, so later presses just open the page without paying again.
            if (PlayerPrefs.GetInt("facebookLiked") != 1)
            {
                delayedEnergy += 20;
            }
            PlayerPrefs.SetInt("facebookLiked", 1);
            FindObjectOfType<AnalyticsManager>().sendFacebookLikedData();
            // Arms the delayed payout in Update; with nothing queued it pays 0 and only redraws.
            delayTick = true;
        }
        else if (socialMediaType == 1) // Share
        {
            Debug.Log("press face");
        }
        else if (socialMediaType == 2) // Follow
        {
            
            // Works like the Like branch, but with its own saved flag and analytics call.
            Application.OpenURL("https://twitter.com/ExampleGamePage");
            if (PlayerPrefs.GetInt("twitterFollowed") != 1)
            {
                delayedEnergy += 20;
            }
            PlayerPrefs.SetInt("twitterFollowed", 1);
            FindObjectOfType<AnalyticsManager>().sendTwitterFollowedData();
            delayTick = true;
            
        }
        else if (socialMediaType == 3) // TwitterShare
        {
            Debug.Log("press twitter");
            // Hands off to TwitterManager's login; no energy is granted here.
            FindObjectOfType<TwitterManager>().StartLogin();
        }
    }

 
    public void updateTexts()
    {
        // parser, monitor and dataHolder are looked up fresh on every call, which is how they
        // become available to Start and the other methods.
        parser = FindObjectOfType<ParseXML>();
        monitor = transform.Find("Monitor");

        // Before any page is chosen, pageNoStr is null, so the title ends with a bare dash.
        monitor.Find("Title").GetComponent<Text>().text = parser.getShopTexts()[0] + "-" + pageNoStr;
        // Kullanicinin temel bilgileri

        

        dataHolder = FindObjectOfType<DataHolder>();

        
        int money = dataHolder.money;

        
        int energy = dataHolder.energy;


        int lifters = dataHolder.lifters;
        int slowers = dataHolder.slowers;
        int autoAbducts = dataHolder.autoAbducts;

        group1.transform.Find("BuyLifter/Owned").GetComponent<Text>().text = lifters.ToString();
        group1.transform.Find("BuySlower/Owned").GetComponent<Text>().text = slowers.ToString();
        group1.transform.Find("BuyAutoAbduct/Owned").GetComponent<Text>().text = autoAbducts.ToString();

        explanation = monitor.Find("Explanation").GetComponent<Text>();
        // Pages 1 and 3 share one explanation text; page 2 and the initial 0 use another.
        if (category == 1 || category == 3)
        {
            explanation.text = parser.getShopTexts()[6];
        }
        else
        {
            explanation.text = parser.getShopTexts()[20];
        }

        moneyText = monitor.Find("Scoreboard/MoneyPart/Value").GetComponent<Text>();
        moneyText.text = money.ToString();

        energyText = monitor.Find("Scoreboard/EnergyPart/Value").GetComponent<Text>();
        energyText.text = energy.ToString();

        int currentLevel = dataHolder.currentLevel;

        // The unlock thresholds are strict: slower from level 8, auto-abduct from 13 and lifter
        // from 17. For example, level 13 unlocks slower and auto-abduct but not lifter.
        slowerUnlocked = currentLevel > 7;
        lifterUnlocked = currentLevel > 16;
        autoAbductUnlocked = currentLevel > 12;

        Button lifterButton = group1.transform.Find("BuyLifter").GetComponent<Button>();
        // An unlocked item is enabled only when affordable, with its price tinted to match. A
        // locked item shows the lock icon and hides its icon, price and owned count.
        if (lifterUnlocked)
        {
            if (money >= GameData.getMarketPrice(1))
            {
                lifterButton.interactable = true;
                lifterButton.transform.Find("Price").GetComponent<Text>().color = enoughMoneyColor;
            }
            else
            {
                lifterButton.interactable = false;
                lifterButton.transform.Find("Price").GetComponent<Text>().color = notEnoughMoneyColor;
            }
        }
        else
        {
            lifterButton.interactable = false;
            lifterButton.transform.Find("LockIcon").GetComponent<Image>().enabled = true;
            lifterButton.transform.Find("Icon").gameObject.SetActive(false);
            lifterButton.transform.Find("Price").gameObject.SetActive(false);
            lifterButton.transform.Find("Owned").gameObject.SetActive(false);
        }

        Button slowerButton = group1.transform.Find("BuySlower").GetComponent<Button>();
        if (slowerUnlocked)
        {
            if (money >= GameData.getMarketPrice(0))
            {
                slowerButton.interactable = true;
                slowerButton.transform.Find("Price").GetComponent<Text>().color = enoughMoneyColor;
            }
            else
            {
                slowerButton.interactable = false;
                slowerButton.transform.Find("Price").GetComponent<Text>().color = notEnoughMoneyColor;
            }
        }
        else
        {
            slowerButton.interactable = false;
            slowerButton.transform.Find("LockIcon").GetComponent<Image>().enabled = true;
            slowerButton.transform.Find("Icon").gameObject.SetActive(false);
            slowerButton.transform.Find("Price").gameObject.SetActive(false);
            slowerButton.transform.Find("Owned").gameObject.SetActive(false);
        }


        Button autoAbductButton = group1.transform.Find("BuyAutoAbduct").GetComponent<Button>();
        if (autoAbductUnlocked)
        {
            // Auto-abduct affordability is checked against energy rather than money, matching how
            // clickBuyAutoAbduct charges it.
            if (energy >= GameData.getMarketPrice(2))
            {
                
                autoAbductButton.interactable = true;
                autoAbductButton.transform.Find("Price").GetComponent<Text>().color = enoughMoneyColor;
            }
            else
            {
                autoAbductButton.interactable = false;
                autoAbductButton.transform.Find("Price").GetComponent<Text>().color = notEnoughMoneyColor;
            }
        }
        else
        {
            autoAbductButton.interactable = false;
            autoAbductButton.transform.Find("LockIcon").GetComponent<Image>().enabled = true;
            autoAbductButton.transform.Find("Icon").gameObject.SetActive(false);
            autoAbductButton.transform.Find("Price").gameObject.SetActive(false);
            autoAbductButton.transform.Find("Owned").gameObject.SetActive(false);
        }
        
        // A saved flag equal to 1 marks a social action as done; its button is then disabled and
        // shows the tick sprite.
        bool facebookShared = PlayerPrefs.GetInt("facebookShared") == 1;
        bool facebookLiked = PlayerPrefs.GetInt("facebookLiked") == 1;
        bool twitterFollowed = PlayerPrefs.GetInt("twitterFollowed") == 1;
        bool twitterShared = PlayerPrefs.GetInt("twitterShared") == 1;

        if (facebookLiked)
        {
            Button like = monitor.Find("Group_3/FacebookLike").GetComponent<Button>();
            like.interactable = false;
            like.transform.Find("Icon").GetComponent<Image>().sprite = tickSprite;
            
        }

        if (facebookShared)
        {
            Button share = monitor.Find("Group_3/FacebookShare").GetComponent<Button>();
            share.interactable = false;
            share.transform.Find("Icon").GetComponent<Image>().sprite = tickSprite;
            
        }

        if (twitterFollowed)
        {
            Button follow = monitor.Find("Group_3/TwitterFollow").GetComponent<Button>();
            follow.interactable = false;
            follow.transform.Find("Icon").GetComponent<Image>().sprite = tickSprite;
            
        }

        if (twitterShared)
        {
            Button twitterShare = monitor.Find("Group_3/TwitterShare").GetComponent<Button>();
            twitterShare.interactable = false;
            twitterShare.transform.Find("Icon").GetComponent<Image>().sprite = tickSprite;
            
        }

    }
}
