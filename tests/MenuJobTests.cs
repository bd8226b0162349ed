// Job tests of the menu: navigation, game modes, missions, store, purchases, free coins (offline starts).
using UnityEngine;
using Xunit;
using Mode = GameModes;

public partial class JobTests
{
	/// <summary>
	/// Opens a quote but does not close it; callers append the item number and a closing quote,
	/// e.g. MissionItem + "1\"", so the path with spaces reaches World.Run as one argument.
	/// </summary>
	const string MissionItem = "\"Menu/missions/Scroll View/UIGrid/Item-";

	/// <summary>
	/// Gives the name of the clip playing on the path's Animation, which the tests compare with
	/// "popup_open" or "popup_close".
	/// </summary>
	static string MenuClip(string path) { return World.Find(path).GetComponent<Animation>().playing; }

	[Fact]
	public void MenuNavigation()
	{
		World.Start();
		Assert.True(World.Shown("Menu/homePage") && World.Shown("MenuFooter/homeButtons"));
		World.Run("send Menu BtnStore");
		Assert.True(World.Shown("Menu/storePage") && World.Shown("MenuFooter/store") && World.Shown("Menu/backButton"));
		Assert.False(World.Shown("Menu/homePage"));
		// Tapping the ball leads to the ball buttons only after a wait, hence Until.
		World.Run("tap Ball");
		Assert.True(World.Until(() => World.Shown("Camera/ballButtons")));
		// The first Escape steps back one level, from the ball buttons to the store page.
		World.Run("key Escape");
		Assert.False(World.Shown("Camera/ballButtons"));
		Assert.True(World.Shown("Menu/storePage"));
		World.Run("key Escape"); // home while the camera flies back: the flight ends at the start position
		Assert.True(World.Shown("Menu/homePage") && World.Shown("MenuFooter/homeButtons"));
		Assert.False(World.Shown("Menu/storePage"));
		World.Wait(0.5f);
		// Half a second later the camera must sit exactly at startPos.
		Assert.Equal(World.Find("StoreViews/startPos").transform.position, World.Find("Camera").transform.position);

		World.Run("send Menu BtnAchievement");
		// The missions popup opens with its animation and hides the left footer until it closes.
		Assert.Equal("popup_open", MenuClip("Menu/missions"));
		Assert.False(World.Shown("MenuFooter/footerLeft"));
		World.Run("key Escape");
		Assert.Equal("popup_close", MenuClip("Menu/missions"));
		Assert.True(World.Shown("MenuFooter/footerLeft") && World.Shown("Menu/homePage"));

		World.Run("send Menu BtnSetting");
		Assert.Equal("popup_open", MenuClip("Menu/settingPage"));
		World.Run("key Escape");
		Assert.Equal("popup_close", MenuClip("Menu/settingPage"));

		// Escape on the home page asks the EConfirm yes/no question; a second Escape dismisses it
		// without quitting.
		World.Run("key Escape");
		Assert.Equal(MessageBoxType.YesNo, MessageBox.messageType);
		Assert.Equal(Localization.Get("EConfirm"), World.Popup());
		World.Run("key Escape");
		Assert.Equal(MessageBoxType.None, MessageBox.messageType);
		Assert.False(Engine.quitRequested);
		// Only an OK on that question sets quitRequested.
		World.Run("key Escape", "send MessageBox BtnOk");
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void GameModes()
	{
		World.Start();
		// With practice_mode at 0 the Practice mode shows its lock, while Dribbling is open.
		UserPrefs.SetInt("practice_mode", 0);
		World.Run("send Menu BtnStore", "key Escape", "send Menu BtnSingle");
		Assert.Equal(Localization.Get("TConfirm"), World.Popup());
		World.Run("send MessageBox BtnCancel");
		Assert.True(World.Until(() => World.Shown("Menu/gameModes")));
		Assert.True(World.Shown("MenuFooter/gameModes"));
		Assert.True(World.Shown("Menu/gameModes/Practice/Lock"));
		Assert.False(World.Shown("Menu/gameModes/Dribbling/Lock"));
		// A locked mode starts a practice_subscription purchase instead of choosing a mode, so
		// currentMode stays None.
		World.Run("send Menu BtnGameModes Menu/gameModes/Practice");
		Assert.True(World.Logged("billing: buy practice_subscription"));
		Assert.Equal(Mode.None, Setting.currentMode);
		World.Wait(0.2f);
		World.Run("key Escape");
		Assert.True(World.Shown("Menu/homePage"));
		World.Run("send Menu BtnSingle");
		Assert.Equal(MessageBoxType.None, MessageBox.messageType);
		Assert.True(World.Until(() => World.Shown("Menu/gameModes")));

		// Arcade leads through the store page, labelled with the mode, and only BtnPlay loads the
		// Game scene.
		World.Run("send Menu BtnGameModes Menu/gameModes/Arcade");
		Assert.True(World.Shown("Menu/storePage"));
		Assert.Equal(Localization.Get("Arcade"), World.Text("Menu/gameModeLabel"));
		World.Run("send Menu BtnPlay");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(Mode.Arcade, Setting.currentMode);

		World.Start();
		// The bonus button skips the store page and loads Game in Bonus mode straight away.
		World.Run("send Menu btnBonus");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(Mode.Bonus, Setting.currentMode);
	}

	[Fact]
	public void Missions()
	{
		World.Start();
		// At 900 XP with mission 0 complete, coming back from the game makes the menu open the
		// missions popup by itself.
		Setting.playerXP = 900;
		Setting.CompleteMission(0);
		Setting.menuFromMission = true;
		Engine.LoadScene("Menu"); // back from the game with the first mission done
		World.Wait(0.1f);
		Assert.Equal("popup_open", MenuClip("Menu/missions"));
		Assert.Equal("5", World.Text("Menu/cupsNew/Label"));
		Assert.True(World.Shown("Menu/missions/Scroll View/UIGrid/Item-1/button-reward"));
		Assert.False(World.Shown("Menu/missions/Scroll View/UIGrid/Item-1/button-play"));
		Assert.Equal("1000 MP", World.Text("Menu/missions/Scroll View/UIGrid/Item-1/mp"));
		int coins = Setting.lastCoins;
		// Taking mission 1's reward adds 1000 coins, moves XP from 900 to 1100 and raises the rank
		// to 2. Item 1 is hidden and the cups label drops from 5 to 4.
		World.Run("send Menu SkipOrReward " + MissionItem + "1\"");
		Assert.Equal(coins + 1000, Setting.lastCoins);
		Assert.Equal(1100, Setting.playerXP);
		Assert.Equal(2, Setting.playerRank);
		Assert.Equal("2", World.Text("Menu/playerRankNo"));
		Assert.False(World.Shown("Menu/missions/Scroll View/UIGrid/Item-1"));
		Assert.Equal("4", World.Text("Menu/cupsNew/Label"));
		World.Wait(1.1f); // the coins count up for 1 s

		World.Run("send Menu SkipOrReward " + MissionItem + "2\"");
		// Skipping mission 2 asks with the 1000-coin cost set in green. OK takes the 1000 coins
		// that the reward gave, so coins return to the earlier value, and adds 200 XP, from 1100
		// to 1300.
		Assert.Equal(Localization.Get("skipMission").Replace("[X]", "[00FF00]1000[-]"), World.Popup());
		World.Run("send MessageBox BtnOk");
		Assert.Equal(coins, Setting.lastCoins);
		Assert.Equal(string.Format("{0:n0}", coins), World.Text("Menu/coinsLabel"));
		Assert.Equal(1300, Setting.playerXP);
		Assert.False(World.Shown("Menu/missions/Scroll View/UIGrid/Item-2"));

		// Item 3 is mission index 2, which is played in TimeAttack. The direct-mission flags are
		// reset afterwards so later tests do not start inside a mission.
		World.Run("send Menu GoToMission " + MissionItem + "3\"");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(Mode.TimeAttack, Setting.currentMode);
		Assert.True(Setting.directMission);
		Assert.Equal(2, Setting.directMissionID);
		Setting.directMission = false;
		Setting.directMissionID = -1;
	}

	[Fact]
	public void Store()
	{
		World.Start();
		// Waits for billing to be ready and the starting 20,000 coins to be shown.
		Assert.True(World.Until(() => Setting.IAPReady && World.Text("Menu/coinsLabel") == "20,000"));
		World.Run("send Menu BtnStore");
		Assert.True(World.Until(() => World.Shown("Camera/ballInfo")));
		Assert.Equal(Localization.Get("STBall"), World.Text("Camera/ballInfo/ballHelp"));
		World.Run("tap Ball");
		Assert.False(World.Shown("Camera/ballInfo"));
		Assert.True(World.Until(() => World.Shown("Camera/ballButtons")));
		Assert.Equal(Localization.Get("select"), World.Text("Camera/ballButtons/ballGet/ballGetLabel"));
		World.Run("send Camera BallNext", "send Camera BallNext"); // ball 2: coins only, open at rank 1
		Assert.Equal("2000", World.Text("Camera/ballButtons/ballPen/ballLabel"));
		Assert.Equal(Localization.Get("getIt"), World.Text("Camera/ballButtons/ballGet/ballGetLabel"));
		// Ball 2 costs 2000 coins: the label drops to 18,000, Ball2_Open is saved, and the view
		// goes back to the ball hint.
		World.Run("send Camera BallGet");
		Assert.Equal("18,000", World.Text("Menu/coinsLabel"));
		Assert.Equal(1, UserPrefs.GetInt("Ball2_Open"));
		Assert.False(World.Shown("Camera/ballButtons"));
		Assert.True(World.Until(() => World.Shown("Camera/ballInfo")));

		World.Run("tap Ball");
		Assert.True(World.Until(() => World.Shown("Camera/ballButtons")));
		World.Run("send Camera BallPrev", "send Camera BallPrev", "send Camera BallPrev"); // ball 1, 0, then round to 26
		// Ball 26 is locked and priced in money. BallGet starts a billing purchase without a popup
		// and spends no coins.
		Assert.True(World.Shown("Camera/ballButtons/ballLock"));
		Assert.Equal("$ 0.99", World.Text("Camera/ballButtons/ballGet/ballGetLabel"));
		World.Run("send Camera BallGet");
		Assert.True(World.Logged("billing: buy ball26"));
		Assert.Equal(MessageBoxType.None, MessageBox.messageType);
		Assert.Equal(18000, Setting.lastCoins);
		World.Run("key Escape");
		Assert.True(World.Until(() => World.Shown("Camera/ballInfo")));

		Setting.lastCoins = 500;
		World.Run("tap Player");
		Assert.True(World.Until(() => World.Shown("Camera/jerseyButtons")));
		// With 500 coins the next jersey asks GCConfirm, and OK opens the Purchase dialog's buy
		// list without unlocking the jersey.
		World.Run("send Camera JerseyNext", "send Camera JerseyGet");
		Assert.Equal(Localization.Get("GCConfirm"), World.Popup());
		World.Run("send MessageBox BtnOk");
		Assert.Equal("popup_open", MenuClip("Purchase"));
		Assert.True(World.Shown("Purchase/buyList"));
		Assert.Equal(0, UserPrefs.GetInt("Jersey1_Open"));
		World.Run("key Escape", "key Escape"); // the dialog closes, the camera flies back: the fourth arrival has no hints
		StoreScript store = World.Find("Camera").GetComponent<StoreScript>();
		// Waits for the camera flight to end before checking that no hint came back.
		Assert.True(World.Until(() => !store.viewAnim));
		Assert.False(World.Shown("Camera/ballInfo"));
	}

	[Fact]
	public void Purchases()
	{
		string[] paid = { "jersey9", "mp100000", "ticket5", "ball7", "practice_subscription" };
		// Marked paid before the start, so the startup already unlocks Jersey9.
		GoogleIAB.MarkPaidForTests("jersey9");
		try
		{
			World.Start();
			Assert.True(World.Until(() => Setting.IAPReady && World.Text("Menu/coinsLabel") == "20,000"));
			Assert.Equal(1, UserPrefs.GetInt("Jersey9_Open"));
			UserPrefs.SetInt("practice_mode", 0);
			UserPrefs.SetInt("Tutorial", 1);
			World.Run("send Menu BtnSingle");
			Assert.True(World.Until(() => World.Shown("Menu/gameModes/Practice/Lock")));
			// While mp100000 is unpaid, the wait popup opens and closes again, and the coins stay
			// at 20,000.
			World.Run("send Menu BtnGetCoins", "send Purchase BuyPack Purchase/buyList/mp100000");
			Assert.Equal(Localization.Get("pleasewait"), World.Text("MessageBox/Popup/Text")); // shown, then closed by the answer
			Assert.Equal(MessageBoxType.None, MessageBox.messageType);
			Assert.Equal("20,000", World.Text("Menu/coinsLabel"));

			foreach (string p in paid) GoogleIAB.MarkPaidForTests(p);
			// Once paid, the pack adds 100,000 coins (20,000 becomes 120,000) and the ticket pack
			// adds 5 tickets; both purchases are consumed.
			World.Run("send Purchase BuyPack Purchase/buyList/mp100000", "send Purchase BuyTicket Ticket/ticket5");
			Assert.Equal("120,000", World.Text("Menu/coinsLabel"));
			Assert.Equal("5", World.Text("Menu/ticketsLabel"));
			Assert.True(World.Logged("billing: consume mp100000") && World.Logged("billing: consume ticket5"));
			World.Run("key Escape", "send Menu BtnGameModes Menu/gameModes/Practice");
			// Once paid, the Practice mode unlocks and practice_mode is saved as 1.
			Assert.True(World.Until(() => !World.Shown("Menu/gameModes/Practice/Lock")));
			Assert.Equal(1, UserPrefs.GetInt("practice_mode"));
			World.Run("send Purchase BtnBall 7");
			Assert.Equal(1, UserPrefs.GetInt("Ball7_Open"));
			Assert.Equal(MessageBoxType.None, MessageBox.messageType);
		}
		finally
		{
			// Consumes every product marked paid and steps the engine once, so no purchase carries
			// into the next test.
			GoogleIAB.consumeProducts(paid);
			Engine.Step();
		}
	}

	[Fact]
	public void FreeCoins()
	{
		World.Start();
		Assert.True(World.Until(() => World.Text("Menu/coinsLabel") == "20,000"));
		World.Run("send Menu BtnGetCoins", "send Purchase ButtonFree");
		Assert.True(World.Shown("Purchase/freeList"));
		foreach (string b in new[] { "BtnLike", "DownloadGame", "DownloadGame2", "BtnRate" })
		{
			// Each offer is left paused for 10.5 s, past the 10 s that FreeCoinTiming shows an
			// offer needs before it pays.
			World.Run("send Purchase " + b, "pause");
			World.Wait(10.5f);
			World.Run("resume");
		}
		Assert.True(World.Logged("open url: http://m.facebook.com/"));
		// The four offers together add 15,000 coins, from 20,000 to 35,000.
		Assert.Equal("35,000", World.Text("Menu/coinsLabel"));
		foreach (string b in new[] { "like-us", "watch", "watch2", "rate-us" })
		{
			// Each offer taken reads OWNED and loses its collider, so it cannot be tapped again.
			Assert.Equal(Localization.Get("OWNED"), World.Text("Purchase/freeList/" + b + "/button/Label"));
			Assert.False(World.Find("Purchase/freeList/" + b + "/button").GetComponent<BoxCollider>().enabled);
		}
		// Once the game has been rated, the rate button's sprite on the home footer is hidden.
		Assert.False(World.Shown("MenuFooter/homeButtons/Button01Rate/Sprite"));
	}
}
