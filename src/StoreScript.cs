/*
 * Runs a 3D store scene: the camera flies between an overview and per-category views while the
 * player previews and buys balls, jerseys, crampons (boots), stadiums and skins. Update turns a
 * mouse click on a named scene object into a view change. While viewAnim is set, Update eases the
 * camera toward that view, and ViewChanged shows the matching buttons once the camera is close.
 * Each category's Next/Prev handler steps a shared index in Setting and calls its Change method,
 * which wraps the index, applies the texture and sets the lock and price labels. The Get handlers
 * then select, buy with coins, pass to purchaseScript, or prompt for coins, and GotoBack restores
 * saved selections and returns to the overview.
 */
using UnityEngine;

public class StoreScript : MonoBehaviour {
	/// <summary>
	/// ChangeView compares against this to choose the player animation. GotoStore, GotoAchievement
	/// and Reset assign it directly, so they skip that animation logic.
	/// </summary>
	public StoreViews currentView;
	public MenuScript menuScript;
	public PurchaseScript purchaseScript;
	public Achievement achievementScript;
        
    public AudioClip beepSound;
    public AudioClip shotSound;
    
    public GameObject stadiumButtons;
    public GameObject ballButtons;
    public GameObject jerseyButtons;
    public GameObject cramponButtons;
    public GameObject skinButtons;
    
    public GameObject cupsButtons;
    
    public Animation stadiumAnim;
    public Animation skinAnim;
    public Animation jerseyAnim;
    public Animation cramponAnim;
    public Animation ballAnim;
    public Animation playerAnim;
    
    public GameObject stadiumInfo;
    public GameObject jerseyInfo;
    public GameObject cramponInfo;
    public GameObject ballInfo;
    
    public GameObject player;
    public GameObject ball;
    public GameObject stadium;
    
    public GameObject stadiumPen;
    public UILabel stadiumLabel;
    public GameObject stadiumGet;
    public UILabel stadiumGetLabel;
    public GameObject stadiumLock;
    public UILabel stadiumNewLabel;
    public UISprite stadiumIcon;
    public GameObject stadiumNew;
    
    public GameObject stadiumLeft;
    public GameObject stadiumRight;
    
    public UILabel stadiumHelp;
    
    public GameObject ballPen;
    public GameObject ballExtra;
    public UILabel ballExtraLabel;
    public UILabel ballLabel;
    public GameObject ballGet;
    public UISprite ballGetBg;
    public UILabel ballGetLabel;
    public GameObject ballLock;
    public UILabel ballNewLabel;
    public UISprite ballIcon;
    public GameObject ballNew;
    
    public GameObject ballLeft;
    public GameObject ballRight;
    public UILabel ballHelp;
    
    public GameObject jerseyPen;
    public UILabel jerseyLabel;
    public GameObject jerseyGet;
    public UISprite jerseyGetBg;
    public UILabel jerseyGetLabel;
    public GameObject jerseyLock;
    public UILabel jerseyNewLabel;
    public UISprite jerseyIcon;
    public GameObject jerseyNew;
    
    
    public GameObject jerseyLeft;
    public GameObject jerseyRight;
    public UILabel jerseyHelp;
    
    public GameObject cramponPen;
    public UILabel cramponLabel;
    public GameObject cramponGet;
    public UISprite cramponGetBg;
    public UILabel cramponGetLabel;
    public GameObject cramponLock;
    public UILabel cramponNewLabel;
    public UISprite cramponIcon;
    public GameObject cramponNew;
    
    public GameObject cramponLeft;
    public GameObject cramponRight;
    public UILabel cramponHelp;
    
    public GameObject skinLeft;
    public GameObject skinRight;
    
    public Transform startPos;
    public Transform storePos;
    public Transform jerseyPos;
    public Transform cramponPos;
    public Transform ballPos;
    public Transform stadiumPos;
    public Transform cupsPos;
    public Transform startTarget;
    public Transform storeTarget;
    public Transform jerseyTarget;
    public Transform cramponTarget;
    public Transform ballTarget;
    public Transform stadiumTarget;
    public Transform cupsTarget;
    
    public float camSpeed = 1.0f;
    
    public Material cramponMaterial;
    
    /// <summary>
    /// True while the camera is flying to the current view. Update clears it once the camera is
    /// within 0.001 units of the target position.
    /// </summary>
    [HideInInspector]
    public bool viewAnim = false;
    /// <summary>
    /// Filled by the click raycast in Update and read only in the same frame.
    /// </summary>
    private RaycastHit hit;
    /// <summary>
    /// Makes ViewChanged run once per flight, on the first frame the camera comes within 0.1 units.
    /// Each entry into a new view sets it back to false.
    /// </summary>
    private bool buttonsShowed = false;
    
    void Awake () {
    }
    
    /// <summary>
    /// Passing reset=true hides the browsing arrows and Get buttons and puts any unowned preview
    /// back to the saved choice before the camera snaps to the overview. The stadium is left out
    /// here and is first applied by GotoBack or ViewChanged.
    /// </summary>
    void Start() {
    	ChangeBall(true);
        ChangeJersey(true);
        ChangeCrampon(true);
        ChangeSkin(true);
    	transform.position = storePos.position;
    	transform.LookAt(storeTarget);
    }
    
    void Update() {
		// Clicks count only on the store page while the camera is at the overview, not while the
		// purchase dialog is open.
		if (menuScript.currentPage == MenuPages.Store && currentView == StoreViews.Store) {
    		// camera is the Component shortcut to this GameObject's Camera, so the script has to
    		// sit on the store camera, which it also moves.
    		Ray ray = camera.ScreenPointToRay (Input.mousePosition);
    		// The click fires on button release, and the ray reaches 100 units.
    		if (Input.GetMouseButtonUp(0) && !purchaseScript.dialogState && currentView == StoreViews.Store && Physics.Raycast(ray, out hit, 100)) {
    			// Selection matches the hit object's name. Renaming these scene objects makes them
    			// unclickable. Clicking "Player" opens the Jersey view.
    			if (hit.transform.name == "Ball") {
    				ChangeView(StoreViews.Ball);
    			} else if (hit.transform.name == "Stadium") {
    				ChangeView(StoreViews.Stadium);
    			} else if (hit.transform.name == "Player") {
    				ChangeView(StoreViews.Jersey);
    			} else if (hit.transform.name == "Crampon") {
    				ChangeView(StoreViews.Crampon);
    			}
    		}
    	}
		
    	// Each frame moves the camera a share of the remaining gap toward the current view's
    	// position and eases its rotation toward facing that view's target.
    	if (viewAnim) {
    		Quaternion newRotation = Quaternion.identity;
    		Vector3 newPos = new Vector3();
    		// The overview and achievement views fly at half camSpeed. The item views use the full
    		// value.
    		float v = camSpeed;
    		if (currentView == StoreViews.Store) {
    			newPos = storePos.position;
    			// The look rotation is worked out from where the camera is now, so the aim is
    			// recomputed every frame as the camera moves.
    			newRotation = Quaternion.LookRotation(storeTarget.position - transform.position);
    			v = camSpeed * 0.5f;
    		} else if (currentView == StoreViews.Stadium) {
    			newPos = stadiumPos.position;
    			newRotation = Quaternion.LookRotation(stadiumTarget.position - transform.position);
    		} else if (currentView == StoreViews.Ball) {
    			newPos = ballPos.position;
    			newRotation = Quaternion.LookRotation(ballTarget.position - transform.position);
    		} else if (currentView == StoreViews.Jersey) {
    			newPos = jerseyPos.position;
    			newRotation = Quaternion.LookRotation(jerseyTarget.position - transform.position);
    		} else if (currentView == StoreViews.Crampon) {
    			newPos = cramponPos.position;
    			newRotation = Quaternion.LookRotation(cramponTarget.position - transform.position);
    		} else if (currentView == StoreViews.Achievement) {
    			newPos = cupsPos.position;
    			newRotation = Quaternion.LookRotation(cupsTarget.position - transform.position);
    			v = camSpeed * 0.5f;
    		}
    		
    		// Slerp by Time.deltaTime * v covers a fixed share of the remaining gap each frame, so
    		// the camera slows as it nears the target. For example, camSpeed 1 at 60 fps moves
    		// about 1.7% of the gap per frame, which is why a distance threshold ends the flight.
    		transform.position = Vector3.Slerp(transform.position, newPos, Time.deltaTime * v);
    		transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, Time.deltaTime * v);
    		// The buttons appear at 0.1 units, before the flight ends at 0.001, so controls show
    		// while the camera is still settling.
    		if (Vector3.Distance(transform.position, newPos) < 0.001f) {
    			viewAnim = false;
    		} else if (Vector3.Distance(transform.position, newPos) < 0.1f && !buttonsShowed) {
    			ViewChanged();
    		}
    	}
    }
    
    /// <summary>
    /// Reset mode on the four item categories throws away any unowned preview before the camera
    /// returns to the overview. The skin is not reset, because ChangeSkin already saves every pick.
    /// </summary>
    public void GotoBack() {
        ChangeStadium(true);
        ChangeBall(true);
        ChangeJersey(true);
        ChangeCrampon(true);
        ChangeView(StoreViews.Store);
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
    }
    
    /// <summary>
    /// Moving into the Jersey view cross-fades the player to one clip over 0.6 s. Moving out of it
    /// fades to another clip and queues the idle. Any other change plays the idle at once. The
    /// tutorial is hidden even when the view is unchanged.
    /// </summary>
    public void ChangeView(StoreViews newView) {
    	if (currentView != newView) {
	    	if (newView == StoreViews.Jersey) {
		    	playerAnim.CrossFade("SP Bekleme (Dik)", 0.6f);
			} else if (currentView == StoreViews.Jersey) {
		    	playerAnim.CrossFade("SP Bakinma", 0.6f);
		    	playerAnim.CrossFadeQueued("SP Bekleme", 0.6f);
			} else {
		    	playerAnim.Play("SP Bekleme");
			}

	    	currentView = newView;
	    	// The old view's controls are hidden for the whole flight. ViewChanged brings up the
	    	// new ones near arrival.
	    	HideButtons();
	    	viewAnim = true;
	    	buttonsShowed = false;
    	}
    	
    	StoreTutorial(false);
    }
    
    /// <summary>
    /// Sets the view directly rather than through ChangeView, so the player animation and the
    /// tutorial are left as they are. Setting viewAnim starts the flight to the overview.
    /// </summary>
    public void GotoStore() {
    	menuScript.currentPage = MenuPages.Store;
    	menuScript.storeButtons.SetActive(true);
    	currentView = StoreViews.Store;
    	buttonsShowed = false;
    	viewAnim = true;
    }
    
    /// <summary>
    /// Because the page becomes Achievement, ViewChanged hides everything on arrival and shows no
    /// store buttons.
    /// </summary>
    public void GotoAchievement() {
    	menuScript.currentPage = MenuPages.Achievement;
    	menuScript.storeButtons.SetActive(false);
    	currentView = StoreViews.Achievement;
    	buttonsShowed = false;
    	StoreTutorial(false);
    	viewAnim = true;
    }
    
    /// <summary>
    /// Update calls this once per flight when the camera is near the view. Buttons appear only
    /// while the menu is on the store page.
    /// </summary>
    void ViewChanged() {
    	HideButtons();
    	buttonsShowed = true;
    	
    	if (menuScript.currentPage == MenuPages.Store) {
    		if (currentView == StoreViews.Store) {
    			// The TutorialStore counter starts at 3 and drops by one each time the tutorial
    			// shows, so it shows on the first three arrivals at the overview (3→2→1→0) and
    			// never after.
    			if (UserPrefs.GetInt("TutorialStore", 3) > 0) {
	    			StoreTutorial(true);
	    			UserPrefs.SetInt("TutorialStore", UserPrefs.GetInt("TutorialStore", 3) - 1);
	    		}
    		} else if (currentView == StoreViews.Stadium) {
    			stadiumButtons.SetActive(true);
    			// reset=false wraps the index, shows the browsing arrows and fills in the lock and
    			// price state for the item on display.
    			ChangeStadium(false);
	    	} else if (currentView == StoreViews.Ball) {
	    		ballButtons.SetActive(true);
	    		ChangeBall(false);
	    	} else if (currentView == StoreViews.Jersey) {
	    		skinButtons.SetActive(true);
	    		jerseyButtons.SetActive(true);
	    		ChangeSkin(false);
	    		ChangeJersey(false);
	    	} else if (currentView == StoreViews.Crampon) {
    			cramponButtons.SetActive(true);
    			ChangeCrampon(false);
	    	}
    	}
    }
    
    /// <summary>
    /// Also hides the three tutorial info panels, so switching views clears the tutorial too.
    /// </summary>
    void HideButtons() {
    	stadiumButtons.SetActive(false);
    	ballButtons.SetActive(false);
    	jerseyButtons.SetActive(false);
    	cramponButtons.SetActive(false);
    	skinButtons.SetActive(false);
    	stadiumInfo.SetActive(false);
    	jerseyInfo.SetActive(false);
    	cramponInfo.SetActive(false);
    	ballInfo.SetActive(false);
    }
    
    /// <summary>
    /// Puts the camera at the start position with no view selected and ends any flight, so none of
    /// the view branches in Update match while viewAnim is false.
    /// </summary>
    public void Reset() {
		currentView = StoreViews.Default;
		viewAnim = false;
		ball.GetComponent<Effects>().ChangeEffect(BallEffects.None);
		ballExtra.SetActive(false);
		HideButtons();
		transform.position = startPos.position;
		transform.LookAt(startTarget);
		buttonsShowed = false;
    }
    
    /// <summary>
    /// show=true reveals the stadium, jersey and ball hints with localized text and plays their
    /// animations. show=false stops the animations, sets the _Color of the stadium, jersey material
    /// and ball back to white, and hides the panels.
    /// </summary>
    void StoreTutorial(bool show) {
    	if (show) {
    		stadiumInfo.SetActive(true);
    		jerseyInfo.SetActive(true);
    		ballInfo.SetActive(true);
    		stadiumHelp.text = Localization.Get("STstadium");
    		jerseyHelp.text = Localization.Get("STJersey");
    		ballHelp.text = Localization.Get("STBall");
    		stadiumAnim.Play();
    		jerseyAnim.Play();
    		ballAnim.Play();
    	} else {
			stadiumAnim.Stop();
			stadium.renderer.material.SetColor("_Color", new Color(1f, 1f, 1f));
			jerseyAnim.Stop();
			// Material 0 of the player's first SkinnedMeshRenderer is the jersey slot, the one
			// ChangeJersey textures. The skin uses material 1 and crampons material 2.
			SkinnedMeshRenderer skinRenderer = player.GetComponents<SkinnedMeshRenderer>()[0];
			skinRenderer.renderer.materials[0].SetColor("_Color", new Color(1f, 1f, 1f));
			ballAnim.Stop();
			ball.renderer.material.SetColor("_Color", new Color(1f, 1f, 1f));
			stadiumInfo.SetActive(false);
    		jerseyInfo.SetActive(false);
    		ballInfo.SetActive(false);
    	}
    }
    
    /// <summary>
    /// The index may go past the end here. ChangeSkin(false) wraps it.
    /// </summary>
    void SkinNext() {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
        Setting.currentSkin++;
        ChangeSkin(false);
    }

    void SkinPrev() {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
        Setting.currentSkin--;
        ChangeSkin(false);
    }

    /// <summary>
    /// Skins have no price or lock: every skin can be picked and is saved at once. reset hides the
    /// arrows but still applies and saves the current skin. Wrap example with 4 skins: -1 becomes 3
    /// and 4 becomes 0.
    /// </summary>
    public void ChangeSkin(bool reset) {
        if (reset == true) {
            skinLeft.SetActive(false);
            skinRight.SetActive(false);
        }else{
            if (Setting.currentSkin < 0) Setting.currentSkin = Setting.storeSkin.Length - 1;
            if (Setting.currentSkin > (Setting.storeSkin.Length - 1)) Setting.currentSkin = 0;
            skinLeft.SetActive(true);
            skinRight.SetActive(true);
        }
        
        SkinnedMeshRenderer skinRenderer = player.GetComponents<SkinnedMeshRenderer>()[0];
        skinRenderer.renderer.materials[1].SetTexture("_MainTex", Resources.Load(Setting.storeSkin[Setting.currentSkin].texture) as Texture);
        
        // The user info is refreshed only while browsing and only when FacebookCombo reports no
        // valid session.
        if (!FacebookCombo.isSessionValid() && reset == false) menuScript.RefreshUserInfo(true);

        // Saved on every call, reset included.
        UserPrefs.SetInt("Skin", Setting.currentSkin);
    }

    void JerseyNext() {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
        Setting.currentJersey++;
        ChangeJersey(false);
    }

    void JerseyPrev() {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
        Setting.currentJersey--;
        ChangeJersey(false);
    }

    /// <summary>
    /// Four outcomes, checked in order: owned or free selects the jersey, saves it and goes back; a
    /// level above the player's rank goes to purchaseScript's real-money flow; enough coins buys
    /// it; otherwise a coins prompt appears.
    /// </summary>
    void JerseyGet() {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);

        // A free jersey counts as ownable even when opened is 0.
        if (Setting.storeJersey[Setting.currentJersey].opened == 1 || Setting.storeJersey[Setting.currentJersey].price == 0) {
            UserPrefs.SetInt("Jersey", Setting.currentJersey);
            // A free jersey is also marked owned here, so a later reset keeps it instead of
            // falling back.
            UserPrefs.SetInt("Jersey" + Setting.currentJersey + "_Open", 1);
            Setting.storeJersey[Setting.currentJersey].opened = 1;
            GotoBack();
        } else if (Setting.storeJersey[Setting.currentJersey].level > Setting.playerRank) {
        	menuScript.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory ("Store").SetEventAction ("Jersey").SetEventLabel ("Try" + Setting.currentJersey));
            purchaseScript.BtnJersey(Setting.currentJersey);
        } else if (Setting.lastCoins >= Setting.storeJersey[Setting.currentJersey].price) {
            // Coins come from the in-memory Setting.lastCoins. RefreshUserInfo below is then asked
            // to show the new balance.
            Setting.lastCoins -= Setting.storeJersey[Setting.currentJersey].price;
            UserPrefs.SetInt("Jersey" + Setting.currentJersey + "_Open", 1);
            Setting.storeJersey[Setting.currentJersey].opened = 1;
            // Redraws the jersey as owned before GotoBack resets the category.
            ChangeJersey(false);
            menuScript.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory ("Store").SetEventAction ("Jersey").SetEventLabel ("Buy Coin " + Setting.currentJersey));
            menuScript.RefreshUserInfo(false);
            GotoBack();
        } else {
        	MessageBox.Show("GCConfirm", MessageBoxType.YesNo, AlertType.Warning);
			// If the player confirms the warning dialog, menuScript.BtnGetCoins runs.
			MessageBox.messageOk += menuScript.BtnGetCoins;
        }
    }

    /// <summary>
    /// Records ownership of jersey no in memory and in UserPrefs under "Jersey{no}_Open". With
    /// fromStart true it only records ownership. Otherwise it also redraws the jersey and returns
    /// to the overview.
    /// </summary>
    public void JerseyBuy(int no, bool fromStart) {
        UserPrefs.SetInt("Jersey" + no + "_Open", 1);
        Setting.storeJersey[no].opened = 1;
        if (!fromStart) {
            ChangeJersey(false);
            GotoBack();
        }
    }

    /// <summary>
    /// reset drops an unowned jersey back to the saved one and hides the browsing UI. Otherwise the
    /// index wraps, so -1 becomes Length-1 and Length becomes 0.
    /// </summary>
    public void ChangeJersey(bool reset) {
        if (reset == true) {
            // Only an unowned preview is swapped for the saved jersey. An owned jersey the player
            // browsed to stays current.
            if (Setting.storeJersey[Setting.currentJersey].opened == 0)
                Setting.currentJersey = UserPrefs.GetInt("Jersey", 0);

            jerseyLock.SetActive(false);
            jerseyPen.SetActive(false);
            jerseyGet.SetActive(false);

            jerseyLeft.SetActive(false);
            jerseyRight.SetActive(false);

            jerseyNew.SetActive(false);

        }else{
            if (Setting.currentJersey < 0) 
                Setting.currentJersey = Setting.storeJersey.Length - 1;
            if (Setting.currentJersey > (Setting.storeJersey.Length - 1)) 
                Setting.currentJersey = 0;

            jerseyLeft.SetActive(true);
            jerseyRight.SetActive(true);
        }
        
		// The texture path comes from the item data and is loaded from Resources each call.
		SkinnedMeshRenderer skinRenderer = player.GetComponents<SkinnedMeshRenderer>()[0];
		skinRenderer.renderer.materials[0].SetTexture("_MainTex", Resources.Load(Setting.storeJersey[Setting.currentJersey].texture) as Texture);

        jerseyGet.SetActive(true);
        // Three display states. Owned or free: "select" label with no lock or price. Locked by
        // level: lock, required level, coin price and a "$ " real-money label. Otherwise: coin
        // price with the "getIt" label.
        if (Setting.storeJersey[Setting.currentJersey].opened == 1 || Setting.storeJersey[Setting.currentJersey].price == 0) {
            jerseyGetLabel.text = Localization.Get("select");
            
            jerseyLock.SetActive(false);
            jerseyNew.SetActive(false);
            jerseyPen.SetActive(false);
        } else if(Setting.storeJersey[Setting.currentJersey].level > Setting.playerRank) {

            jerseyPen.SetActive(true);
            jerseyLock.SetActive(true);
            jerseyNew.SetActive(true);
            jerseyNewLabel.text = Setting.storeJersey[Setting.currentJersey].level.ToString();
            jerseyLabel.text = Setting.storeJersey[Setting.currentJersey].price.ToString();
            jerseyGetLabel.text = "$ " + Setting.storeJersey[Setting.currentJersey].realPrice.ToString();
        }else{
            jerseyPen.SetActive(true);
            jerseyLock.SetActive(false);
            jerseyNew.SetActive(false);

            jerseyLabel.text = Setting.storeJersey[Setting.currentJersey].price.ToString();
            jerseyGetLabel.text = Localization.Get("getIt");
        }
    }



    /// <summary>
    /// Steps forward. ChangeCrampon(false) wraps past the last entry back to 0.
    /// </summary>
    void CramponNext() {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
        Setting.currentCrampon++;
        ChangeCrampon(false);
    }

    void CramponPrev() {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
        Setting.currentCrampon--;
        ChangeCrampon(false);
    }

    /// <summary>
    /// Same four-way order as JerseyGet. Owned or free selects, a rank lock goes to
    /// purchaseScript.BtnCrampon, enough coins buys, and otherwise the coins prompt appears.
    /// </summary>
    void CramponGet() {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);

        if (Setting.storeCrampon[Setting.currentCrampon].opened == 1 || Setting.storeCrampon[Setting.currentCrampon].price == 0) {
			UserPrefs.SetInt("Crampon", Setting.currentCrampon);
			UserPrefs.SetInt("Crampon" + Setting.currentCrampon + "_Open", 1);
            Setting.storeCrampon[Setting.currentCrampon].opened = 1;
            GotoBack();
        } else if (Setting.storeCrampon[Setting.currentCrampon].level > Setting.playerRank) {
        	purchaseScript.BtnCrampon(Setting.currentCrampon);
        	menuScript.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory ("Store").SetEventAction ("Crampon").SetEventLabel ("Try " + Setting.currentCrampon));
        } else if (Setting.lastCoins >= Setting.storeCrampon[Setting.currentCrampon].price) {
            Setting.lastCoins -= Setting.storeCrampon[Setting.currentCrampon].price;
            UserPrefs.SetInt("Crampon" + Setting.currentCrampon + "_Open", 1);
            Setting.storeCrampon[Setting.currentCrampon].opened = 1;
            ChangeCrampon(false);
            menuScript.RefreshUserInfo(false);
            menuScript.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory ("Store").SetEventAction ("Crampon").SetEventLabel ("Buy Coin " + Setting.currentCrampon));
            GotoBack();
        } else {
        	MessageBox.Show("GCConfirm", MessageBoxType.YesNo, AlertType.Warning);
			MessageBox.messageOk += menuScript.BtnGetCoins;
        }
    }

    /// <summary>
    /// Records ownership of crampon no in memory and UserPrefs. With fromStart true the UI and
    /// camera are left alone.
    /// </summary>
    public void CramponBuy(int no, bool fromStart) {
        UserPrefs.SetInt("Crampon" + no + "_Open", 1);
        Setting.storeCrampon[no].opened = 1;
        if (!fromStart) {
            ChangeCrampon(false);
            GotoBack();
        }
    }

    /// <summary>
    /// Same reset and wrap rules as ChangeJersey, applied to Setting.currentCrampon and the crampon
    /// widgets.
    /// </summary>
    public void ChangeCrampon(bool reset) {
        if (reset == true) {
            if (Setting.storeCrampon[Setting.currentCrampon].opened == 0)
                Setting.currentCrampon = UserPrefs.GetInt("Crampon", 0);
            cramponLock.SetActive(false);
            cramponPen.SetActive(false);
            cramponGet.SetActive(false);

            cramponLeft.SetActive(false);
            cramponRight.SetActive(false);
            
            cramponNew.SetActive(false);
        }else{
            if (Setting.currentCrampon < 0) 
                Setting.currentCrampon = Setting.storeCrampon.Length - 1;
            if (Setting.currentCrampon > (Setting.storeCrampon.Length - 1)) 
                Setting.currentCrampon = 0;

            cramponLeft.SetActive(true);
            cramponRight.SetActive(true);
        }
        
		// The texture goes both to the player's material 2 and to cramponMaterial, a shared asset,
		// so every renderer using that material shows the new crampon.
		SkinnedMeshRenderer skinRenderer = player.GetComponents<SkinnedMeshRenderer>()[0];
		skinRenderer.materials[2].SetTexture("_MainTex", Resources.Load(Setting.storeCrampon[Setting.currentCrampon].texture) as Texture);
        cramponMaterial.SetTexture("_MainTex", Resources.Load(Setting.storeCrampon[Setting.currentCrampon].texture) as Texture);

        cramponGet.SetActive(true);
        // spec is shown as a percentage on the Speed slider: spec 75 gives 0.75.
        cramponButtons.transform.Find("Speed").GetComponent<UISlider>().value = (Setting.storeCrampon[Setting.currentCrampon].spec * 1f)/100f;
        
        // The same three display states as jerseys, driven by opened, price and level against
        // Setting.playerRank.
        if (Setting.storeCrampon[Setting.currentCrampon].opened == 1 || Setting.storeCrampon[Setting.currentCrampon].price == 0) {
            cramponGetLabel.text = Localization.Get("select");
            cramponLock.SetActive(false);
            cramponNew.SetActive(false);
            cramponPen.SetActive(false);
        } else if(Setting.storeCrampon[Setting.currentCrampon].level > Setting.playerRank) {
            cramponPen.SetActive(true);
            cramponLock.SetActive(true);
            cramponNew.SetActive(true);
            cramponNewLabel.text = Setting.storeCrampon[Setting.currentCrampon].level.ToString();
            cramponLabel.text = Setting.storeCrampon[Setting.currentCrampon].price.ToString();
            cramponGetLabel.text = "$ " + Setting.storeCrampon[Setting.currentCrampon].realPrice.ToString();
        }else{
            cramponPen.SetActive(true);
            cramponLock.SetActive(false);
            cramponNew.SetActive(false);
            cramponLabel.text = Setting.storeCrampon[Setting.currentCrampon].price.ToString();
            cramponGetLabel.text = Localization.Get("getIt");
        }
    }

    /// <summary>
    /// Steps forward. ChangeBall(false) wraps past the last ball back to 0.
    /// </summary>
    void BallNext() {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
        Setting.currentBall++;
        ChangeBall(false);
    }

    void BallPrev() {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
        Setting.currentBall--;
        ChangeBall(false);
    }

    /// <summary>
    /// Same four-way order as JerseyGet. Both the select and coin-buy paths run CheckAchievement
    /// after marking the ball owned.
    /// </summary>
    void BallGet() {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
        if (Setting.storeBall[Setting.currentBall].opened == 1 || Setting.storeBall[Setting.currentBall].price == 0) {
            UserPrefs.SetInt("Ball", Setting.currentBall);
            UserPrefs.SetInt("Ball" + Setting.currentBall + "_Open", 1);
            Setting.storeBall[Setting.currentBall].opened = 1;
            
            CheckAchievement();
            
            GotoBack();
        } else if (Setting.storeBall[Setting.currentBall].level > Setting.playerRank) {
        	purchaseScript.BtnBall(Setting.currentBall);
        	menuScript.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory ("Store").SetEventAction ("Ball").SetEventLabel ("Try " + Setting.currentBall));
        } else if (Setting.lastCoins >= Setting.storeBall[Setting.currentBall].price) {
            Setting.lastCoins -= Setting.storeBall[Setting.currentBall].price;
            UserPrefs.SetInt("Ball" + Setting.currentBall + "_Open", 1);
            Setting.storeBall[Setting.currentBall].opened = 1;
            
            CheckAchievement();
            
            ChangeBall(false);
            menuScript.RefreshUserInfo(false);
            menuScript.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory ("Store").SetEventAction ("Ball").SetEventLabel ("Buy Coin " + Setting.currentBall));
            GotoBack();
        } else {
        	MessageBox.Show("GCConfirm", MessageBoxType.YesNo, AlertType.Warning);
			MessageBox.messageOk += menuScript.BtnGetCoins;
        }
    }

    /// <summary>
    /// Records ownership of ball no and runs CheckAchievement even when fromStart is true. Only the
    /// redraw and the camera return are skipped in that case.
    /// </summary>
    public void BallBuy(int no, bool fromStart) {
        UserPrefs.SetInt("Ball" + no + "_Open", 1);
        Setting.storeBall[no].opened = 1;
        
        CheckAchievement();
        
        if (!fromStart) {
            ChangeBall(false);
            GotoBack();
        }
    }
    
    /// <summary>
    /// Counts owned balls across all of storeBall. With 10 or more, achievement 0 is unlocked. It
    /// runs on every acquisition, so UnlockAchievement(0) is called again each time once the count
    /// is reached.
    /// </summary>
    void CheckAchievement() {
		int c = 0;	
		for (int i = 0; i < Setting.storeBall.Length; i++) {
			if (Setting.storeBall[i].opened == 1) {
				c++;
			}
		}
		
		if (c >= 10) {
			Setting.UnlockAchievement(0);
		}
    }
    
    /// <summary>
    /// Same reset and wrap rules as ChangeJersey, for Setting.currentBall. It also sets the ball's
    /// effect, extra panel and Curve slider.
    /// </summary>
    public void ChangeBall(bool reset) {
        if (reset == true) {
            if (Setting.storeBall[Setting.currentBall].opened == 0) 
                Setting.currentBall = UserPrefs.GetInt("Ball", 0);
            ballLock.SetActive(false);
            ballPen.SetActive(false);
            ballGet.SetActive(false);
            
            ballLeft.SetActive(false);
            ballRight.SetActive(false);
            
            ballNew.SetActive(false);
        }else{
            if (Setting.currentBall < 0) 
                Setting.currentBall = Setting.storeBall.Length - 1;
            if (Setting.currentBall > (Setting.storeBall.Length - 1)) 
                Setting.currentBall = 0;

            ballLeft.SetActive(true);
            
            ballRight.SetActive(true);
        }

        ball.renderer.material.SetTexture("_MainTex", Resources.Load(Setting.storeBall[Setting.currentBall].texture) as Texture);
        // Ball index 25 gets the Electric effect and 24 gets Fire. Every other index sets None,
        // which clears an effect left from the previous ball.
        if (Setting.currentBall == 25) {
            ball.GetComponent<Effects>().ChangeEffect(BallEffects.Electric);
        } else if(Setting.currentBall == 24) {
            ball.GetComponent<Effects>().ChangeEffect(BallEffects.Fire);
        } else
			ball.GetComponent<Effects>().ChangeEffect(BallEffects.None);

        // The extra panel shows for index 11 and above. Its text is the localized spec_text key of
        // the current ball.
        if (Setting.currentBall < 11) {
            ballExtra.SetActive(false);
        } else {
            ballExtra.SetActive(true);
        }
        ballExtraLabel.text = Localization.Get(Setting.storeBall[Setting.currentBall].spec_text);
        // spec maps to the Curve slider as a percentage, so spec 40 gives 0.4.
        ballButtons.transform.Find("Curve").GetComponent<UISlider>().value = (Setting.storeBall[Setting.currentBall].spec * 1f)/100f;
        
        ballGet.SetActive(true);
        // The same three display states as jerseys: select, level-locked with a real-money price,
        // or a coin price.
        if (Setting.storeBall[Setting.currentBall].opened == 1 || Setting.storeBall[Setting.currentBall].price == 0) {
            ballGetLabel.text = Localization.Get("select");

            ballLock.SetActive(false);
            
            ballNew.SetActive(false);
            ballPen.SetActive(false);
        } else if(Setting.storeBall[Setting.currentBall].level > Setting.playerRank) {
            ballPen.SetActive(true);
            ballLock.SetActive(true);
           
            ballNew.SetActive(true);
            ballNewLabel.text = Setting.storeBall[Setting.currentBall].level.ToString();
            ballLabel.text = Setting.storeBall[Setting.currentBall].price.ToString();
            ballGetLabel.text = "$ " + Setting.storeBall[Setting.currentBall].realPrice.ToString();;
        }else{
            ballPen.SetActive(true);
            ballLock.SetActive(false);
          
            ballNew.SetActive(false);
            ballLabel.text = Setting.storeBall[Setting.currentBall].price.ToString();
            ballGetLabel.text = Localization.Get("getIt");
        }
    }
    
    /// <summary>
    /// Steps forward. ChangeStadium(false) wraps past the last stadium back to 0.
    /// </summary>
    void StadiumNext() {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
        Setting.currentStadium++;
        ChangeStadium(false);
    }

    void StadiumPrev() {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
        Setting.currentStadium--;
        ChangeStadium(false);
    }

    /// <summary>
    /// Stadiums check the available flag and the UserPrefs "PlayerCoins" balance (default 10000),
    /// not Setting.lastCoins. There is no rank check. A bought stadium is saved as selected at once
    /// and the camera stays in the stadium view.
    /// </summary>
    void StadiumGet() {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
        if (Setting.storeStadium[Setting.currentStadium].available == 1) {
            UserPrefs.SetInt("Stadium", Setting.currentStadium);
            GotoBack();
        } else if (UserPrefs.GetInt("PlayerCoins", 10000) >= Setting.storeStadium[Setting.currentStadium].price) {
			// The balance is read, reduced by the price and written back to UserPrefs in one step.
			UserPrefs.SetInt("PlayerCoins", UserPrefs.GetInt("PlayerCoins", 10000) - Setting.storeStadium[Setting.currentStadium].price);
			
            Setting.storeStadium[Setting.currentStadium].available = 1;
			UserPrefs.SetInt("Stadium" + Setting.currentStadium + "_Avl", 1);
            UserPrefs.SetInt("Stadium", Setting.currentStadium);
            ChangeStadium(false);
            menuScript.RefreshUserInfo(false);
            // After the stored coins change, the user info is refreshed and then fetched again.
            menuScript.GetUserInfo();
        } else {
        	MessageBox.Show("GCConfirm", MessageBoxType.YesNo, AlertType.Warning);
			MessageBox.messageOk += menuScript.BtnGetCoins;
        }
    }

    /// <summary>
    /// reset always reloads the saved stadium, even when an owned one was on display, unlike the
    /// other categories, which keep an owned preview.
    /// </summary>
    public void ChangeStadium(bool reset) {
        if (reset == true) {
				Setting.currentStadium = UserPrefs.GetInt("Stadium", 0);
            stadiumLock.SetActive(false);
            stadiumPen.SetActive(false);
            stadiumGet.SetActive(false);

            stadiumLeft.SetActive(false);
            stadiumRight.SetActive(false);

            stadiumNew.SetActive(false);
        }else{
            if (Setting.currentStadium < 0) 
                Setting.currentStadium = Setting.storeStadium.Length - 1;
            if (Setting.currentStadium > (Setting.storeStadium.Length - 1)) 
                Setting.currentStadium = 0;

            stadiumLeft.SetActive(true);
            stadiumRight.SetActive(true);
        }
        
        stadium.renderer.material.SetTexture("_MainTex", Resources.Load(Setting.storeStadium[Setting.currentStadium].texture) as Texture);

        stadiumGet.SetActive(true);
        // The same three display states as the other categories, chosen from opened, price and
        // level.
        if (Setting.storeStadium[Setting.currentStadium].opened == 1 || Setting.storeStadium[Setting.currentStadium].price == 0) {
            stadiumGetLabel.text = Localization.Get("select");

            stadiumLock.SetActive(false);
            stadiumNew.SetActive(false);
            stadiumPen.SetActive(false);
        } else if(Setting.storeStadium[Setting.currentStadium].level > Setting.playerRank) {
            stadiumPen.SetActive(true);
            stadiumLock.SetActive(true);
            stadiumNew.SetActive(true);
            stadiumNewLabel.text = Setting.storeStadium[Setting.currentStadium].level.ToString();
            stadiumLabel.text = Setting.storeStadium[Setting.currentStadium].price.ToString();
            stadiumGetLabel.text = "$ " + Setting.storeStadium[Setting.currentStadium].realPrice.ToString();
        }else{
            stadiumPen.SetActive(true);
            stadiumLock.SetActive(false);
            stadiumNew.SetActive(false);
            stadiumLabel.text = Setting.storeStadium[Setting.currentStadium].price.ToString();
            stadiumGetLabel.text = Localization.Get("getIt");
        }
    }
}
