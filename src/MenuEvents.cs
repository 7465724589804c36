/*
 * Runs the main menu screen. It opens the panel named by GameStatics.menuWidow and records opened
 * panels on BackStack for Escape navigation. It also keeps the free-cash counter and the social
 * and daily-bonus buttons in step with FreeCashManager. Rewards are granted in two places. Start
 * grants the daily bonus when the menu is re-entered after the bonus level. OnApplicationPause
 * grants a social reward when the player comes back from a social page opened through one of the
 * Open methods. Start must run before the button and reward methods, because it fills the cached
 * components they use.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuEvents : MonoBehaviour
{
	public GameObject mainMenuPanel;
	public GameObject levelsPanel;
	public GameObject infoPanel;
	public GameObject quitPanel;
	public GameObject optionsPanel;
	public GameObject freeCashPanel;
	public GameObject messagePanel;
	public GameObject confirmPanel;
	public GameObject freeCashCountLabel;
	public GameObject fbButtonObj;
	public GameObject twitterButtonObj;
	public GameObject vkButtonObj;
	public GameObject dailyBonusButtonObj;
  	public GameObject blocksPanel;
  	public GameObject walletObj;
    

	private Text freecashCountText;	
	private Button fbButton;
	private Button twitterButton;
	private Button vkButton;
	private Button dailyBonusButton;
	private Text playButtonText;
    
    private PlayerGoods pg;

	private MessagePanel mp;

	public Button googlePlusButton;

    public ShopEvents shopEventsScript;

	private SocialMask sMask;

	void Start () 
    {
		quitPanel.SetActive(false);
		infoPanel.SetActive(false);
		optionsPanel.SetActive(false);
		freeCashPanel.SetActive(false);
		messagePanel.SetActive(false);
		confirmPanel.SetActive(false);
		blocksPanel.SetActive(false);
		// The stack is rebuilt on every menu load, with the main menu at the bottom. This bottom
		// entry is what lets Update tell whether Escape should quit.
		BackStack.Clear();
		BackStack.Push(mainMenuPanel, true);
		switch (GameStatics.menuWidow) {
		case MenuWindows.Levels:
			mainMenuPanel.SetActive(false);
			levelsPanel.SetActive(true);
			BackStack.Push(levelsPanel, true);
			break;
		case MenuWindows.FreeCash:
			mainMenuPanel.SetActive(false);
			freeCashPanel.SetActive(true);
			BackStack.Push(freeCashPanel, true);
			break;

		case MenuWindows.Shop:
			// The shop panel is opened by ShopEvents itself, with argument 2, instead of being
			// pushed here.
			shopEventsScript.OnButtonShopSelectedClick (2);
			break;

		default:
			levelsPanel.SetActive(false);
			mainMenuPanel.SetActive(true);
			break;
		}



		OptionsManager.Init();
		FreeCashManager.Init ();

		freecashCountText = freeCashCountLabel.GetComponent<Text>();
		fbButton = fbButtonObj.GetComponent<Button>();
		twitterButton = twitterButtonObj.GetComponent<Button>();
		vkButton = vkButtonObj.GetComponent<Button>();
		dailyBonusButton = dailyBonusButtonObj.GetComponent<Button>();
		// Takes the first Text under the daily-bonus button, including inactive children.
		playButtonText = dailyBonusButton.GetComponentsInChildren<Text>(true)[0];
		FreeCashUpdate ();
        
        pg = walletObj.GetComponent<PlayerGoods>();
		mp = messagePanel.GetComponent<MessagePanel>();

        
		// This branch runs once after OnDailyBonusButton's level returns with a score. The score
		// is reset to -1 below so a later menu load does not pay it again.
		if (GameStatics.menuWidow == MenuWindows.FreeCash && GameStatics.dailyBonusScore != -1) {
			mp.OnMessagePanelOk += delegate(object sender, System.EventArgs args) {
				// The handler unsubscribes itself, so one OK press closes only this message.
				mp.OnMessagePanelOk = null;
				mp.Hide();
			};
			// The wallet gets 10% of the bonus score, rounded. For example, a score of 1234 gives
			// 123.4, which rounds to 123.
			int dailyBonusWalletScore = Mathf.RoundToInt(GameStatics.dailyBonusScore*0.1f);
			pg.AddWallet(dailyBonusWalletScore);
			Localization lz = Localization.getInstance();
			mp.Show(lz.Strings["CongratulationsText"], lz.Strings["YouHaveEarnedText"]+" "+dailyBonusWalletScore+" "+lz.Strings["ChashText"]);
			GameStatics.dailyBonusScore = -1;
		}


        
	}

	/// <summary>
	/// The counter starts at 1. It gains 1 if the daily bonus is available and 1 more if at least
	/// one social network is still available, no matter how many are. Daily bonus plus two networks
	/// shows 3.
	/// </summary>
	public void FreeCashUpdate() 
	{

		int freeCashCount = 1;
		if (FreeCashManager.isDailyBonusEnabled()) {
			freeCashCount+=1;
			dailyBonusButton.interactable = true;
			playButtonText.color = Color.white;
		}
		else {
			dailyBonusButton.interactable=false;
			playButtonText.color = Color.white;
		}

		bool socialEnabled = false;
		if (FreeCashManager.isSocilanEnabled(SocialMask.FACEBOOK)) {
			fbButton.interactable = true;
			socialEnabled = true;
		}
		else 
			fbButton.interactable = false;
		
		if (FreeCashManager.isSocilanEnabled(SocialMask.TWITTER)) {
			twitterButton.interactable = true;
			socialEnabled = true;
		}
		else 
			twitterButton.interactable = false;
		
		if (FreeCashManager.isSocilanEnabled(SocialMask.VK)) {
			// The Google Plus button is enabled and disabled by the VK flag.
			googlePlusButton.interactable = true;
			vkButton.interactable = true;
			socialEnabled = true;
		}
		else {
			vkButton.interactable = false;
			googlePlusButton.interactable = false;
		}

		if(socialEnabled)
			freeCashCount++;

		freecashCountText.text = freeCashCount.ToString();
	}



	public void OnDailyBonusButton() 
	{
		// These values are read back by Start on return: menuWidow FreeCash reopens the free-cash
		// panel, and the -1 score is expected to be replaced by the level before the bonus is
		// paid.
		GameStatics.menuWidow = MenuWindows.FreeCash;
		LevelsController.LevelIndex = -1;
		GameStatics.dailyBonusScore = -1;
		FreeCashManager.lastDailyBonus = System.DateTime.Now;
		FreeCashManager.Save();
		Application.LoadLevel("Level1");
	}

	public void OnButtonPlayClick() 
	{
		mainMenuPanel.SetActive(false);
		levelsPanel.SetActive(true);
		BackStack.Push(levelsPanel, true);
	}

	public void OnButtonInfoClick() {
		mainMenuPanel.SetActive(false);
		infoPanel.SetActive(true);
		BackStack.Push(infoPanel, true);
	}

	public void OnButtonFreeCashClick() 
	{
		FreeCashUpdate();
		mainMenuPanel.SetActive(false);
		freeCashPanel.SetActive(true);
		BackStack.Push(freeCashPanel, true);
	}

	void Update () 
	{
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// A count below 2 means only the main menu is on the stack. The quit panel is then
			// pushed with false, unlike the other panels.
			if (BackStack.getCount() < 2) {
				quitPanel.SetActive(true);
				BackStack.Push(quitPanel, false);
			}
			else 
				BackStack.Pop();
		}
	}

	
	public void OnButtonQuitClick() {
		Application.Quit();
	}


	public void OpenFacebook() 
	{
		// The mask records which page was opened so OnApplicationPause can reward it when the app
		// resumes.
		sMask = SocialMask.FACEBOOK;

		Application.OpenURL(
			Localization.getInstance().CurrectLanguage == SystemLanguage.Russian 
				?"https://www.facebook.com/pages/ExampleStudio/1000000000000001?ref=br_rs"
				:"https://www.facebook.com/pages/ExampleStudio/1000000000000002?ref=br_rs"
		);
	}
	
	public void OpenTwitter() 
	{
		sMask = SocialMask.TWITTER;
		Application.OpenURL("https://twitter.com/example_studio");
	}
	
	public void OpenVK() 
	{
		sMask = SocialMask.VK;
		Application.OpenURL("https://vk.com/examplestudio");
	}

	public void OpenGooglePlus() 
	{
		// Shares the VK flag, so visiting this page uses up the same reward as VK.
		sMask = SocialMask.VK;
		Application.OpenURL("https://plus.google.com/100000000000000000000/about");
	}

	void OnApplicationPause (bool pauseStatus) 
	{ 
		// Only resuming (pauseStatus false) counts. The mask set by an Open method picks which
		// network is turned off in FreeCashManager.
		if (!pauseStatus) {
			switch (sMask) {
				case SocialMask.FACEBOOK:
					FreeCashManager.DisableSocial(SocialMask.FACEBOOK);
					break;
				case SocialMask.TWITTER:
					FreeCashManager.DisableSocial(SocialMask.TWITTER);
					break;
				case SocialMask.VK:
					FreeCashManager.DisableSocial(SocialMask.VK);
					break;
				default: break;
			}
			if (sMask != SocialMask.NONE) {
				int scoreExtra = 500;
				pg.AddWallet(scoreExtra);

				Localization lz = Localization.getInstance();
				mp.Show(lz.Strings["CongratulationsText"], lz.Strings["YouHaveEarnedText"]+" "+scoreExtra+" "+lz.Strings["ChashText"]);
				BackStack.Push(messagePanel, true);
				FreeCashUpdate();
				FreeCashManager.Save();

				// Resetting to NONE keeps later resumes from paying the 500 again.
				sMask = SocialMask.NONE;
			}
		}
	}
}
