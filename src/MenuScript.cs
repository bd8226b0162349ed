/*
 * Runs the main menu scene: one-time startup of sign-in, billing, ads, push and local
 * notifications, then page navigation, mission rewards and skips, profile sync with a backend,
 * Facebook and Google Play Games login, and multiplayer connection setup. Most state lives in the
 * static Setting class and in UserPrefs, while currentPage and gotoModes record where the user
 * came from so BtnBack can route back. Awake runs the one-time block guarded by Setting.isInit and
 * then Init, which picks the first page, starts GetUserInfo and fills the mission list. ChangePage
 * is the single switch that hides every page before showing the target, and LoadLevel hands off to
 * the game scene while Update drives the loading bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

/// <summary>
/// MonoBehaviour for the menu scene; the public fields are scene references wired in the inspector,
/// except soundManager and multiPlayer, which are reassigned at runtime in Awake and Connect.
/// </summary>
public class MenuScript : MonoBehaviour
{
    public GameObject ball, stadium, player, container;
    public UICamera menuCamera;

    [HideInInspector]
    public MenuPages currentPage;
    /// <summary>
    /// True when the Store page was entered from Home (set in ChangePage). BtnBack then returns
    /// Store to Home and GameModes to Store, and BtnGameModes starts the game directly instead of
    /// going to the Store.
    /// </summary>
    bool gotoModes;

    public UILabel playerName;
    public UISprite playerRank;
    public UILabel playerRankNo;
    public UISprite playerRankBar;
    public Material playerPhoto;
    public UITexture playerPhotoTexture;
    public GameObject infoWaiting;
    public UILabel coinsLabel, ticketsLabel;
    public StoreScript storeScript;
    public Achievement achievementScript;
    public TopListScript toplistScript;
    public UILabel gameModeLabel, multiStatus;
    public UILabel roomListLabel;
    public UILabel friendListLabel;
    public PurchaseScript purchaseScript;
    public TicketWidow ticketScript;

    public GameObject backButton, background, playerMenu;
    public GameObject homePage, gameModes, multiPage, missions, toplistPage, settingPage, storePage, storeButtons;
    public GameObject roomList, roomItem, roomPanel, roomArena, roomCam;
    public GameObject friendList, friendItem, friendPanel, friendArena, friendCam;
    public GameObject loading, storeNew, cupsNew, blockLock;
    public UILabel blockLabel;
    public GameObject allstarLock;
    public UILabel allstarLabel;
    public UILabel fbConnect;
    public UILabel tournamentLevel;
    public UIPopupList languageList;

    public GameObject musicButton, soundButton;
    public MenuFooter menuFooter;
    public GameObject login;
    public SoundManager soundManager;
    public MultiPlayer multiPlayer;
    public MultiPlayerMenu multiMenu;
    public GameObject header;
    public GoogleAnalyticsV3 googleAnalytics;

    /// <summary>
    /// Set together with loadLevel in LoadLevel; Update reads loaded.progress only while loadLevel
    /// is non-empty, so loaded is never touched before a load starts.
    /// </summary>
    AsyncOperation loaded;
    string loadLevel = string.Empty;

    /// <summary>
    /// Remember which Play Games panel the user asked for before being sent to authenticate, so
    /// GoogleLogin can open it once sign-in succeeds; both are cleared after use.
    /// </summary>
    bool fromTopList = false, fromAchievements = false;

    public void CloseLogin()
    {
        // A popup scaled to zero is treated as already closed, so the close animation only plays
        // when the popup is showing.
        if (login.transform.Find("Popup").localScale != Vector3.zero)
            login.animation.Play("popup_close");
    }

    /// <summary>
    /// Cached in Awake; SinglePlayer uses it to trigger and wait for the kick animation.
    /// </summary>
    MenuPlayer menuPlayer;

    void Awake()
    {

        // Restores normal time so WaitForSeconds in coroutines such as SinglePlayer and the menu
        // animations run at full speed.
        Time.timeScale = 1f;
        Application.targetFrameRate = 60;

        menuPlayer = player.GetComponent<MenuPlayer>();

        Screen.orientation = ScreenOrientation.Portrait;

        // Overwrites the inspector value with the SoundManager found by name in the scene, so
        // every later call goes to that instance.
        soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
        soundManager.PlayMusic(0.7f);

        // Falls back to the system language name when no language has been saved yet.
        languageList.value = UserPrefs.GetString("Language", Application.systemLanguage.ToString());

        // Runs once per process; WaitForReset clears Setting.isInit, so after a data reset this
        // block runs again on the reloaded scene.
        if (!Setting.isInit)
        {
            Setting.Init();

            GoogleCloudMessaging.checkForNotifications();

            googleAnalytics.StartSession();

            registerForPushNotifications();

            FacebookCombo.init();
            PlayGameServices.init("YOUR_GOOGLE_PLAY_CLIENT_ID", true, true, true);
            GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

            // Ads start only while the "no_ads" pref is still 0 (its default).
            if (UserPrefs.GetInt("no_ads", 0) == 0)
                HeyzapAds.start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);

            // RateControl counts menu starts and may show the rating prompt; see its own comment
            // for the schedule.
            RateControl();

            // Interactive sign-in is requested only when neither Play Games nor Facebook is signed
            // in and the Run count is below 4 or leaves remainder 1 when divided by 3, i.e. on
            // runs 1, 2, 3, 4, 7, 10, 13 and so on; otherwise a silent sign-in is attempted.
            if ((!PlayGameServices.isSignedIn() && !FacebookCombo.isSessionValid()) && (UserPrefs.GetInt("Run", 1) < 4 || UserPrefs.GetInt("Run", 1) % 3 == 1))
            {
                PlayGameServices.authenticate();
            }
            else
                PlayGameServices.attemptSilentAuthentication();

            // An id of 0 means nothing was scheduled. Cancelling the stored ids before
            // rescheduling keeps at most one daily and one weekly reminder pending.
            if (Setting.firstPushId != 0)
                EtceteraAndroid.cancelNotification(Setting.firstPushId);

            if (Setting.secondPushId != 0)
                EtceteraAndroid.cancelNotification(Setting.secondPushId);

            // The push times come from Setting; WaitForUserInfo updates them from the backend, so
            // new values take effect the next time this block runs.
            Setting.firstPushId = EtceteraAndroid.scheduleNotification(Setting.firstPushTime, "Flick Shoot 2", Localization.Get("pushMessage"), Localization.Get("pushMessage"), "daily");
            Setting.secondPushId = EtceteraAndroid.scheduleNotification(Setting.secondPushTime, "Flick Shoot 2", Localization.Get("pushMessage"), Localization.Get("pushMessage"), "weekly");
        }

        // Logged on every Awake, outside the one-time block, so each return to the menu counts as
        // a screen view.
        googleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("Main Menu"));

        Init();
    }

    /// <summary>
    /// Syncs the login button text and the "Loged" pref with whether a Facebook session or Play
    /// Games sign-in is actually active at startup.
    /// </summary>
    void Start()
    {
        if (FacebookCombo.isSessionValid() || PlayGameServices.isSignedIn())
        {
            fbConnect.text = Localization.Get("logout");
            UserPrefs.SetInt("Loged", 1);
        }
        else
        {
            fbConnect.text = Localization.Get("btnLogin");
            UserPrefs.SetInt("Loged", 0);
        }
    }

    void Update()
    {
        // Escape also reports the Android back key, so hardware back goes through the same routing
        // as the on-screen back button.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            BtnBack();
        }

        if (loadLevel != string.Empty)
        {
            // Fills the loading sprite with the async load progress, a value from 0 to 1.
            loading.transform.Find("Foreground").GetComponent<UISprite>().fillAmount = loaded.progress;
        }
    }

    /// <summary>
    /// Android only. The success handler is attached before register is called, so the registration
    /// id is posted to the backend together with the device id, language and platform.
    /// </summary>
    void registerForPushNotifications()
    {
        if (Application.platform != RuntimePlatform.Android)
            return;

        GoogleCloudMessagingManager.registrationSucceededEvent += regId =>
        {
            var form = new WWWForm();

            form.AddField("device_id", Setting.deviceId);
            form.AddField("token", regId);
            form.AddField("package_name", "net.solnozo.footballpro");
            form.AddField("version", 11);
            form.AddField("lang", UserPrefs.GetString("Language"));
            form.AddField("os", Application.platform.ToString());

            WWW request = new WWW("https://fs2.game-backend.example/push.php", form);
            StartCoroutine(PushRegister(request));
        };
        GoogleCloudMessaging.register("YOUR_GCM_SENDER_ID");
    }

    /// <summary>
    /// Waits for the registration post to finish and logs the response text; nothing else uses the
    /// result.
    /// </summary>
    IEnumerator PushRegister(WWW www)
    {
        yield return www;

        Debug.Log(www.text);
    }

    /// <summary>
    /// Receives the notification payload as a JSON string and only logs it.
    /// </summary>
    public void pushNotificationReceived(string jsonData)
    {
        Debug.Log(jsonData);
    }

    /// <summary>
    /// Applies the saved sound and music states first, then chooses the opening page, because
    /// ChangePage already plays music at page-dependent volumes.
    /// </summary>
    void Init()
    {
        OnSoundChange();
        OnMusicChange();

        GameObject multi = GameObject.Find("MultiPlayer");

        // A MultiPlayer object that still exists when this scene loads means a multiplayer session
        // is still around, so the menu opens Home and disconnects it.
        if (multi != null)
        {
            Setting.currentPage = MenuPages.Home;
            ChangePage(Setting.currentPage);
            multi.GetComponent<MultiPlayer>().Disconnect();
        }
        else if (Setting.menuFromMission)
        {
            ChangePage(MenuPages.Achievement);
            Setting.menuFromMission = false;
        }
        else
        {
            ChangePage(Setting.currentPage);
        }

        // Hides the bonus badge on each login button whose one-time coin reward has already been
        // paid.
        if (Setting.loginBonusFacebook == 1)
            login.transform.Find("Popup/facebook-button/Sprite").gameObject.SetActive(false);

        if (Setting.loginBonusGoogle == 1)
            login.transform.Find("Popup/google-button/Sprite").gameObject.SetActive(false);

        if (UserPrefs.GetInt("store_rating", 0) == 1)
        {
            menuFooter.HideRateGift();
        }

        // GetUserInfo only starts an async request, so RefreshUserInfo(false) fills the labels
        // right away from local values with the default photo; the response later refreshes them
        // again.
        GetUserInfo();

        RefreshUserInfo(false);

        // Uses the first skinned mesh under the player; material slot 1 takes the skin texture,
        // slot 0 the jersey and slot 2 the crampons, each loaded from Resources by the selected
        // store index.
        SkinnedMeshRenderer playerRenderer = player.GetComponentsInChildren<SkinnedMeshRenderer>()[0];
        playerRenderer.renderer.materials[1].SetTexture("_MainTex", Resources.Load(Setting.storeSkin[Setting.currentSkin].texture) as Texture);
        playerRenderer.renderer.materials[0].SetTexture("_MainTex", Resources.Load(Setting.storeJersey[Setting.currentJersey].texture) as Texture);
        playerRenderer.renderer.materials[2].SetTexture("_MainTex", Resources.Load(Setting.storeCrampon[Setting.currentCrampon].texture) as Texture);

        FillMissions();
    }

    /// <summary>
    /// Counts active missions (always five slots) whose reward has not been collected; when all
    /// five are collected a new set is generated and the count is set to 5.
    /// </summary>
    void FillMissions()
    {
        int inNmissions = 0;
        for (int i = 0; i < 5; i++)
        {
            inNmissions = Setting.activeMissions[i].hasRewardGiven == 0 ? inNmissions + 1 : inNmissions;
        }

        if (inNmissions == 0)
        {
            Setting.GetNewForCompleteds();
            inNmissions = 5;
        }

        // Cost grows by 1000 every five missions with integer division, e.g. missionIndex 7 in
        // levelCycle 1 gives (7 / 5 + 1) * 1000 = 2000; SkipOrReward computes the same value.
        int missionCost = ((Setting.missionIndex + (Setting.levelCycle - 1) * Mission.MissionList.Length) / 5 + 1) * 1000;

        for (int i = 0; i < 5; i++)
        {
            // Item names end in "-N" (1 to 5); SkipOrReward and GoToMission read the slot back
            // from the number after the first hyphen in the name of the object passed to them.
            Transform mission = missions.transform.Find("Scroll View/UIGrid/Item-" + (i + 1));
            // Shows the overall mission number, e.g. missionIndex 5 and slot i 0 in levelCycle 1
            // gives "5 + 0 + 1 + 0" = 6.
            mission.Find("title").GetComponent<UILabel>().text = Localization.Get("btnMissons") + " " + (Setting.missionIndex + i + 1 + (Setting.levelCycle - 1) * Mission.MissionList.Length);
            mission.Find("text").GetComponent<UILabel>().text = Setting.GetMissionText(i);
            mission.gameObject.SetActive(true);

            // Three states: done and rewarded hides the row; done but not rewarded shows a yellow
            // cup and only the reward button; not done shows a white cup with play and skip
            // buttons.
            if (Setting.activeMissions[i].hasDone == 1)
            {
                mission.Find("cup").GetComponent<UISprite>().color = Color.yellow;

                if (Setting.activeMissions[i].hasRewardGiven == 1)
                {
                    mission.gameObject.SetActive(false);
                }
                else
                {
                    mission.Find("button-play").gameObject.SetActive(false);
                    mission.Find("button-skip").gameObject.SetActive(false);
                    mission.Find("button-reward").gameObject.SetActive(true);
                }
            }
            else
            {
                mission.Find("cup").GetComponent<UISprite>().color = Color.white;
                mission.Find("button-play").gameObject.SetActive(true);
                mission.Find("button-skip").gameObject.SetActive(true);
                mission.Find("button-reward").gameObject.SetActive(false);
            }

            mission.Find("xp").GetComponent<UILabel>().text = "+ 200 XP";
            mission.Find("mp").GetComponent<UILabel>().text = missionCost + " MP";

        }

        // Repositions after rows are shown or hidden so hidden missions leave no gaps in the grid.
        missions.transform.Find("Scroll View/UIGrid").GetComponent<UIGrid>().Reposition();

        // Badge shows how many missions still await their reward, or 5 after a fresh set.
        cupsNew.transform.Find("Label").GetComponent<UILabel>().text = inNmissions.ToString();
        cupsNew.SetActive(true);
    }

    void displayRatingPopup()
    {
        // The rating prompt marks "Rated" only when the user accepts, so RateControl keeps
        // counting after a refusal.
        MessageBox.Show(Localization.Get("rateText"), MessageBoxType.YesNo, AlertType.Question);
        MessageBox.messageOk += () =>
        {
            Application.OpenURL("market://details?id=net.solnozo.flickshoot2");
            UserPrefs.SetInt("Rated", 1);
        };
    }

    /// <summary>
    /// Handles both the reward and the skip button of a mission row; the slot comes from the
    /// object's name, e.g. "Item-3" gives index 2.
    /// </summary>
    public void SkipOrReward(UnityEngine.Object o)
    {
        int mIndex = int.Parse(o.name.Split('-')[1]) - 1;

        int missionCost = ((Setting.missionIndex + (Setting.levelCycle - 1) * Mission.MissionList.Length) / 5 + 1) * 1000;

        if (Setting.activeMissions[mIndex].hasDone == 1)
        {
            // Marking the reward as given and saving happens before the animations, so the coins
            // cannot be claimed twice even if the coroutines are interrupted.
            Setting.activeMissions[mIndex].hasRewardGiven = 1;
            Setting.SaveData();

            // Selected balls (indices 16, 17, 24, 26) double the coin reward; a different set (18,
            // 19, 24, 26) doubles the XP below.
            int xpWeight = 1;
            if (Setting.currentBall == 16 || Setting.currentBall == 17 || Setting.currentBall == 24 || Setting.currentBall == 26)
            {
                xpWeight = 2;
            }

            Setting.lastCoins += missionCost * xpWeight;

            missions.transform.Find("Scroll View/particle").particleSystem.Play();

            // Animates the label from the old total to the new one, which was already added to
            // Setting.lastCoins.
            StartCoroutine(CountCoins(Setting.lastCoins - (missionCost * xpWeight), Setting.lastCoins, 1f));
            soundManager.PlayCoinSound(1f);

            if (Setting.currentBall == 18 || Setting.currentBall == 19 || Setting.currentBall == 24 || Setting.currentBall == 26)
            {
                Setting.playerXP += 400;
            }
            else
                Setting.playerXP += 200;

            // Rank thresholds are cumulative at rank * 1000 XP: at rank 3 with 2900 XP, +200 gives
            // 3100 >= 3000, so rank becomes 4 and the bar fills to 1, which FillTheBar then resets
            // to 0.
            int rankBase = Setting.playerRank * 1000;
            if (Setting.playerXP >= rankBase)
            {
                Setting.playerRank += 1;
                playerRankNo.text = Setting.playerRank.ToString("0");
                playerRank.gameObject.particleSystem.Play();
                soundManager.PlayOneShot(soundManager.levelUpSound);
                StartCoroutine(FillTheBar(playerRankBar, playerRankBar.fillAmount, 1f, 0.5f));
            }
            else
            {
                // Progress within the current rank, e.g. rank 3 with 2500 XP gives (2500 - 2000) /
                // 1000 = 0.5.
                float barTo = (Setting.playerXP - (Setting.playerRank - 1) * 1000) * 1f / 1000f;
                StartCoroutine(FillTheBar(playerRankBar, playerRankBar.fillAmount, barTo, 0.5f));
            }

            // Analytics are sent only for every tenth overall mission number, e.g. slot 2 with
            // missionIndex 7 gives mission 10.
            if ((Setting.missionIndex + mIndex + 1) % 10 == 0)
            {
                googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Missions")
                                                            .SetEventAction("Get Reward")
                                                            .SetEventLabel("Mission " + (Setting.missionIndex + mIndex + 1)).SetEventValue(missionCost));
            }

            FillMissions();
        }
        else
        {
            //SKIP
            if (Setting.lastCoins < missionCost)
            {
                MessageBox.Show(Localization.Get("skipNotEnough").Replace("[X]", "[00FF00]" + missionCost.ToString() + "[-]"), MessageBoxType.OnlyOk, AlertType.Coin);

                return;
            }

            MessageBox.Show(Localization.Get("skipMission").Replace("[X]", "[00FF00]" + missionCost.ToString() + "[-]"), MessageBoxType.YesNo, AlertType.Coin);
            // Runs only after the user confirms: the mission is completed and marked rewarded in
            // one step, the cost is deducted and 200 XP granted, with no coin reward.
            MessageBox.messageOk += () =>
            {
                Setting.CompleteMission(mIndex);

                Setting.lastCoins -= missionCost;
                coinsLabel.text = string.Format("{0:n0}", Setting.lastCoins);

                Setting.activeMissions[mIndex].hasRewardGiven = 1;
                Setting.SaveData();
                Setting.playerXP += 200;

                int rankBase = Setting.playerRank * 1000;
                if (Setting.playerXP >= rankBase)
                {
                    Setting.playerRank += 1;
                    soundManager.PlayOneShot(soundManager.levelUpSound);
                    playerRankNo.text = Setting.playerRank.ToString("0");
                    playerRank.gameObject.particleSystem.Play();
                    StartCoroutine(FillTheBar(playerRankBar, playerRankBar.fillAmount, 1f, 0.5f));
                }
                else
                {
                    float barTo = (Setting.playerXP - (Setting.playerRank - 1) * 1000) * 1f / 1000f;
                    StartCoroutine(FillTheBar(playerRankBar, playerRankBar.fillAmount, barTo, 0.5f));
                }

                if ((Setting.missionIndex + mIndex + 1) % 10 == 0)
                {
                    googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Missions")
                                                                .SetEventAction("Skip")
                                                                .SetEventLabel("Mission " + (Setting.missionIndex + mIndex + 1)).SetEventValue((Setting.missionIndex / 5 + 1) * Setting.levelCycle * 1000));
                }

                FillMissions();
            };
        }
    }

    /// <summary>
    /// Counts the coin label up at a fixed step per frame computed for 60 frames per second, e.g.
    /// 2000 coins over 1 second steps by 33; the last step may overshoot, so the exact total is
    /// written after the loop.
    /// </summary>
    IEnumerator CountCoins(int from, int to, float time)
    {
        // The label grows to 1.5x while counting and shrinks back when done.
        TweenScale.Begin(coinsLabel.gameObject, 0.5f, Vector3.one * 1.5f);

        int newCoin = from;
        int dif = (int)((to - from) / (time * 60));

        while (newCoin < to)
        {
            newCoin += dif;
            coinsLabel.text = newCoin.ToString();
            yield return new WaitForEndOfFrame();
        }

        coinsLabel.text = to.ToString();
        TweenScale.Begin(coinsLabel.gameObject, 0.5f, Vector3.one);
    }

    /// <summary>
    /// Spreads the change over 60 * time frames, e.g. time 0.5 gives 30 steps of (to - from) / 30
    /// each.
    /// </summary>
    public IEnumerator FillTheBar(UISprite bar, float from, float to, float time)
    {
        int step = (int)(60f * time);
        bar.fillAmount = from;
        float inc = ((to - from) / step) * 1f;

        for (int i = 0; i < step; i++)
        {
            bar.fillAmount += inc;
            yield return new WaitForEndOfFrame();
        }

        // A fill to exactly 1 means a rank-up, so after one more frame the bar is emptied for the
        // new rank.
        if (to == 1)
        {
            yield return new WaitForEndOfFrame();
            bar.fillAmount = 0;
        }
    }

    /// <summary>
    /// Starts the Bonus mode directly: clears the replay and multiplayer flags, applies the
    /// selected stadium, jersey and ball, and marks the run as not being a direct mission.
    /// </summary>
    public void btnBonus()
    {
        Setting.replayMode = false;
        Setting.multiMode = false;
        storeScript.ChangeStadium(true);
        storeScript.ChangeJersey(true);
        storeScript.ChangeBall(true);
        Setting.directMission = false;
        Setting.directMissionID = -1;
        Setting.currentMode = GameModes.Bonus;
        LoadLevel("Game");
    }

    /// <summary>
    /// Plays a mission from its row: the game mode comes from the mission itself, and
    /// directMissionID (0 to 4) tells the game scene which slot is being played.
    /// </summary>
    public void GoToMission(UnityEngine.Object o)
    {
        int mIndex = int.Parse(o.name.Split('-')[1]) - 1;
        GameModes gMode = Setting.activeMissions[mIndex].mode;

        Setting.currentMode = gMode;
        Setting.replayMode = false;
        Setting.multiMode = false;
        storeScript.ChangeStadium(true);
        storeScript.ChangeJersey(true);
        storeScript.ChangeBall(true);
        Setting.directMission = true;
        Setting.directMissionID = mIndex;

        if ((Setting.missionIndex + mIndex + 1) % 10 == 0)
        {
            googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Missions")
                                                .SetEventAction("Play")
                                                .SetEventLabel("Mission " + (Setting.missionIndex + mIndex + 1)));
        }

        LoadLevel("Game");
    }

    public void PlayerNameChanged()
    {
        // The '|' character is stripped; WaitForUserInfo splits the backend response on the same
        // character.
        Setting.playerName = playerName.text.Replace("|", string.Empty);
        UserPrefs.SetString("PlayerName", Setting.playerName);
        GetUserInfo();
    }

    /// <summary>
    /// While "Rated" is 0, counts menu starts in "RateQuest" and shows the prompt on counts 3, 7,
    /// 10, 20, 35 and 50; past 75 the counter is set to -1 so it is stored as 0 and the cycle
    /// starts again.
    /// </summary>
    void RateControl()
    {
        if (UserPrefs.GetInt("Rated", 0) == 0)
        {
            int rateQuest = UserPrefs.GetInt("RateQuest", 0);

            if (rateQuest == 3 || rateQuest == 7 || rateQuest == 10 || rateQuest == 20 || rateQuest == 35 || rateQuest == 50)
                displayRatingPopup();
            else if (rateQuest > 75)
                rateQuest = -1;

            UserPrefs.SetInt("RateQuest", rateQuest + 1);
        }
    }

    /// <summary>
    /// Clears both pending-panel flags so a sign-in started from the login popup opens no Play
    /// Games panel afterwards.
    /// </summary>
    public void btnGoogleLogin()
    {
        fromTopList = false;
        fromAchievements = false;
        PlayGameServices.authenticate();
    }

    /// <summary>
    /// Play Games sign-in success callback. The 10000-coin bonus is paid once, guarded by
    /// loginBonusGoogle; name and avatar are taken from the signed-in player before GetUserInfo
    /// syncs them with the backend.
    /// </summary>
    void GoogleLogin(string param)
    {
        Debug.Log("Google Login success " + param);

        UserPrefs.SetInt("Loged", 1);
        fbConnect.text = Localization.Get("logout");

        if (Setting.loginBonusGoogle == 0)
        {
            Setting.lastCoins += 10000;
            Setting.loginBonusGoogle = 1;
            login.transform.Find("Popup/google-button/Sprite").gameObject.SetActive(false);
            purchaseScript.ButtonFree();
        }

        Setting.playerName = PlayGameServices.getLocalPlayerInfo().name;

        if (!string.IsNullOrEmpty(PlayGameServices.getLocalPlayerInfo().avatarUrl))
            Setting.avatar_url = PlayGameServices.getLocalPlayerInfo().avatarUrl;

        GetUserInfo();
        CloseLogin();

        // Opens the panel the user originally asked for (see BtnTopList and btnShowAchievements).
        if (fromAchievements)
            PlayGameServices.showAchievements();
        else if (fromTopList)
            PlayGameServices.showLeaderboards();

        fromAchievements = false;
        fromTopList = false;

        // Achievement 3 unlocks when sign-in completes during the local hour 2:00 to 2:59.
        int hour = DateTime.Now.Hour;
        if (hour == 2)
            Setting.UnlockAchievement(3);
    }

    void GoogleLoginFailed(string error)
    {
        Debug.Log("Google Login fail " + error);
        CloseLogin();
        return;
    }

    /// <summary>
    /// Event subscriptions are added here and removed in OnDisable, so the static events stop
    /// calling this object once it is disabled or the scene unloads.
    /// </summary>
    void OnEnable()
    {
        GoogleIABManager.billingSupportedEvent += billingSupported;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        FacebookManager.sessionOpenedEvent += FacebookLogin;
        FacebookManager.loginFailedEvent += FacebookLoginFailed;
        GPGManager.authenticationSucceededEvent += GoogleLogin;
        GPGManager.authenticationFailedEvent += GoogleLoginFailed;
        EtceteraAndroidManager.notificationReceivedEvent += OpenFromNotification;
    }

    void OnDisable()
    {
        GoogleIABManager.billingSupportedEvent -= billingSupported;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        FacebookManager.sessionOpenedEvent -= FacebookLogin;
        FacebookManager.loginFailedEvent -= FacebookLoginFailed;
        GPGManager.authenticationSucceededEvent -= GoogleLogin;
        GPGManager.authenticationFailedEvent -= GoogleLoginFailed;
        EtceteraAndroidManager.notificationReceivedEvent -= OpenFromNotification;
    }

    void billingNotSupportedEvent(string error)
    {
    }

    /// <summary>
    /// Owned purchases whose ids start with "ticket" or "mp" are collected to be consumed; every
    /// other owned product is passed to CompletePurchase.
    /// </summary>
    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));

        List<string> consumables = new List<string>();

        for (int i = 0; i < purchases.Count; i++)
        {
            if (purchases[i].productId.StartsWith("ticket") || purchases[i].productId.StartsWith("mp"))
            {
                consumables.Add(purchases[i].productId);
            }
            else
                purchaseScript.CompletePurchase(true, purchases[i].productId, true);
        }

        GoogleIAB.consumeProducts(consumables.ToArray());
    }

    void queryInventoryFailedEvent(string error)
    {
        Debug.Log("queryInventoryFailedEvent: " + error);
    }

    /// <summary>
    /// When billing is available, requests product data for the configured ids and sets
    /// Setting.IAPReady once the list arrives.
    /// </summary>
    void billingSupported()
    {
        GoogleIAB.enableLogging(true);

        IAP.requestProductData(purchaseScript.IAPids, purchaseScript.IAPids, productList =>
        {
            Setting.IAPReady = true;
        });
    }

    /// <summary>
    /// Logs that the app was opened from a notification, with its extra data as the event label.
    /// </summary>
    void OpenFromNotification(string extraData)
    {
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Push").SetEventAction("Open").SetEventLabel(extraData));
    }

    /// <summary>
    /// Shown only when "Liked" is 0, the Run count is above 3 and a Facebook session is valid;
    /// "Liked" is set to 1 whatever the answer, so the prompt appears at most once.
    /// </summary>
    void LikeControl()
    {
        if (UserPrefs.GetInt("Liked", 0) == 0 && UserPrefs.GetInt("Run", 0) > 3 && FacebookCombo.isSessionValid())
        {
            MessageBox.Show(Localization.Get("FBMsgLike").Replace("[X]", "250"), MessageBoxType.OkCancel, AlertType.Info);
            MessageBox.messageOk += () =>
            {
                purchaseScript.BtnLike();
            };
            UserPrefs.SetInt("Liked", 1);
        }
    }

    public void BtnFBLogin()
    {
        soundManager.PlayOneShot(soundManager.beepSound);

        FacebookCombo.loginWithReadPermissions(new string[] { "email" });
    }

    /// <summary>
    /// Works as a toggle: when "Loged" is 1 it signs out of each provider that is active; otherwise
    /// it opens the login popup.
    /// </summary>
    public void btnLogin()
    {
        if (UserPrefs.GetInt("Loged", 0) == 1)
        {
            if (FacebookCombo.isSessionValid())
            {
                FacebookCombo.logout();
                fbConnect.text = Localization.Get("btnLogin");
                UserPrefs.SetInt("Loged", 0);
            }

            if (PlayGameServices.isSignedIn())
            {
                PlayGameServices.signOut();
                fbConnect.text = Localization.Get("btnLogin");
                UserPrefs.SetInt("Loged", 0);
            }
        }
        else
        {
            login.animation.Play("popup_open");
        }
    }

    /// <summary>
    /// Facebook session callback. The 5000-coin bonus is paid once, guarded by loginBonusFacebook.
    /// Name and avatar arrive later through getMe; if it fails or returns nothing, the profile is
    /// left unchanged.
    /// </summary>
    public void FacebookLogin()
    {
        CloseLogin();

        Debug.Log("facebook login success");

        UserPrefs.SetInt("Loged", 1);

        if (Setting.loginBonusFacebook == 0)
        {
            Setting.lastCoins += 5000;
            Setting.loginBonusFacebook = 1;
            login.transform.Find("Popup/facebook-button/Sprite").gameObject.SetActive(false);
        }

        Facebook.instance.getMe((error, result) =>
        {
            if (error != null)
            {
                return;
            }

            if (result == null)
            {
                return;
            }

            Setting.playerName = result.name;
            // The avatar URL is built from the returned user id and later downloaded by
            // RefreshUserInfo.
            Setting.avatar_url = "http://graph.facebook.com/" + result.id + "/picture?width=256&height=256";

            GetUserInfo();
            purchaseScript.ButtonFree();
        });

        // Set right away, before the async getMe result arrives.
        fbConnect.text = Localization.Get("logout");
    }

    /// <summary>
    /// A failed login still syncs the profile so the menu shows the device-only account data.
    /// </summary>
    void FacebookLoginFailed(P31Error obj)
    {
        Debug.Log("facebook login fail");
        CloseLogin();
        GetUserInfo();
    }

    /// <summary>
    /// Posts the local profile to the backend with the "info" command. secure_code is the MD5 of a
    /// fixed prefix plus the device id; tokens are added only for providers that are signed in. The
    /// reply is handled by WaitForUserInfo.
    /// </summary>
    public void GetUserInfo()
    {
        WWWForm form = new WWWForm();

        form.AddField("secure_code", Security.Md5Sum("YOUR_SECURE_SALT" + Setting.deviceId));
        form.AddField("device_id", Setting.deviceId);
        form.AddField("version", 11);
        form.AddField("lang", UserPrefs.GetString("Language"));
        form.AddField("platform", Application.platform.ToString());
        form.AddField("cmd", "info");
        form.AddField("avatar_url", Setting.avatar_url);

        if (FacebookCombo.isSessionValid())
            form.AddField("fb_token", FacebookCombo.getAccessToken());

        if (PlayGameServices.isSignedIn())
            form.AddField("google_id", PlayGameServices.getLocalPlayerInfo().playerId);

        form.AddField("name", Setting.playerName);
        form.AddField("level", Setting.playerRank);
        form.AddField("coin", Setting.lastCoins);

        WWW request = new WWW("https://fs2.game-backend.example/user.php", form);
        StartCoroutine(WaitForUserInfo(request));
    }

    /// <summary>
    /// Shows the waiting indicator and the default photo, then parses a reply of three
    /// '|'-separated JSON parts: user info, update info and settings. An empty reply changes
    /// nothing except hiding the indicator.
    /// </summary>
    IEnumerator WaitForUserInfo(WWW www)
    {
        infoWaiting.SetActive(true);

        Setting.playerPhoto = Resources.Load("Texture/siyah/" + (Setting.currentSkin + 1) + "s") as Texture;
        playerPhoto.mainTexture = Setting.playerPhoto;
        playerPhotoTexture.mainTexture = Setting.playerPhoto;

        yield return www;

        if (www.error == null)
        {
            if (www.text != string.Empty)
            {
                char[] seperator = { '|' };
                string[] results = www.text.Split(seperator);

                var user_info = OldPrime31.Json.jsonDecode(results[0]);
                var updateInfo = OldPrime31.Json.jsonDecode(results[1]);
                var settings = OldPrime31.Json.jsonDecode(results[2]);

                if (user_info is Hashtable)
                {
                    // An "error" key in the user info only shows an error in the coins label; no
                    // local values are overwritten.
                    if (((Hashtable)user_info).ContainsKey("error"))
                    {
                        coinsLabel.text = Localization.Get("Error");
                    }
                    else
                    {
                        Setting.playerId = (string)((Hashtable)user_info)["playerId"];
                        Setting.playerFB = (string)((Hashtable)user_info)["facebook_id"];
                        Setting.playerName = (string)((Hashtable)user_info)["name"];
                        Setting.avatar_url = (string)((Hashtable)user_info)["avatar_url"];
                        Setting.country = (string)((Hashtable)user_info)["country"];

                        UserPrefs.SetString("PlayerId", Setting.playerId);
                        UserPrefs.SetFloat("PlayerRank", Setting.playerRank);
                        UserPrefs.SetString("PlayerName", Setting.playerName);

                        // Pushes the new name to a live multiplayer connection so other players
                        // see it.
                        if (multiPlayer != null && multiPlayer.Connection.isConnected())
                            multiPlayer.SetName(Setting.playerName);

                        Hashtable ui = (Hashtable)updateInfo;
                        bool isUpdate = (string)ui["update"] == "true";

                        // The update prompt is shown at most once per run and takes priority: when
                        // it is shown, gifts and ad settings are skipped for this reply.
                        if (isUpdate && !Setting.updateMessageShown)
                        {
                            string message = (string)ui["message"];
                            MessageBox.Show(message, MessageBoxType.OkCancel, AlertType.Question);
                            MessageBox.messageOk += () =>
                            {
                                Application.OpenURL("market://details?id=net.solnozo.flickshoot2");
                            };
                            Setting.updateMessageShown = true;
                        }
                        else
                        {
                            //Daily gift
                            int dailyGift = 0;
                            int freeGift = 0;

                            // Gift counts arrive as strings and default to 0 when their key is
                            // missing.
                            if (((Hashtable)user_info).ContainsKey("daily"))
                                dailyGift = int.Parse((string)((Hashtable)user_info)["daily"]);

                            if (((Hashtable)user_info).ContainsKey("free"))
                                freeGift = int.Parse((string)((Hashtable)user_info)["free"]);

                            if (dailyGift > 0)
                            {
                                Setting.playerTicket += dailyGift;

                                MessageBox.Show(Localization.Get("DailyGift").Replace("[X]", dailyGift.ToString()), MessageBoxType.OnlyOk, AlertType.Question);
                                // The free-gift box is chained into the daily box's OK handler so
                                // the two boxes never overlap; in this case the free tickets are
                                // added only when OK is pressed.
                                MessageBox.messageOk += () =>
                                {
                                    if (freeGift > 0)
                                    {
                                        MessageBox.Show(Localization.Get("FreeGift").Replace("[X]", freeGift.ToString()), MessageBoxType.OnlyOk, AlertType.Question);
                                        Setting.playerTicket += freeGift;
                                    }
                                };
                            }
                            else if (freeGift > 0)
                            {
                                MessageBox.Show(Localization.Get("FreeGift").Replace("[X]", freeGift.ToString()), MessageBoxType.OnlyOk, AlertType.Question);
                                Setting.playerTicket += freeGift;
                            }

                            // Ad and push settings are read only on this path; the push times are
                            // used the next time notifications are scheduled in Awake.
                            Hashtable ad_settings = (Hashtable)settings;

                            Setting.is_admob_enabled = 0;
                            Setting.admob_show_frequency = int.Parse(ad_settings["admob_show_frequency"].ToString());
                            Setting.firstPushTime = int.Parse(ad_settings["firstPushTime"].ToString());
                            Setting.secondPushTime = int.Parse(ad_settings["secondPushTime"].ToString());
                        }

                        // A valid reply refreshes with getPhoto true, so the country flag and
                        // avatar are loaded.
                        RefreshUserInfo(true);
                    }
                }
                else
                {
                    coinsLabel.text = Localization.Get("Error");
                    RefreshUserInfo(false);

                    Debug.Log("User Info Error : " + www.text);
                }
            }
        }
        else
        {
            RefreshUserInfo(false);
            Debug.Log("User Info Error : " + www.error);
        }

        infoWaiting.SetActive(false);
    }

    /// <summary>
    /// Copies coins, tickets, name and rank from Setting into the menu and the multiplayer profile
    /// and animates the XP bar from 0. With getPhoto true it also loads the country flag and either
    /// downloads the avatar or uses the skin-based default photo.
    /// </summary>
    public void RefreshUserInfo(bool getPhoto)
    {
        coinsLabel.text = string.Format("{0:n0}", Setting.lastCoins);
        ticketsLabel.text = Setting.playerTicket.ToString();
        // The name saved in UserPrefs wins over Setting.playerName when present.
        playerName.text = UserPrefs.GetString("PlayerName", Setting.playerName);
        playerRankNo.text = Setting.playerRank.ToString();
        multiMenu.searchingMenu.transform.Find("Header/CoinLabel").GetComponent<UILabel>().text = string.Format("{0:n0}", Setting.lastCoins);

        float barTo = (Setting.playerXP - (Setting.playerRank - 1) * 1000) * 1f / 1000f;
        StartCoroutine(FillTheBar(playerRankBar, 0, barTo, 0.5f));

        multiMenu.playerProfile.transform.Find("PlayerName").GetComponent<UILabel>().text = Setting.playerName;
        multiMenu.playerProfile.transform.Find("LevelStar/LevelNo").GetComponent<UILabel>().text = Setting.playerRank.ToString();
        multiMenu.playerProfile.transform.Find("XpBar").GetComponent<UISprite>().fillAmount = barTo;

        if (getPhoto)
        {
            // Flags are loaded from Resources by country code; an unknown code yields a null
            // texture.
            Texture flag = Resources.Load("flags/" + Setting.country) as Texture;
            multiMenu.playerProfile.transform.Find("Flag").GetComponent<UITexture>().mainTexture = flag;
            Setting.playerFlag = flag;
            if (Setting.avatar_url == string.Empty)
            {
                Setting.playerPhoto = Resources.Load("Texture/siyah/" + (Setting.currentSkin + 1) + "s") as Texture;
                playerPhoto.mainTexture = Setting.playerPhoto;
                playerPhotoTexture.mainTexture = Setting.playerPhoto;
            }
            else
            {
                WWW request = new WWW(Setting.avatar_url);
                StartCoroutine(DownloadProfilePicture(request));
            }
        }
        else
        {
            Setting.playerPhoto = Resources.Load("Texture/siyah/" + (Setting.currentSkin + 1) + "s") as Texture;
            playerPhoto.mainTexture = Setting.playerPhoto;
            playerPhotoTexture.mainTexture = Setting.playerPhoto;
        }
    }

    /// <summary>
    /// Applies a downloaded flag only when the request succeeded and produced a texture.
    /// </summary>
    IEnumerator WaitFlag(WWW wwwFlag)
    {
        yield return wwwFlag;

        if (wwwFlag.error == null)
        {
            if ((Texture)wwwFlag.texture != null)
            {
                multiMenu.playerProfile.transform.Find("Flag").GetComponent<UITexture>().mainTexture = (Texture)wwwFlag.texture;
                Setting.playerFlag = (Texture)wwwFlag.texture;
            }
        }
    }

    /// <summary>
    /// Uses the downloaded avatar, or falls back to the skin-based default photo when the download
    /// fails.
    /// </summary>
    IEnumerator DownloadProfilePicture(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            Setting.playerPhoto = www.texture;
            playerPhoto.mainTexture = Setting.playerPhoto;
            playerPhotoTexture.mainTexture = Setting.playerPhoto;
        }
        else
        {
            Setting.playerPhoto = Resources.Load("Texture/siyah/" + (Setting.currentSkin + 1) + "s") as Texture;
            playerPhoto.mainTexture = Setting.playerPhoto;
            playerPhotoTexture.mainTexture = Setting.playerPhoto;
        }
    }

    /// <summary>
    /// Disables the menu camera so no more menu input is handled, shows the loading page, then
    /// starts the async load that Update tracks.
    /// </summary>
    public void LoadLevel(string newLevel)
    {
        loadLevel = newLevel;
        menuCamera.enabled = false;
        ChangePage(MenuPages.Loading);
        loaded = Application.LoadLevelAsync(loadLevel);
    }

    /// <summary>
    /// Hides every page and overlay first, so exactly the target's parts are enabled. Store lowers
    /// music to 0.1 and raises ambiance to 0.75; every other page uses full music and low ambiance.
    /// </summary>
    public void ChangePage(MenuPages newPage)
    {
        homePage.SetActive(false);
        gameModes.SetActive(false);
        storeScript.Reset();
        storePage.SetActive(false);
        storeButtons.SetActive(false);
        loading.SetActive(false);
        backButton.SetActive(false);
        background.SetActive(false);
        infoWaiting.SetActive(false);

        if (newPage == MenuPages.Store)
        {
            soundManager.PlayMusic(0.1f);
            soundManager.PlayAmbiance(0.75f);
        }
        else
        {
            soundManager.PlayMusic(1);
            soundManager.PlayAmbiance(0.1f);
        }

        if (newPage == MenuPages.Home)
        {
            // SinglePlayer and Login hide the stadium and move the models, so returning Home from
            // GameModes, Store or multiplayer restores the scene and replays the ball's arrival
            // animation.
            if (currentPage == MenuPages.GameModes || currentPage == MenuPages.Store || Setting.multiMode)
            {
                container.SetActive(true);
                stadium.SetActive(true);
                player.GetComponent<MenuPlayer>().AnimStart();
                ball.animation.enabled = true;
                ball.animation.Play("ball_coming");
            }

            Setting.multiMode = false;

            menuFooter.Show(newPage);
            homePage.SetActive(true);
            gotoModes = false;
        }

        if (newPage == MenuPages.GameModes)
        {
            if (currentPage == MenuPages.Home)
            {
                gotoModes = false;
            }

            // Started by name so BtnBack can stop it with StopCoroutine("SinglePlayer").
            StartCoroutine("SinglePlayer");
        }

        if (newPage == MenuPages.MultiPlayer)
        {
            background.SetActive(true);
            backButton.SetActive(true);
            multiMenu.OpenRooms();
        }

        if (newPage == MenuPages.Setting)
        {
            settingPage.animation.Play("popup_open");
            menuFooter.Show(newPage);
        }

        if (newPage == MenuPages.Store)
        {
            if (currentPage == MenuPages.Home)
            {
                gotoModes = true;
            }

            backButton.SetActive(true);
            storePage.SetActive(true);
            background.SetActive(false);

            // Shows the localized name of the chosen mode, or nothing when no mode is chosen yet.
            if (Setting.currentMode != GameModes.None)
                gameModeLabel.text = Localization.Get(Setting.currentMode.ToString());
            else
                gameModeLabel.text = string.Empty;

            storeScript.ChangeStadium(true);
            storeScript.ChangeBall(true);
            storeScript.ChangeSkin(true);
            storeScript.ChangeJersey(true);
            storeScript.ChangeCrampon(true);

            if (newPage == MenuPages.Store)
            {
                storeButtons.SetActive(true);
                menuFooter.Show(newPage);
                storeScript.ChangeView(StoreViews.Store);
            }
        }

        if (newPage == MenuPages.Achievement)
        {
            menuFooter.Show(newPage);
            missions.animation.Play("popup_open");
        }

        if (newPage == MenuPages.Replays)
        {
            backButton.SetActive(true);
        }

        if (newPage == MenuPages.TopList)
        {
            backButton.SetActive(true);
            toplistPage.SetActive(true);
        }

        if (newPage == MenuPages.Loading)
        {
            playerMenu.SetActive(false);
            loading.SetActive(true);
            menuFooter.Show(newPage);
        }

        // Plays a click on every page change except the very first and changes made in multiplayer
        // mode.
        if (currentPage != MenuPages.None && !Setting.multiMode)
            soundManager.PlayOneShot(soundManager.beepSound);

        // Home to GameModes is left unrecorded because SinglePlayer must still see Home to play
        // the kick animation; it sets currentPage itself afterwards.
        if (currentPage != MenuPages.Home || newPage != MenuPages.GameModes)
            currentPage = newPage;
    }

    public void CloseMissions()
    {
        missions.animation.Play("popup_close");
        ChangePage(MenuPages.Home);
    }

    /// <summary>
    /// True while SinglePlayer runs its transition; BtnBack and BtnSetting ignore input during that
    /// time.
    /// </summary>
    bool singleButtonPressed;
    /// <summary>
    /// Moves to the mode selection page. From Home it first makes the menu player kick and waits
    /// for the kick plus 0.2 seconds; it then shows the modes page, clears the busy flag after 0.1
    /// seconds, hides the stadium and moves the player and ball to fixed positions behind the page.
    /// </summary>
    public IEnumerator SinglePlayer()
    {
        singleButtonPressed = true;

        if (currentPage == MenuPages.Home)
        {
            menuPlayer.animState = false;
            menuPlayer.kickBall = true;

            while (!menuPlayer.BallKicked)
            {
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(0.2f);
        }

        currentPage = MenuPages.GameModes;
        menuFooter.Show(MenuPages.GameModes);

        // A pref of 1 (the default) means the mode is unlocked, so its lock overlay is hidden.
        if (UserPrefs.GetInt("practice_mode", 1) == 1)
        {
            gameModes.transform.Find("Practice/Lock").gameObject.SetActive(false);
            gameModes.transform.Find("Practice/Sprite").gameObject.SetActive(false);
        }

        if (UserPrefs.GetInt("dribbling_mode", 1) == 1)
        {
            gameModes.transform.Find("Dribbling/Lock").gameObject.SetActive(false);
            gameModes.transform.Find("Dribbling/Sprite").gameObject.SetActive(false);
        }

        backButton.SetActive(true);
        gameModes.SetActive(true);
        background.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        singleButtonPressed = false;

        player.animation.Stop();

        // The tournament level is shown only once the saved level is above 0.
        if (UserPrefs.GetInt("TournamentLevel", 0) > 0)
        {
            tournamentLevel.text = (UserPrefs.GetInt("TournamentLevel", 0)).ToString();
        }
        else
        {
            tournamentLevel.text = string.Empty;
        }

        ball.animation.enabled = false;
        stadium.SetActive(false);
        container.SetActive(false);
        player.transform.position = new Vector3(1.654424f, 0.0125f, 0.4757463f);
        ball.transform.position = new Vector3(0.8584835f, 0.6570168f, 0.4740155f);
    }

    /// <summary>
    /// Reports true when any stadium, jersey or ball item has opened set to 1; skins and crampons
    /// are not checked.
    /// </summary>
    bool StoreNews()
    {
        foreach (var item in Setting.storeStadium)
            if (item.opened == 1)
                return true;

        foreach (var item in Setting.storeJersey)
            if (item.opened == 1)
                return true;

        foreach (var item in Setting.storeBall)
            if (item.opened == 1)
                return true;

        return false;
    }

    void RefreshLang()
    {
        Localization.language = UserPrefs.GetString("Language", Application.systemLanguage.ToString());
        // Refills the mission texts a quarter second later via Invoke by method name, after the
        // language change.
        Invoke("FillMissions", 0.25f);
    }

    void OnSoundChange()
    {
        // "SoundOn" defaults to 1 (on); any other value switches the icons to Off and mutes
        // sounds.
        int sound = UserPrefs.GetInt("SoundOn", 1);
        if (sound == 1)
        {
            soundButton.transform.Find("On").gameObject.SetActive(true);
            soundButton.transform.Find("Off").gameObject.SetActive(false);
            soundManager.soundsVolume = 1f;
        }
        else
        {
            soundButton.transform.Find("Off").gameObject.SetActive(true);
            soundButton.transform.Find("On").gameObject.SetActive(false);
            soundManager.soundsVolume = 0;
        }
    }

    void OnMusicChange()
    {
        int music = UserPrefs.GetInt("MusicOn", 1);
        if (music == 1)
        {
            musicButton.transform.Find("On").gameObject.SetActive(true);
            musicButton.transform.Find("Off").gameObject.SetActive(false);
            soundManager.musicVolume = 1f;
        }
        else
        {
            musicButton.transform.Find("Off").gameObject.SetActive(true);
            musicButton.transform.Find("On").gameObject.SetActive(false);
            soundManager.musicVolume = 0;
        }
    }

    public void ToggleSound()
    {
        // Flips the pref: 1 becomes 0, and any other value becomes 1.
        int currentValue = UserPrefs.GetInt("SoundOn", 1) == 1 ? 0 : 1;
        UserPrefs.SetInt("SoundOn", currentValue);
        OnSoundChange();
    }

    public void ToggleMusic()
    {
        int currentValue = UserPrefs.GetInt("MusicOn", 1) == 1 ? 0 : 1;
        UserPrefs.SetInt("MusicOn", currentValue);
        OnMusicChange();
    }

    public void ToggleLang()
    {
        // UIPopupList.current is the list that raised the change event.
        UserPrefs.SetString("Language", UIPopupList.current.value);
        RefreshLang();
    }

    public void BtnReset()
    {
        MessageBox.Show(Localization.Get("ResetConfirm"), MessageBoxType.YesNo, AlertType.Warning);
        MessageBox.messageOk += WaitForReset;
    }

    /// <summary>
    /// Deletes all PlayerPrefs, clears Setting.isInit so Awake repeats the one-time startup, and
    /// reloads the current scene.
    /// </summary>
    void WaitForReset()
    {
        MessageBox.Dismiss();
        PlayerPrefs.DeleteAll();
        Setting.isInit = false;
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Sends the "reset" command with the same secure_code scheme as GetUserInfo; the reply goes
    /// through the same parser.
    /// </summary>
    void ResetAllData()
    {
        WWWForm form = new WWWForm();
        form.AddField("secure_code", Security.Md5Sum("YOUR_SECURE_SALT" + Setting.deviceId));
        form.AddField("device_id", Setting.deviceId);
        form.AddField("cmd", "reset");

        WWW request = new WWW("https://fs2.game-backend.example/user.php", form);
        StartCoroutine(WaitForUserInfo(request));
    }

    /// <summary>
    /// Routes back from the current state. It is ignored during the SinglePlayer transition or
    /// while loading; open message boxes, the ticket window and the purchase dialog are closed
    /// first, and only then is the page changed.
    /// </summary>
    public void BtnBack()
    {
        if (singleButtonPressed || menuFooter.currentPage == MenuPages.Loading)
            return;

        StopCoroutine("SinglePlayer");

        if (MessageBox.messageType != MessageBoxType.None)
        {
            // A waiting box cannot be dismissed with back.
            if (MessageBox.messageType == MessageBoxType.Wait)
            {
                return;
            }

            if (MessageBox.messageType == MessageBoxType.OnlyOk)
            {
                MessageBox.Ok();
            }
            else if (MessageBox.messageType == MessageBoxType.OnlyCancel)
            {
                MessageBox.Cancel();
            }
            else
            {
                MessageBox.Dismiss();
            }
        }
        else if (ticketScript.isWindowOpen)
        {
            ticketScript.BtnCloseTicket();
        }
        else if (purchaseScript.dialogState)
        {
            purchaseScript.DialogClose();
        }
        else if (currentPage == MenuPages.Home)
        {
            // Back on Home asks to quit; quitting happens only on confirm.
            MessageBox.Show("EConfirm", MessageBoxType.YesNo, AlertType.Question);
            MessageBox.messageOk += () => Application.Quit();
        }
        else if (currentPage == MenuPages.Store)
        {
            // Inside the store, back first steps out of sub-views before leaving the page.
            if (storeScript.currentView != StoreViews.Store)
            {
                storeScript.GotoBack();
            }
            else if (gotoModes)
            {
                ChangePage(MenuPages.Home);
            }
            else
            {
                ChangePage(MenuPages.GameModes);
            }
        }
        else if (currentPage == MenuPages.Achievement)
        {
            missions.animation.Play("popup_close");
            ChangePage(MenuPages.Home);
        }
        else if (currentPage == MenuPages.TopList)
        {
            toplistScript.StopAllCoroutines();
            ChangePage(MenuPages.Home);
        }
        else if (currentPage == MenuPages.GameModes)
        {
            if (gotoModes)
            {
                ChangePage(MenuPages.Store);
            }
            else
            {
                ChangePage(MenuPages.Home);
            }
        }
        else if (currentPage == MenuPages.Setting)
        {
            settingPage.animation.Play("popup_close");
            ChangePage(MenuPages.Home);
        }
        else if (Setting.multiMode)
        {
            if (multiMenu.currentMenu == MultiPlayerMenu.CurrentMenu.room)
            {
                multiMenu.CloseRooms();
                ChangePage(MenuPages.Store);
            }
            else if (multiMenu.currentMenu == MultiPlayerMenu.CurrentMenu.search)
            {
                multiMenu.OpenRooms();
                multiPlayer.Escape();
            }
        }
    }

    /// <summary>
    /// In multiplayer mode opens the room list; without a chosen mode opens mode selection;
    /// otherwise applies the selected gear and starts the chosen mode.
    /// </summary>
    public void BtnPlay()
    {
        if (Setting.multiMode)
        {
            ChangePage(MenuPages.MultiPlayer);
            multiPlayer.GetRoomList();
        }
        else if (Setting.currentMode == GameModes.None)
        {
            ChangePage(MenuPages.GameModes);
        }
        else
        {
            Setting.replayMode = false;
            Setting.multiMode = false;
            storeScript.ChangeStadium(true);
            storeScript.ChangeJersey(true);
            storeScript.ChangeBall(true);
            Setting.directMission = false;
            Setting.directMissionID = -1;
            LoadLevel("Game");
        }
    }

    /// <summary>
    /// Starts the game with no mode and the "Tutorial" pref set to 0; this pref stays 0 after the
    /// call.
    /// </summary>
    public void TutorialPlay()
    {
        Setting.replayMode = false;
        Setting.multiMode = false;
        Setting.currentMode = GameModes.None;
        Setting.directMission = false;
        Setting.directMissionID = -1;
        UserPrefs.SetInt("Tutorial", 0);
        soundManager.PlayOneShot(soundManager.beepSound);
        LoadLevel("Game");
    }

    public void BtnSingle()
    {
        // While "Tutorial" is 0 (its default) the user is asked first; cancelling sets it to 1 so
        // the question is not asked again.
        if (UserPrefs.GetInt("Tutorial", 0) == 0)
        {
            MessageBox.Show("TConfirm", MessageBoxType.YesNo, AlertType.Question);
            MessageBox.messageOk += TutorialPlay;
            MessageBox.messageCancel += () =>
            {
                UserPrefs.SetInt("Tutorial", 1);
                ChangePage(MenuPages.GameModes);
            };
        }
        else
        {
            ChangePage(MenuPages.GameModes);
        }
    }

    public void BtnMulti()
    {
        Connect(true);
    }

    public void BtnAchievement()
    {
        ChangePage(MenuPages.Achievement);
    }

    /// <summary>
    /// When not signed in, starts authentication and flags the leaderboards so GoogleLogin opens
    /// them after success.
    /// </summary>
    public void BtnTopList()
    {
        if (!PlayGameServices.isSignedIn())
        {
            PlayGameServices.authenticate();
            fromTopList = true;
            fromAchievements = false;
        }
        else
            PlayGameServices.showLeaderboards();

    }

    void BtnStore()
    {
        ChangePage(MenuPages.Store);
    }

    public void BtnSetting()
    {

        // Ignored while SinglePlayer is switching pages.
        if (singleButtonPressed)
            return;

        ChangePage(MenuPages.Setting);
    }

    void BtnReplay()
    {
        ChangePage(MenuPages.Replays);
    }

    void BtnRate()
    {
        // Finds the PurchaseScript on the object named "Purchase" instead of using the
        // purchaseScript field.
        GameObject.Find("Purchase").GetComponent<PurchaseScript>().BtnRate();
    }

    /// <summary>
    /// Opens the store page, sets "Rated" so RateControl stops prompting, and records "rate" as the
    /// current product.
    /// </summary>
    void ReturnRate()
    {
        Application.OpenURL("market://details?id=net.solnozo.flickshoot2");
        UserPrefs.SetInt("Rated", 1);
        purchaseScript.currentProduct = "rate";
    }

    public void btnShowAchievements()
    {
        if (!PlayGameServices.isSignedIn())
        {
            PlayGameServices.authenticate();
            fromTopList = false;
            fromAchievements = true;
        }
        else
            PlayGameServices.showAchievements();
    }

    void BtnHelp()
    {
        MessageBox.Show("HConfirm", MessageBoxType.YesNo, AlertType.Question);
        MessageBox.messageOk += TutorialPlay;
    }

    public void BtnGetCoins()
    {
        soundManager.PlayOneShot(soundManager.beepSound);
        purchaseScript.DialogOpen();
    }

    /// <summary>
    /// With state true, reuses or creates the MultiPlayer object from Resources and wires it to
    /// this menu in both directions. If not connected it connects, shows a cancelable wait box and
    /// schedules ReConnect after 10 seconds, which Login cancels; if already connected it goes
    /// straight to Login. With state false it leaves multiplayer mode.
    /// </summary>
    void Connect(bool state)
    {
        if (state)
        {
            GameObject gomp = GameObject.Find("MultiPlayer");
            if (gomp == null)
            {
                gomp = Instantiate(Resources.Load("MultiPlayer")) as GameObject;
                gomp.name = "MultiPlayer";
            }

            multiPlayer = gomp.GetComponent<MultiPlayer>();
            multiPlayer.menuScript = gameObject.GetComponent<MenuScript>();
            multiPlayer.roomPanel = roomPanel;
            multiPlayer.roomItem = roomItem;
            multiPlayer.friendPanel = friendPanel;
            multiPlayer.friendItem = friendItem;
            multiPlayer.roomsListed = false;
            multiPlayer.friendsListed = false;
            multiMenu.multiPlayer = multiPlayer;

            multiPlayer.multiMenu = multiMenu;

            if (multiPlayer.Connection == null || (multiPlayer.Connection != null && !multiPlayer.Connection.isConnected()))
            {
                if (multiPlayer.Connect())
                {
                    MessageBox.Show("MPWaitForLogin", MessageBoxType.OnlyCancel, AlertType.Info);
                    MessageBox.messageCancel += () => multiPlayer.Disconnect();
                    Invoke("ReConnect", 10);
                }
                else
                {
                    multiPlayer.Disconnect();
                    MessageBox.Show("MPConnError", MessageBoxType.OnlyOk, AlertType.Warning);
                }
            }
            else
                Login();
        }
        else
        {
            Setting.multiMode = false;
            multiPlayer.Disconnect();
        }
    }

    /// <summary>
    /// Timeout path: drops the wait box, disconnects and tries again, which schedules another
    /// ReConnect.
    /// </summary>
    void ReConnect()
    {
        MessageBox.DismissAll();
        multiPlayer.Disconnect();
        Connect(true);
    }

    /// <summary>
    /// Cancels the pending ReConnect, shows the Store page, then turns on multiplayer mode and
    /// hides the stadium with the models at the same positions SinglePlayer uses.
    /// </summary>
    public void Login()
    {
        CancelInvoke("ReConnect");
        MessageBox.DismissAll();
        ChangePage(MenuPages.Store);

        stadium.SetActive(false);
        container.SetActive(false);

        Setting.multiMode = true;
        ball.animation.enabled = false;
        player.transform.position = new Vector3(1.654424f, 0.0125f, 0.4757463f);
        ball.transform.position = new Vector3(0.8584835f, 0.6570168f, 0.4740155f);
    }

    public void ServerMessage(string message)
    {
        if (message != string.Empty)
            MessageBox.Show(message, MessageBoxType.OnlyOk, AlertType.Info);
    }

    /// <summary>
    /// multiMode is set true just before ChangePage(Home) so the Home branch restores the 3D scene
    /// (and skips the click); ChangePage then sets it back to false.
    /// </summary>
    public void ConError()
    {
        MessageBox.DismissAll();
        multiPlayer.Disconnect();
        Setting.multiMode = true;
        multiMenu.HideAll();
        ChangePage(MenuPages.Home);
        MessageBox.Show("MPConnClosed", MessageBoxType.OnlyOk, AlertType.Warning);
    }

    /// <summary>
    /// Same recovery as ConError, then shows the server's message, or a generic error when the
    /// message is empty.
    /// </summary>
    public void MPError(string message)
    {
        MessageBox.DismissAll();
        Setting.multiMode = true;
        ChangePage(MenuPages.Home);
        multiMenu.HideAll();
        multiPlayer.Disconnect();

        if (message != string.Empty)
            MessageBox.Show(message, MessageBoxType.OnlyOk, AlertType.Warning);
        else
            MessageBox.Show("MPError", MessageBoxType.OnlyOk, AlertType.Warning);
    }

    /// <summary>
    /// Returns Home, disconnects and offers to open the store page for an update.
    /// </summary>
    public void MPUpdate()
    {
        ChangePage(MenuPages.Home);
        multiPlayer.Disconnect();
        MessageBox.Show("MPUpdate", MessageBoxType.YesNo, AlertType.Warning);
        MessageBox.messageOk += () => Application.OpenURL("market://details?id=net.solnozo.flickshoot2");
    }

    /// <summary>
    /// Maps the button name to a mode by comparing with the enum names; an unknown name leaves the
    /// mode unchanged. Dribbling and Practice open the purchase flow instead while their pref is 0.
    /// </summary>
    public void BtnGameModes(GameObject button)
    {
        if (button.name == GameModes.Challange.ToString())
        {
            Setting.currentMode = GameModes.Challange;
        }
        else if (button.name == GameModes.Arcade.ToString())
        {
            Setting.currentMode = GameModes.Arcade;
        }
        else if (button.name == GameModes.TimeAttack.ToString())
        {
            Setting.currentMode = GameModes.TimeAttack;
        }
        else if (button.name == GameModes.NotMiss.ToString())
        {
            Setting.currentMode = GameModes.NotMiss;
        }
        else if (button.name == GameModes.Dribbling.ToString())
        {
            if (UserPrefs.GetInt("dribbling_mode", 1) == 0)
            {
                purchaseScript.BuyDribblingMode();
                return;
            }

            Setting.currentMode = GameModes.Dribbling;
        }
        else if (button.name == GameModes.Practice.ToString())
        {
            if (UserPrefs.GetInt("practice_mode", 1) == 0)
            {
                purchaseScript.BuyPracticeMode();
                return;
            }

            Setting.currentMode = GameModes.Practice;
        }

        // When the user came through the Store from Home the gear is already chosen, so play
        // starts at once; otherwise the Store opens to pick gear for the chosen mode.
        if (gotoModes)
        {
            BtnPlay();
        }
        else if (Setting.currentMode != GameModes.None)
        {
            ChangePage(MenuPages.Store);
        }
    }
}
