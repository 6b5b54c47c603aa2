/*
 * Sets up and handles many kinds of popup panels with one MonoBehaviour. Start branches on
 * popupType, fills child Text components with strings fetched by index from ParseXML, and for
 * several types resets the "spawnPopup" PlayerPrefs value to 0. Button handlers then act on the
 * player's choice: the ad methods go through AdManager, destroyPopup may open a shop or load a
 * scene before destroying the popup, and clickNext forwards to a BossTutorial. The
 * doubleGoldForRestart flag changes what showVideoFor2XGold and destroyPopup do, so
 * showVideoFor2XGoldSetForRestart must be called before either of them.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Popup : MonoBehaviour
{

    public enum PopupType
    {
        TEXT = 1,
        GIFT_CAR = 2,
        NOT_ENOUGH_ENERGY = 3,
        STATISTICS = 4,
        RATE_US = 5,
        DAILY_GIFT = 6,
        BOSS_GAME = 7,
        BOSS_MENU = 8,
        NOT_ENOUGH_CREDITS = 9,
        HELP_SCREEN = 10,
        DOUBLE_GOLD = 11,
        MORE_ENERGY = 12,
        CLAIM_CREDITS = 13,
        CLAIM_ENERGY = 14,
        GAME_CENTER_ERROR = 15,
      }

    /// <summary>
    /// Start checks this value against each branch in turn to pick a setup, and destroyPopup reads
    /// it again to choose the shop category and the follow-up action.
    /// </summary>
    public PopupType popupType;
	/// <summary>
	/// Start sets this only for NOT_ENOUGH_ENERGY and NOT_ENOUGH_CREDITS. When it is true,
	/// destroyPopup instantiates shopPanel before removing the popup.
	/// </summary>
	private bool showShop;
	public GameObject shopPanel;

	public int messageIndex;
	private Text text;
	private BossTutorial parentBossTutorial;
	/// <summary>
	/// This stays false unless showVideoFor2XGoldSetForRestart is called. When true, the ad reward
	/// applies to a restart, and destroyPopup reloads the current scene instead of the main menu.
	/// </summary>
	private bool doubleGoldForRestart;

  void Start ()
	{
		// Every branch after TEXT and BOSS_MENU reads labels from the same list by position. Index
		// 7 is reused for every confirm or next button label and index 8 for every "no" button, so
		// reordering that list changes many popups at once.
		ParseXML xml = FindObjectOfType<ParseXML> ();
		
		if (popupType == PopupType.TEXT) {
			text = transform.Find ("Text").GetComponent<Text> ();
			
		} else if (popupType == PopupType.GIFT_CAR) {
			text = transform.Find ("Text").GetComponent<Text> ();

			text.text = xml.getStandardPopupTexts () [1];

			PlayerPrefs.SetInt ("spawnPopup", 0);

			Text buttonText = transform.Find ("NextButton").GetComponent<Text> ();
			buttonText.text = xml.getStandardPopupTexts () [7];

		} else if (popupType == PopupType.NOT_ENOUGH_ENERGY) {
			text = transform.Find ("Text").GetComponent<Text> ();
			text.text = xml.getStandardPopupTexts () [0];
			showShop = true;

			Text buttonText = transform.Find ("NextButton").GetComponent<Text> ();
			buttonText.text = xml.getStandardPopupTexts () [7];

		} else if (popupType == PopupType.STATISTICS) {

			text = transform.Find ("Text").GetComponent<Text> ();
			string textString = xml.getStandardPopupTexts () [4];
			int abductions = calculateTotalAbductions ();
			// Each "*" in the template is replaced by the summed count, so a total of 37 turns
			// every "*" into "37".
			textString = textString.Replace ("*", abductions.ToString ());
			text.text = textString;

			Text buttonText = transform.Find ("NextButton").GetComponent<Text> ();
			buttonText.text = xml.getStandardPopupTexts () [7];

			Text title= transform.Find ("Title").GetComponent<Text> ();
			title.text = xml.getStandardPopupTexts () [9];

			PlayerPrefs.SetInt ("spawnPopup", 0);

		} else if (popupType == PopupType.RATE_US) {
			text = transform.Find ("Text").GetComponent<Text> ();
			text.text = xml.getStandardPopupTexts () [3];

			Text yes = transform.Find ("YesButton").GetComponent<Text> ();
			yes.text = xml.getStandardPopupTexts () [7];

			Text no = transform.Find ("NoButton").GetComponent<Text> ();
			no.text = xml.getStandardPopupTexts () [8];

			PlayerPrefs.SetInt ("spawnPopup", 0);

		} else if (popupType == PopupType.DAILY_GIFT) {
			text = transform.Find ("Monitor/Explanation").GetComponent<Text> ();
			string textString = xml.getStandardPopupTexts () [2];
			// Reads an int from PlayerPrefs, which is 0 when the key was never written. It is used
			// directly as an index into DAILY_GIFT_MONEYS, so it must stay within that array's
			// bounds.
			int dailyGiftIndex = PlayerPrefs.GetInt ("dailyGiftIndex");
			textString = textString.Replace ("*", GameData.DAILY_GIFT_MONEYS [dailyGiftIndex].ToString ());
			text.text = textString;

			Text money = transform.Find ("Monitor/Money").GetComponent<Text> ();
			string yesterdaysGift = "";
			// The Money field shows the previous entry and wraps around at the start. If the array
			// had 7 entries, index 0 would show element 6 and index 3 would show element 2.
			if (dailyGiftIndex == 0) {
				yesterdaysGift = GameData.DAILY_GIFT_MONEYS [GameData.DAILY_GIFT_MONEYS.Length - 1].ToString ();
			} else {
				yesterdaysGift = GameData.DAILY_GIFT_MONEYS [dailyGiftIndex - 1].ToString ();
			}
			money.text = yesterdaysGift;

			Text title = transform.Find ("Monitor/Title").GetComponent<Text> ();
			title.text = xml.getStandardPopupTexts () [5];

			Text no = transform.Find ("Monitor/NextButton").GetComponent<Text> ();
			no.text = xml.getStandardPopupTexts () [7];

			PlayerPrefs.SetInt ("spawnPopup", 0);

		} else if (popupType == PopupType.BOSS_MENU) {

			// The BossTutorial must sit on this same GameObject. It is stored here so that
			// clickNext can forward to it.
			parentBossTutorial = GetComponent<BossTutorial> ();
			parentBossTutorial.Initialize ();
			text = transform.Find ("Monitor/Explanation").GetComponent<Text> ();

			PlayerPrefs.SetInt ("spawnPopup", 0);

		} else if (popupType == PopupType.NOT_ENOUGH_CREDITS) {
			text = transform.Find ("Text").GetComponent<Text> ();
			text.text = xml.getStandardPopupTexts () [10];
			showShop = true;
		} else if (popupType == PopupType.DOUBLE_GOLD) {
			text = transform.Find ("Text").GetComponent<Text> ();
			text.text = xml.getStandardPopupTexts () [19];

			Text yes = transform.Find ("YesButton").GetComponent<Text> ();
			yes.text = xml.getStandardPopupTexts () [7];

			Text no = transform.Find ("NoButton").GetComponent<Text> ();
			no.text = xml.getStandardPopupTexts () [8];
		} else if (popupType == PopupType.MORE_ENERGY) {
			text = transform.Find ("Text").GetComponent<Text> ();
			string textString = xml.getStandardPopupTexts () [20];
			// The same constant 12 goes into both the sentence and the "2x" label, so the two
			// always show the same number.
			textString = textString.Replace ("*", 12.ToString ());
			text.text = textString;

			Text mul = transform.Find ("2x").GetComponent<Text> ();
			mul.text = 12.ToString ();

			Text yes = transform.Find ("YesButton").GetComponent<Text> ();
			yes.text = xml.getStandardPopupTexts () [7];

			Text no = transform.Find ("NoButton").GetComponent<Text> ();
			no.text = xml.getStandardPopupTexts () [8];
		} else if (popupType == PopupType.CLAIM_CREDITS) {
			MainMenu menu = FindObjectOfType<MainMenu> ();
			int reservedCredits = menu.getReservedCredits ();

			// This local variable hides the text field, so the field is left unassigned for
			// CLAIM_CREDITS, and likewise for CLAIM_ENERGY below.
			Text text = transform.Find ("Monitor/Explanation").GetComponent<Text> ();
			Text money = transform.Find ("Monitor/Money").GetComponent<Text> ();

			string textString = xml.getStandardPopupTexts () [23];
			textString = textString.Replace ("*", reservedCredits.ToString ());
			text.text = textString;
			money.text = reservedCredits.ToString ();
		} else if (popupType == PopupType.CLAIM_ENERGY) {
			MainMenu menu = FindObjectOfType<MainMenu> ();
			int reservedEnergy = menu.getReservedEnergy ();

			Text text = transform.Find ("Monitor/Explanation").GetComponent<Text> ();
			Text money = transform.Find ("Monitor/Money").GetComponent<Text> ();

			string textString = xml.getStandardPopupTexts () [24];
			textString = textString.Replace ("*", reservedEnergy.ToString ());
			text.text = textString;
			money.text = reservedEnergy.ToString ();
		} else if (popupType == PopupType.GAME_CENTER_ERROR) {
			transform.Find ("Text").GetComponent<Text> ().text = xml.getStandardPopupTexts () [25];
			transform.Find ("OKButton").GetComponent<Text> ().text = xml.getStandardPopupTexts () [7];
		} else if (popupType == PopupType.HELP_SCREEN) {

			transform.Find ("Monitor/OkButton").GetComponent<Text> ().text = xml.getStandardPopupTexts () [7];
			transform.Find ("Monitor/Title").GetComponent<Text> ().text = xml.getStandardPopupTexts () [11];
			transform.Find ("Monitor/Explanation-1/Explanation_1").GetComponent<Text> ().text = xml.getStandardPopupTexts () [12];
			transform.Find ("Monitor/Explanation-1/Explanation_2").GetComponent<Text> ().text = xml.getStandardPopupTexts () [13];
			transform.Find ("Monitor/Explanation-2/Explanation_1").GetComponent<Text> ().text = xml.getStandardPopupTexts () [14];
			transform.Find ("Monitor/Explanation-2/Explanation_2").GetComponent<Text> ().text = xml.getStandardPopupTexts () [15];
			transform.Find ("Monitor/Explanation-3/Explanation_1").GetComponent<Text> ().text = xml.getStandardPopupTexts () [16];
			transform.Find ("Monitor/Explanation-3/Explanation_2").GetComponent<Text> ().text = xml.getStandardPopupTexts () [17];
		
		}
    }
	
    void Update () {



    }

	public void showVideoFor2XGold(){
		// The popup is only deactivated here, not destroyed. With the restart flag set, AdManager
		// is also told that the reward belongs to a restart.
		AdManager adManager = FindObjectOfType<AdManager> ();
		adManager.showAds (AdManager.AdType.DOUBLE_GOLD);

		if (doubleGoldForRestart) {
			adManager.SetRewardForRestart ();
		}

		transform.gameObject.SetActive (false);
	}
	/// <summary>
	/// This must run before the player presses the ad or dismiss button, because both
	/// showVideoFor2XGold and destroyPopup read the flag at click time.
	/// </summary>
	public void showVideoFor2XGoldSetForRestart(){
		doubleGoldForRestart = true;
	}

	public void showVideoForExtraEnergy(){
		AdManager adManager = FindObjectOfType<AdManager> ();
		adManager.showAds (AdManager.AdType.MORE_ENERGY);

		destroyPopup ();
	}

	public void destroyPopup(){
		
		if(showShop){

			// The panel is parented to the root transform and its scale and anchored position are
			// then reset. This keeps it at full size and centred whatever values it gets when
			// parented.
			RectTransform realPanel = Instantiate(shopPanel, transform.root).GetComponent<RectTransform>();
			
			realPanel.transform.localScale = new Vector3(1f, 1f, 1f);
			
			realPanel.anchoredPosition3D = new Vector3(0, 0,0);
			
			// Category 1 is opened for missing credits. Otherwise category 2 is opened, which is
			// the NOT_ENOUGH_ENERGY case, since only these two types set showShop.
			if(popupType == PopupType.NOT_ENOUGH_CREDITS){
				
				realPanel.GetComponent<ShopEnergy>().showMarketCategory(1);
				
			}else{
				realPanel.GetComponent<ShopEnergy>().showMarketCategory(2);
				
			}
			
			
		}
		
		// GIFT_CAR continues into car selection through Prelevel. DOUBLE_GOLD leaves the scene,
		// going to MainMenu normally or reloading the current level when the restart flag is set.
		if(popupType == PopupType.GIFT_CAR){
			FindObjectOfType<Prelevel>().clickSelectCarsButton();
		}else if(popupType == PopupType.DOUBLE_GOLD){
			transform.gameObject.SetActive (false);
			if (!doubleGoldForRestart) {
				SceneManager.LoadScene ("MainMenu");

			} else {
				// Application.loadedLevelName is the name of the scene currently loaded, so this
				// restarts the same level.
				SceneManager.LoadScene (Application.loadedLevelName);
			}
		}
		
		
		// Unity carries out Destroy at the end of the frame, so the code above has already run on
		// the live object.
		Destroy(gameObject);
	}
	
	/**
	 * For the boss tutorial
	 */  
	public void setBossTutorial(BossTutorial boss){

		this.parentBossTutorial = boss;
	}
	public void clickNext(){
		
		// parentBossTutorial is null unless Start ran the BOSS_MENU branch or setBossTutorial was
		// called, so this only works on those popups.
		this.parentBossTutorial.clickNext();
	}


	public void clickResume()
	{
		PauseMenu menu = FindObjectOfType<PauseMenu> ();
		menu.continueGame ();

		// Instead of destroying the popup, this hides it by making it invisible and unclickable
		// through its CanvasGroup, so the same object stays in the scene.
		CanvasGroup canvasGroup = GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 0;
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
		
	}


	/**
	 * Sets a flag so that no more popups are shown asking to rate this app
	 */ 
	public void openStorePage()
	{
		PlayerPrefs.SetInt("ratedStorePage", 2);
	}

	/**
	 * Calculate how many cars have been abducted for statistics
	 * */
	private int calculateTotalAbductions()
	{
		
		int[] carsAbductedSlow = PlayerPrefsX.GetIntArray ("abductedCarsSlow");
		int[] carsAbductedAverage = PlayerPrefsX.GetIntArray ("abductedCarsAverage");
		int[] carsAbductedFast = PlayerPrefsX.GetIntArray ("abductedCarsFast");
		int total = 0;
		// The three arrays are summed one after another and negative entries are skipped, so they
		// never lower the total. For example, [3, -1, 2] adds 5.
		for (int i = 0; i < carsAbductedSlow.Length; i++) {
			if (carsAbductedSlow [i] >= 0) {
				total += carsAbductedSlow [i];
			}
		}
		for (int i = 0; i < carsAbductedAverage.Length; i++) {
			if (carsAbductedAverage [i] >= 0) {
				total += carsAbductedAverage [i];
			}
	
		}
		for (int i = 0; i < carsAbductedFast.Length; i++) {
			if (carsAbductedFast [i] >= 0) {
				total += carsAbductedFast [i];
			}

		}
		
		return total;
	}
}
