/*
 * Handles paid in-app purchases through the GoogleIAB billing plugin, and the free-coin rewards
 * panel of a store popup. Purchase buttons build a product id and pass it to ProductPurchase,
 * which shows a wait box and starts the billing flow. The plugin's success event routes the id to
 * CompletePurchase, which grants the item through StoreScript, UserPrefs or Setting and then
 * dismisses the box. Free rewards open an external page and store currentProduct with a timestamp;
 * OnApplicationPause grants them when the app resumes more than ten seconds later. Each claimed
 * reward is saved as a flag that ButtonFree reads to lock its button.
 */
using UnityEngine;
using System;

public class PurchaseScript : MonoBehaviour {
	/// <summary>
	/// Product ids use the prefixes that CompletePurchase parses (ball, jersey, crampon, mp,
	/// ticket) or its exact mode and subscription names; NonSerialized keeps this list out of the
	/// Inspector.
	/// </summary>
	[NonSerialized]
	public string[] IAPids = new string[] {
		"dribbling_subscription",
		"practice_subscription",
		"ball7",
		"ball8",
		"ball9",
		"ball10",
		"ball11",
		"ball12",
		"ball13",
		"ball14",
		"ball15",
		"ball16",
		"ball17",
		"ball18",
		"ball19",
		"ball20",
		"ball21",
		"ball22",
		"ball23",
		"ball24",
		"ball25",
		"ball26",
		"jersey8",
		"jersey9",
		"jersey10",
		"jersey11",
		"jersey12",
		"jersey13",
		"jersey14",
		"jersey15",
		"jersey16",
		"jersey17",
		"jersey18",
		"jersey19",
		"crampon2",
		"crampon3",
		"crampon4",
		"crampon5",
		"crampon6",
		"dribbling_mode",
		"practice_mode",
		"ticket5",
		"ticket20",
		"ticket50",
		"ticket100",
		"mp100000",
		"mp250000",
		"mp500000",
		"mp1000000",
		"mp5000000",
	};

   public GameObject buyList;
	public GameObject freeList;
    public UILabel title;
	public AudioClip beepSound;
	public MenuScript menuScript;
	public GoogleAnalyticsV3 googleAnalytics;
	public StoreScript storeScript;

	[HideInInspector]
	public bool dialogState = false;

	[HideInInspector]
	public string currentProduct;
	/// <summary>
	/// Set by the reward buttons and cleared on the next resume, so each button press is checked at
	/// most once.
	/// </summary>
	private bool onAction = false;
	/// <summary>
	/// Holds the press time at first, then OnApplicationPause overwrites it with the elapsed
	/// seconds.
	/// </summary>
	private float actionTime = 0;

	private string gameUrl = "market://details?id=net.solnozo.mushboom";
	private string gameUrl2 = "market://details?id=net.solnozo.realbasketball";

	// Subscribe to events
	private void OnEnable()
	{
	    // Handlers are added here and removed in OnDisable as a matching pair, so a disabled popup
	    // gets no billing callbacks and re-enabling it does not attach them twice.
	    GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
	    GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
	    GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
	    GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	
	// Unsubscribe to events
	private void OnDisable()
	{
	    GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
	    GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
	    GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
	    GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	void Start () {
		// With no menu the free-coin entry is hidden, because its login rewards call into
		// menuScript.
		if(menuScript == null) {
			buyList.transform.Find("free-coin").gameObject.SetActive(false);
		}
	}

	// Events
	void purchaseSucceededEvent(GooglePurchase purchase)
	{
	    Debug.Log("purchaseSucceededEvent: " + purchase.productId);
		// fromStart is false here, so CompletePurchase also dismisses the wait box opened by
		// ProductPurchase.
		CompletePurchase(true, purchase.productId, false);
		// Only ticket and mp packs are consumed, which lets them be bought again; balls, jerseys,
		// crampons and modes stay owned.
		if(purchase.productId.StartsWith("ticket") || purchase.productId.StartsWith("mp")) {
			GoogleIAB.consumeProduct(purchase.productId);
		}
		googleAnalytics.LogEvent(new EventHitBuilder()
		        .SetEventCategory("Purchase")
		        .SetEventAction(purchase.productId)
		        .SetEventLabel("Success"));
	}
	
	void purchaseFailedEvent(string error)
	{
		// Closes the wait box from ProductPurchase; nothing is granted on failure.
		MessageBox.Dismiss();
	    Debug.Log("purchaseFailedEvent: " + error);
	}
	
	void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
	    Debug.Log("consumePurchaseSucceededEvent: " + purchase.productId);
	}
	
	void consumePurchaseFailedEvent(string error)
	{
	   Debug.Log("consumePurchaseFailedEvent: " + error);
	}

	public void ButtonFree()
	{
		title.text = Localization.Get("FREE COIN");
		buyList.SetActive(false);
		freeList.SetActive(true);
		// Each reward already claimed has its collider disabled, so the button can't be pressed,
		// and its label reads OWNED; unclaimed ones are left as they were.
		if(UserPrefs.GetInt("game_download",0) == 1) {
			freeList.transform.Find("watch/button").GetComponent<BoxCollider>().enabled = false;
			freeList.transform.Find("watch/button/Label").GetComponent<UILabel>().text = Localization.Get("OWNED");				
		}
		if(UserPrefs.GetInt("game_download2",0) == 1) {
			freeList.transform.Find("watch2/button").GetComponent<BoxCollider>().enabled = false;
			freeList.transform.Find("watch2/button/Label").GetComponent<UILabel>().text = Localization.Get("OWNED");		
		}
		if(UserPrefs.GetInt("store_rating",0) == 1) {
			freeList.transform.Find("rate-us/button").GetComponent<BoxCollider>().enabled = false;
			freeList.transform.Find("rate-us/button/Label").GetComponent<UILabel>().text = Localization.Get("OWNED");				
		}
		if(UserPrefs.GetInt("fb_like",0) == 1) {
			freeList.transform.Find("like-us/button").GetComponent<BoxCollider>().enabled = false;
			freeList.transform.Find("like-us/button/Label").GetComponent<UILabel>().text = Localization.Get("OWNED");				
		}
		if(Setting.loginBonusFacebook == 1) {
			freeList.transform.Find("login-facebook/button").GetComponent<BoxCollider>().enabled = false;
			freeList.transform.Find("login-facebook/button/Label").GetComponent<UILabel>().text = Localization.Get("OWNED");				
		}
		if(Setting.loginBonusGoogle == 1) {
			freeList.transform.Find("login-google/button").GetComponent<BoxCollider>().enabled = false;
			freeList.transform.Find("login-google/button/Label").GetComponent<UILabel>().text = Localization.Get("OWNED");				
		}
	}

	public void ButtonCoin()
	{
		title.text = Localization.Get("BUY COIN");
		buyList.SetActive(true);
		freeList.SetActive(false);
	}

	public void DialogClose()
	{
		animation.Play("popup_close");
		dialogState = false;
		// Stops every coroutine started on this component.
		StopAllCoroutines();
	}

	public void DialogOpen()
	{
		// The popup always opens on the buy list, never on the free list.
		ButtonCoin();
		dialogState = true;
		animation.Play("popup_open");
	}

	public void BtnLike()
	{
		GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
		Application.OpenURL("http://m.facebook.com/flickshoot");
		currentProduct = "fb_like";
		// Leaving the app for the page pauses it; the grant happens on resume in
		// OnApplicationPause.
		onAction = true;
		actionTime = Time.realtimeSinceStartup;
	}

	public void BtnRate()
	{
		GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);

		currentProduct = "rate";
		Application.OpenURL("market://details?id=net.solnozo.flickshoot2");
		onAction = true;
		actionTime = Time.realtimeSinceStartup;
	}

	public void BtnFacebookLogin()
	{
		if(menuScript != null) {
			menuScript.BtnFBLogin();
		}
	}

	public void BtnGoogleLogin()
	{
		if(menuScript != null) {
			menuScript.btnGoogleLogin();
		}
	}

	public void DownloadGame()
	{
		GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
		Application.OpenURL(gameUrl);
		currentProduct = "download";
		onAction = true;
		actionTime = Time.realtimeSinceStartup;
	}
	
	public void DownloadGame2()
	{
		GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
		Application.OpenURL(gameUrl2);
		currentProduct = "download2";
		onAction = true;
		actionTime = Time.realtimeSinceStartup;
	}

	public void BuyPack(GameObject go)
	{
		// The button's GameObject name, lowercased, is the product id, so a button named
		// "Ticket20" buys "ticket20".
		string product = go.name.ToLower();
		ProductPurchase(product);
		
		googleAnalytics.LogEvent(new EventHitBuilder()
		        .SetEventCategory("Purchase")
		        .SetEventAction("Buy Pack")
		        .SetEventLabel( "Try " + product ));
	}

	public void BuyTicket(GameObject go)
	{
		string product = go.name.ToLower();
		ProductPurchase(product);
				
		googleAnalytics.LogEvent(new EventHitBuilder()
		        .SetEventCategory("Purchase")
		        .SetEventAction("Buy Ticket")
		        .SetEventLabel( "Try " + product ));
	}

	public void BtnBall(int no)
	{
		// For example BtnBall(7) buys "ball7".
		ProductPurchase("ball" + no);
	}
	public void BtnJersey(int no)
	{
		ProductPurchase("jersey" + no);
	}
	public void BtnCrampon(int no)
	{
		ProductPurchase("crampon" + no);
	}

	private void ProductPurchase(string productID)
	{
		// Returns silently with no wait box while billing is not ready.
		if(!Setting.IAPReady)
			return;
		
		MessageBox.Show(Localization.Get("pleasewait"), MessageBoxType.Wait, AlertType.Warning);
		GoogleIAB.purchaseProduct(productID);				
	}
	/// <summary>
	/// Grants a bought product by its id. When fromStart is true the menu page is not changed and
	/// the message box is left open.
	/// </summary>
	public void CompletePurchase(bool didSucceed, string productID, bool fromStart)
	{
		if(didSucceed) {
			if(productID.StartsWith("crampon")) {
				// The numeric suffix after the prefix is parsed, e.g. "crampon3".Substring(7)
				// gives 3 and "jersey12".Substring(6) gives 12; a suffix that is not digits makes
				// int.Parse throw.
				int p = int.Parse(productID.Substring(7));
				storeScript.CramponBuy(p,fromStart);
			} else if(productID.StartsWith("ball")) {
				int p = int.Parse(productID.Substring(4));
				storeScript.BallBuy(p,fromStart);		
			} else if(productID.StartsWith("jersey")) {
				int p = int.Parse(productID.Substring(6));
				storeScript.JerseyBuy(p,fromStart);
			} else if (productID == "practice_mode" || productID == "practice_subscription") {
				UserPrefs.SetInt("practice_mode", 1);
				UserPrefs.SetInt("no_ads", 1);
				if(menuScript != null && fromStart == false) {
					menuScript.ChangePage(MenuPages.GameModes);
				}
			} else if (productID == "dribbling_mode" || productID == "dribbling_subscription") {
				UserPrefs.SetInt("dribbling_mode", 1);
				UserPrefs.SetInt("no_ads", 1);
				if(menuScript != null && fromStart == false) {
					menuScript.ChangePage(MenuPages.GameModes);
				}
			} else if (productID.StartsWith("mp")) {
				// Only mp250000, mp500000 and mp1000000 set no_ads; mp100000 and mp5000000 add
				// coins only. An unlisted mp id adds nothing but still refreshes the user info.
				if(productID == "mp100000") {
					Setting.lastCoins = Setting.lastCoins + 100000;
				} else if(productID == "mp250000") {
					Setting.lastCoins = Setting.lastCoins + 250000;
					UserPrefs.SetInt("no_ads", 1);
				} else if (productID == "mp500000") {
					Setting.lastCoins = Setting.lastCoins + 500000;
					UserPrefs.SetInt("no_ads", 1);
				} else if (productID == "mp1000000") {
					Setting.lastCoins = Setting.lastCoins + 1000000;
					UserPrefs.SetInt("no_ads", 1);
				} else if (productID == "mp5000000") {
					Setting.lastCoins = Setting.lastCoins + 5000000;
				}
				if(menuScript != null) {
					menuScript.RefreshUserInfo(false);
				}
			} else if (productID.StartsWith("ticket")) {
				if(productID == "ticket5") {
					Setting.playerTicket = Setting.playerTicket + 5;
				} else if(productID == "ticket20") {
					Setting.playerTicket = Setting.playerTicket + 20;
				} else if (productID == "ticket50") {
					Setting.playerTicket = Setting.playerTicket + 50;
				} else if (productID == "ticket100") {
					Setting.playerTicket = Setting.playerTicket + 100;
				}
				if(menuScript != null) {
					menuScript.RefreshUserInfo(false);
				}
			} 
		}
		// An unknown id grants nothing, yet the wait box is still closed.
		if(fromStart == false) {
			MessageBox.Dismiss();
		}
	}

	public void BuyPracticeMode() {
		googleAnalytics.LogEvent(new EventHitBuilder()
		        .SetEventCategory("Purchase")
		        .SetEventAction("practice_mode")
		        .SetEventLabel( "Try" ));		
		// The subscription id is bought, and CompletePurchase treats it as practice_mode.
		ProductPurchase("practice_subscription");
	}

	public void BuyDribblingMode() {
		googleAnalytics.LogEvent(new EventHitBuilder()
		        .SetEventCategory("Purchase")
		        .SetEventAction("dribbling_mode")
		        .SetEventLabel( "Try" ));		
		ProductPurchase("dribbling_subscription");
	}
	
	public void OnApplicationPause(bool paused) {
        if( !paused )
        {
            if(onAction)
            {                
                // Elapsed time replaces the stored press time, e.g. pressed at 100.0 and resumed
                // at 115.0 gives 15, which is over 10 and grants the reward; a return within 10
                // seconds grants nothing and needs another press.
                actionTime = Time.realtimeSinceStartup - actionTime;
                onAction = false;
                
            	if(actionTime > 10) {
					switch(currentProduct) {
					case "rate":
						// An earlier rating returns right away, skipping the refresh and
						// ButtonFree below.
						if(UserPrefs.GetInt("store_rating",0) == 1)
							return;
						
						UserPrefs.SetInt("store_rating", 1);
						googleAnalytics.LogEvent(new EventHitBuilder()
						        .SetEventCategory("Purchase")
						        .SetEventAction("Rate Button")
						        .SetEventLabel("Success"));
						if(menuScript != null) {
							menuScript.menuFooter.HideRateGift();
						}
						break;
					case "download":
						UserPrefs.SetInt("game_download", 1);
						// Downloads and the like each give 5000 coins; rating sets its flag and
						// hides the footer gift but adds no coins here.
						Setting.lastCoins = Setting.lastCoins + 5000;
						googleAnalytics.LogEvent(new EventHitBuilder()
						        .SetEventCategory("Purchase")
						        .SetEventAction("Game Download")
						        .SetEventLabel("Success"));
						break;
					case "download2":
						UserPrefs.SetInt("game_download2", 1);
						Setting.lastCoins = Setting.lastCoins + 5000;
						googleAnalytics.LogEvent(new EventHitBuilder()
						        .SetEventCategory("Purchase")
						        .SetEventAction("Game Download 2")
						        .SetEventLabel("Success"));
						break;
					case "fb_like":
						UserPrefs.SetInt("fb_like", 1);
						Setting.lastCoins = Setting.lastCoins + 5000;
						googleAnalytics.LogEvent(new EventHitBuilder()
						        .SetEventCategory("Purchase")
						        .SetEventAction("Facebook Like")
						        .SetEventLabel("Success"));
						break;
					}
					if(menuScript != null) {
						menuScript.RefreshUserInfo(false);
					}
					// Redraws the free panel so the newly claimed button shows OWNED.
					ButtonFree();
				}
				
            }
        }
    }
}
