/*
 * Drives the coins popup, which is a set of six child screens with only one shown at a time.
 * Screen 1 offers a like reward, a video reward and a way into screen 2, the list of three coin
 * bundles. Screen 3 animates dots while a purchase is pending, screen 4 shows success, screen 5
 * shows a failure or cancel, and screen 6 shows the video reward. The purchase manager creates the
 * popup, picks the first screen through ShowScreen and ForceExit, and forwards billing results to
 * the OnPurchase methods. Game time is frozen in Start and restored by the manager when Exit or
 * Play closes the popup.
 */
using UnityEngine;

public class UnibillGetCoinsController : MonoBehaviour
{
	private UnibillPurchaseManager purchaseManager;
	
	private GameObject likeButton;
	private tk2dTextMesh likeCurrencyValue;
	
	private GameObject freeCoinsButton;
	private tk2dTextMesh freeCoinsText;
	
	private GameObject screen1;
	private GameObject screen2;
	
	private tk2dTextMesh bundle1PriceValue;
	private tk2dTextMesh bundle1Amount;
	
	private tk2dTextMesh bundle2PriceValue;
	private tk2dTextMesh bundle2Amount;
	
	private tk2dTextMesh bundle3PriceValue;
	private tk2dTextMesh bundle3Amount;
	
	private GameObject screen3;
	private tk2dTextMesh progressText;
	private string[] progressValues;
	
	private GameObject screen4;
	private tk2dTextMesh successText;
	
	private GameObject screen5;
	private tk2dTextMesh failedText;
	
	private GameObject screen6;
	private tk2dTextMesh videoSuccessText;
	private GameObject adsInfoText1;
	private GameObject adsInfoText2;

	/// <summary>
	/// Tracks the visible screen; Back reacts only when it is 1 or 2.
	/// </summary>
	private int currentScreenNum = 1;
	private bool _forceExit;

	/// <summary>
	/// The manager sets this when the popup opens straight on the bundle list, so Back on screen 2
	/// closes the popup instead of going to screen 1.
	/// </summary>
	public bool ForceExit
	{
		get
		{
			return _forceExit;
		}
		set
		{
			_forceExit = value;
		}
	}

	/// <summary>
	/// Children are found by name, so renaming objects in the prefab breaks these lookups. Prices
	/// are refreshed first so the bundle labels below read the latest localized strings.
	/// </summary>
	private void Awake()
	{
		UnibillPurchaseManager.SetBundlePrices();
		purchaseManager = GameObject.Find(GameParams.PURCHASE_MANAGER_NAME).GetComponent<UnibillPurchaseManager>();
		
		//screen1
		screen1 = GameUtils.FindChild(gameObject, "screen_1");
		
		freeCoinsButton = GameUtils.FindChild(screen1, "free_coins");
		freeCoinsText = GameUtils.FindChild(freeCoinsButton, "text").GetComponent<tk2dTextMesh>();

		likeButton = GameUtils.FindChild(screen1, "like_coins");
		// With purchases off, the buy button is removed and the other two buttons move to y 70 and
		// -70 to fill its place, keeping their x and z.
		if(!GameParams.IAP_ENABLED)
		{
			GameObject buyCoinsButton = GameUtils.FindChild(screen1, "buy_coins");
			Destroy(buyCoinsButton);
			
			freeCoinsButton.transform.localPosition = new Vector3(freeCoinsButton.transform.localPosition.x, 70, freeCoinsButton.transform.localPosition.z);
			likeButton.transform.localPosition = new Vector3(likeButton.transform.localPosition.x, -70, likeButton.transform.localPosition.z);
		}
		
		likeCurrencyValue = GameUtils.FindChild(likeButton, "like_value").GetComponent<tk2dTextMesh>();
		likeCurrencyValue.text = "" + GameParams.LIKEUS_COIN_AWARD;
		likeCurrencyValue.Commit();
		// A like already given dims the button to alpha 100/255 (about 0.39) and removes its
		// tk2dUIItem so it no longer takes clicks; LikeCoins does the same right after a like.
		if(PersistManager.IsLikeGiven())
		{
			GameUtils.SetColorFromRoot(likeButton, new Color(1, 1, 1, 100.0f/255.0f));
			Destroy(likeButton.GetComponent<tk2dUIItem>());
		}
		
		// Without an available video, the free coins button gets the same dimmed, unclickable
		// treatment and a changed label.
		if(!VideoAdManager.IsVideoAvailable())
		{
			freeCoinsText.text = "free coins for video unavailable";
			GameUtils.SetColorFromRoot(freeCoinsButton, new Color(1, 1, 1, 100.0f/255.0f));
			Destroy(freeCoinsButton.GetComponent<tk2dUIItem>());
		}
		//screen1
		
		//screen2
		screen2 = GameUtils.FindChild(gameObject, "screen_2");
		
		GameObject bundle1 = GameUtils.FindChild(screen2, "bundle_1");
		bundle1PriceValue = GameUtils.FindChild(bundle1, "price_value").GetComponent<tk2dTextMesh>();
		// Reads the static price string, which is either the default or a localized value copied
		// in by SetBundlePrices.
		bundle1PriceValue.text = UnibillPurchaseManager.BUNDLE_1_PRICE;
		bundle1PriceValue.Commit();
		Debug.Log("BUNDLE_1_PRICE_VALUE -> " + bundle1PriceValue.text);
		
		bundle1Amount = GameUtils.FindChild(bundle1, "bundle_text").GetComponent<tk2dTextMesh>();
		// Shows the coin count with a prefix, for example "x 3000" with the default bundle 1
		// amount.
		bundle1Amount.text = "x " + UnibillPurchaseManager.BUNDLE_1_COINS;
		bundle1Amount.Commit();
		Debug.Log("BUNDLE_1_COINS_AMOUNT -> " + bundle1Amount.text);
		
		GameObject bundle2 = GameUtils.FindChild(screen2, "bundle_2");
		bundle2PriceValue = GameUtils.FindChild(bundle2, "price_value").GetComponent<tk2dTextMesh>();
		bundle2PriceValue.text = UnibillPurchaseManager.BUNDLE_2_PRICE;
		bundle2PriceValue.Commit();
		Debug.Log("BUNDLE_2_PRICE_VALUE -> " + bundle2PriceValue.text);
		
		bundle2Amount = GameUtils.FindChild(bundle2, "bundle_text").GetComponent<tk2dTextMesh>();
		bundle2Amount.text = "x " + UnibillPurchaseManager.BUNDLE_2_COINS;
		bundle2Amount.Commit();
		Debug.Log("BUNDLE_2_COINS_AMOUNT -> " + bundle2Amount.text);
		
		GameObject bundle3 = GameUtils.FindChild(screen2, "bundle_3");
		bundle3PriceValue = GameUtils.FindChild(bundle3, "price_value").GetComponent<tk2dTextMesh>();
		bundle3PriceValue.text = UnibillPurchaseManager.BUNDLE_3_PRICE;
		bundle3PriceValue.Commit();
		Debug.Log("BUNDLE_3_PRICE_VALUE -> " + bundle3PriceValue.text);
		
		bundle3Amount = GameUtils.FindChild(bundle3, "bundle_text").GetComponent<tk2dTextMesh>();
		bundle3Amount.text = "x " + UnibillPurchaseManager.BUNDLE_3_COINS;
		bundle3Amount.Commit();
		Debug.Log("BUNDLE_3_COINS_AMOUNT -> " + bundle3Amount.text);
		//screen2
		
		//screen3
		screen3 = GameUtils.FindChild(gameObject, "screen_3");
		progressText = GameUtils.FindChild(screen3, "progress_text").GetComponent<tk2dTextMesh>();
		// Holds the four frames Update cycles through while a purchase is pending: empty, then
		// one, two and three dots.
		progressValues = new string[4];
		progressValues[0] = string.Empty;
		progressValues[1] = ".";
		progressValues[2] = ". .";
		progressValues[3] = ". . .";
		//screen3
		
		//screen4
		screen4 = GameUtils.FindChild(gameObject, "screen_4");
		successText = GameUtils.FindChild(screen4, "success_text").GetComponent<tk2dTextMesh>();
		//screen4
		
		//screen5
		screen5 = GameUtils.FindChild(gameObject, "screen_5");
		failedText = GameUtils.FindChild(screen5, "failed_text").GetComponent<tk2dTextMesh>();
		//screen5
		
		//screen6
		screen6 = GameUtils.FindChild(gameObject, "screen_6");
		videoSuccessText = GameUtils.FindChild(screen6, "success_text").GetComponent<tk2dTextMesh>();
		//screen6
		
		//ads info
		adsInfoText1 = GameUtils.FindChild(screen1, "ads_remove_info");
		// The ads notice is hidden once any purchase is recorded; ShowScreen repeats this check
		// each time screens 1 and 2 are shown.
		if(GameParams.ANY_PURCHASE_DONE)
		{
			adsInfoText1.SetActive(false);
		}
		
		adsInfoText2 = GameUtils.FindChild(screen2, "ads_remove_info");
		if(GameParams.ANY_PURCHASE_DONE)
		{
			adsInfoText2.SetActive(false);
		}
		//ads info
		
		currentScreenNum = 1;
	}
	
	/// <summary>
	/// Freezes game time while the popup is open; CoinsPopupDissmissed in the manager restores it.
	/// The popup starts 1.5 screen widths to the right and slides to x 0 in 0.7 s, and
	/// ignoretimescale is needed because timeScale is already 0.
	/// </summary>
	private void Start()
	{
		Time.timeScale = 0;
		Time.fixedDeltaTime = 0;
		
		transform.localPosition = new Vector3(GScreen.width * 3.0f / 2.0f, -70.0f, SpawnParams.Z_INGAME_MENU);
		iTween.MoveTo(gameObject, iTween.Hash("x" , 0, "time", 0.7f, "easetype", iTween.EaseType.easeOutQuint, "islocal", true, "oncomplete", "MenuOnScreen", "ignoretimescale", true , "space", Space.Self));
	}
	
	/// <summary>
	/// Activates the screen matching screenNum and hides the other five. Any other number only
	/// changes currentScreenNum and leaves visibility as it was.
	/// </summary>
	public void ShowScreen(int screenNum)
	{
		currentScreenNum = screenNum;
		
		if(currentScreenNum == 1)
		{
			screen1.SetActive(true);
			screen2.SetActive(false);
			screen3.SetActive(false);
			screen4.SetActive(false);
			screen5.SetActive(false);
			screen6.SetActive(false);
			
			if(GameParams.ANY_PURCHASE_DONE)
			{
				adsInfoText1.SetActive(false);
			}
		}
		else if(currentScreenNum == 2)
		{
			screen1.SetActive(false);
			screen2.SetActive(true);
			screen3.SetActive(false);
			screen4.SetActive(false);
			screen5.SetActive(false);
			screen6.SetActive(false);
			
			if(GameParams.ANY_PURCHASE_DONE)
			{
				adsInfoText2.SetActive(false);
			}
		}
		else if(currentScreenNum == 3)
		{
			screen1.SetActive(false);
			screen2.SetActive(false);
			screen3.SetActive(true);
			screen4.SetActive(false);
			screen5.SetActive(false);
			screen6.SetActive(false);
		}
		else if(currentScreenNum == 4)
		{
			screen1.SetActive(false);
			screen2.SetActive(false);
			screen3.SetActive(false);
			screen4.SetActive(true);
			screen5.SetActive(false);
			screen6.SetActive(false);
		}
		else if(currentScreenNum == 5)
		{
			screen1.SetActive(false);
			screen2.SetActive(false);
			screen3.SetActive(false);
			screen4.SetActive(false);
			screen5.SetActive(true);
			screen6.SetActive(false);
		}
		else if(currentScreenNum == 6)
		{
			screen1.SetActive(false);
			screen2.SetActive(false);
			screen3.SetActive(false);
			screen4.SetActive(false);
			screen5.SetActive(false);
			screen6.SetActive(true);
			
			// Rebuilt on each show so it reflects the current video reward value.
			videoSuccessText.text = "Tanks for watching ! You have " + GameParams.VIDEO_AD_VIEW_REWARD + " more coins !";
			videoSuccessText.Commit();
		}
	}
	
	/// <summary>
	/// Records the like persistently so Awake dims the button on later opens. It passes addCoins
	/// true so the manager adds the reward to saved currency and then tells the active scene's
	/// controller.
	/// </summary>
	private void LikeCoins()
	{
		FacebookController.LikeUsStatic();
		PersistManager.GiveLike();
		GameUtils.SetColorFromRoot(likeButton, new Color(1, 1, 1, 100.0f/255.0f));
		purchaseManager.CoinsEarned(GameParams.LIKEUS_COIN_AWARD, true);
		Destroy(likeButton.GetComponent<tk2dUIItem>());
	}

	/// <summary>
	/// Only starts the video; the reward and screen 6 come later from the manager's OnVideoAdEnd.
	/// </summary>
	private void FreeCoins()
	{
		purchaseManager.FreeCoins();
	}
	
	private void BuyCoins()
	{
		ShowScreen(2);
	}
	
	/// <summary>
	/// The manager restores time and notifies the scene before the popup object is destroyed.
	/// </summary>
	public void Exit()
	{
		purchaseManager.CoinsPopupDissmissed();
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Does nothing on screens 3 to 6.
	/// </summary>
	public void Back()
	{
		if(currentScreenNum == 1)
		{
			Exit();
		}
		else if(currentScreenNum == 2)
		{
			if(_forceExit)
			{
				Exit();
			}
			else
			{
				ShowScreen(1);
			}
		}
	}
	
	/// <summary>
	/// If the biller is ready, this starts the dots animation, shows screen 3 and asks the manager
	/// to buy bundle 1; the result comes back through one of the OnPurchase methods. Otherwise it
	/// goes straight to the failure screen with a null item, which that method does not read.
	/// </summary>
	public void Bundle1()
	{
		if(UnibillPurchaseManager.BILLER_READY)
		{
			processPurchase = true;
			
			ShowScreen(3);
			purchaseManager.InitiatePurchase(UnibillPurchaseManager.BUNDLE_1_ID);
		}
		else
		{
			OnPurchaseFailed(null);
		}
	}
	
	public void Bundle2()
	{
		if(UnibillPurchaseManager.BILLER_READY)
		{
			processPurchase = true;
			
			ShowScreen(3);
			purchaseManager.InitiatePurchase(UnibillPurchaseManager.BUNDLE_2_ID);
		}
		else
		{
			OnPurchaseFailed(null);
		}
	}
	
	public void Bundle3()
	{
		if(UnibillPurchaseManager.BILLER_READY)
		{
			processPurchase = true;
			
			ShowScreen(3);
			purchaseManager.InitiatePurchase(UnibillPurchaseManager.BUNDLE_3_ID);
		}
		else
		{
			OnPurchaseFailed(null);
		}
	}
	
	/// <summary>
	/// Purchase progress is timed with real time because Time.timeScale is 0 while the popup is
	/// open.
	/// </summary>
	private bool processPurchase;
	private float startTimeSinceStartup;
	private float processDelta;
	private float processTime;
	
	private float progressProcessTime;
	private int progressTextCounter;
	
	/// <summary>
	/// Uses realtimeSinceStartup because a timeScale of 0 makes Time.deltaTime zero. Each time more
	/// than 0.5 s builds up, it moves to the next frame and wraps after the last, for example
	/// counter 3 becomes 4, which is at least the length 4, so it resets to 0 and shows empty text.
	/// </summary>
	void Update()
	{
		if(processPurchase)
		{
			processDelta = Time.realtimeSinceStartup - startTimeSinceStartup;
			startTimeSinceStartup = Time.realtimeSinceStartup;
			
			processTime += processDelta;
			
			progressProcessTime += processDelta;
			if(progressProcessTime > 0.5f)
			{
				progressProcessTime = 0;
				
				progressTextCounter++;
				
				if(progressTextCounter >= progressValues.Length)
				{
					progressTextCounter = 0;
				}
				
				progressText.text = progressValues[progressTextCounter];
				progressText.Commit();
			}
		}
	}
	
	/// <summary>
	/// Remembered so Play can report the amount to the scene after the success screen.
	/// </summary>
	private int coinsEarnedFromPurchase = 0;
	
	/// <summary>
	/// Stops the animation and adds the bundle's coins to saved currency straight away, so Play
	/// later passes addCoins false to avoid adding them twice. An ID matching no bundle is credited
	/// with the bundle 2 amount.
	/// </summary>
	public void OnPurchaseComplete(PurchasableItem item)
	{
		processPurchase = false;
		
		string bundleId = item.Id;
		if(bundleId == UnibillPurchaseManager.BUNDLE_1_ID)
		{
			PersistManager.AddGlobalTrashCurrency(UnibillPurchaseManager.BUNDLE_1_COINS);
			
			successText.text = "Congratulations! You have " + UnibillPurchaseManager.BUNDLE_1_COINS + " more coins!";
			coinsEarnedFromPurchase = UnibillPurchaseManager.BUNDLE_1_COINS;
		}
		else if(bundleId == UnibillPurchaseManager.BUNDLE_2_ID)
		{
			PersistManager.AddGlobalTrashCurrency(UnibillPurchaseManager.BUNDLE_2_COINS);
			
			successText.text = "Congratulations! You have " + UnibillPurchaseManager.BUNDLE_2_COINS + " more coins!";
			coinsEarnedFromPurchase = UnibillPurchaseManager.BUNDLE_2_COINS;
		}
		else if(bundleId == UnibillPurchaseManager.BUNDLE_3_ID)
		{
			PersistManager.AddGlobalTrashCurrency(UnibillPurchaseManager.BUNDLE_3_COINS);
			
			successText.text = "Congratulations! You have " + UnibillPurchaseManager.BUNDLE_3_COINS + " more coins!";
			coinsEarnedFromPurchase = UnibillPurchaseManager.BUNDLE_3_COINS;
		}
		else
		{
			PersistManager.AddGlobalTrashCurrency(UnibillPurchaseManager.BUNDLE_2_COINS);
			
			successText.text = "Congratulations! You have " + UnibillPurchaseManager.BUNDLE_2_COINS + " more coins!";
			coinsEarnedFromPurchase = UnibillPurchaseManager.BUNDLE_2_COINS;
		}
		successText.Commit();
		
		ShowScreen(4);
	}
	
	/// <summary>
	/// Closes the popup, restores time and tells the scene how many coins were bought, without
	/// adding them again.
	/// </summary>
	public void Play()
	{
		purchaseManager.CoinsPopupDissmissed();
		purchaseManager.CoinsEarned(coinsEarnedFromPurchase, false);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Stops the dots and shows screen 5 with the cancel message.
	/// </summary>
	public void OnPurchaseCancelled(PurchasableItem item)
	{
		processPurchase = false;
		
		failedText.text = "Transaction cancelled, no purchase was made.";
		
		ShowScreen(5);
	}
	
	/// <summary>
	/// Also reached from the Bundle methods when the biller is not ready, with a null item.
	/// </summary>
	public void OnPurchaseFailed(PurchasableItem item)
	{
		processPurchase = false;
		
		failedText.text = "Someting went wrong. Please try again later.";
		
		ShowScreen(5);
	}
}
