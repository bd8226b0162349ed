// Job tests 8, 9, 10, 13, 14 and 16: sign-in, settings, replays, the bonus board, the in-game ball and scene, sound, popups and widgets.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class JobTests
{
	/// <summary>
	/// Resolves the scene path through World.Find and reads the component of type T from that
	/// object, so a missing object is not handled here.
	/// </summary>
	static T Get<T>(string path) where T : Component { return World.Find(path).GetComponent<T>(); }
	/// <summary>
	/// Returns the menu coin label as displayed text, so callers compare it in its formatted form,
	/// such as "10,000".
	/// </summary>
	static string Coins() { return World.Text("Menu/coinsLabel"); }

	/// <summary>
	/// Covers the sign-in coin bonuses: 20000 coins after the start-up Google sign-in and 25000
	/// after Facebook. It then checks that logging in again with either service pays nothing more,
	/// and that the fifth device start signs in without a button press.
	/// </summary>
	[Fact]
	public void SignIn()
	{
		World.Start();
		Assert.True(World.Until(() => World.Logged("Google Login success")));
		Assert.Equal(20000, Setting.lastCoins);
		Assert.False(World.Find("Menu/login/Popup/google-button/Sprite").activeSelf);
		Assert.Equal("Logout", World.Text("Menu/fbConnect"));
		World.Run("send Menu btnLogin");
		Assert.True(World.Logged("google play: sign out"));
		Assert.Equal("Login", World.Text("Menu/fbConnect"));
		World.Run("send Menu btnLogin");
		Assert.Equal("popup_open", Get<Animation>("Menu/login").playing);

		World.Run("send Menu BtnFBLogin");
		Assert.True(World.Until(() => World.Logged("facebook login success")));
		Assert.Equal(25000, Setting.lastCoins);
		Assert.False(World.Find("Menu/login/Popup/facebook-button/Sprite").activeSelf);
		Assert.Equal("Logout", World.Text("Menu/fbConnect"));
		Assert.True(World.Until(() => World.Text("Purchase/freeList/login-facebook/button/Label") == "Claimed"));
		World.Run("send Menu btnLogin", "send Menu BtnFBLogin", "send Menu btnGoogleLogin");
		World.Wait(0.1f);
		// Expects four success lines in the log: the start-up Google login, the first Facebook
		// login, and the Facebook and Google logins from the run above. The coin check that
		// follows still expects 25000, so the repeated logins add no coins.
		Assert.Equal(4, World.log.FindAll(l => l.StartsWith("facebook login success") || l.StartsWith("Google Login success")).Count); // each bonus once
		Assert.Equal(25000, Setting.lastCoins);

		UserPrefs.SetInt("Run", 4);
		World.Start("Menu", null, true); // the fifth start of this device signs in silently
		Assert.True(World.Until(() => World.Logged("Google Login success")));
		Assert.Equal("Logout", World.Text("Menu/fbConnect"));
		World.Run("send Menu btnLogin", "send Menu BtnTopList");
		Assert.True(World.Until(() => World.Logged("google play: leaderboards shown")));
		World.Run("send Menu btnShowAchievements");
		Assert.True(World.Logged("google play: achievements shown"));
	}

	/// <summary>
	/// Sound and music are toggled separately. Sound zeroes only the SoundManager's own
	/// AudioSource, and music only the music source. Each stores 0 under its pref key, and the off
	/// states must survive a Menu reload.
	/// </summary>
	[Fact]
	public void Settings()
	{
		World.Start();
		SoundManager sm = Get<SoundManager>("SoundManager");
		World.Run("send Menu BtnSetting");
		Assert.Equal("popup_open", Get<Animation>("Menu/settingPage").playing);
		World.Run("send Menu ToggleSound");
		Assert.Equal(0, UserPrefs.GetInt("SoundOn", 1));
		Assert.True(World.Shown("Menu/settingPage/soundButton/Off"));
		Assert.False(World.Shown("Menu/settingPage/soundButton/On"));
		Assert.Equal(0f, sm.GetComponent<AudioSource>().volume);
		Assert.Equal(1f, sm.music.volume);
		World.Run("send Menu ToggleMusic");
		Assert.Equal(0, UserPrefs.GetInt("MusicOn", 1));
		Assert.Equal(0f, sm.music.volume);

		World.Run("select Menu/settingPage/languageList Turkish");
		World.Wait(0.5f);
		Assert.Equal("Turkish", UserPrefs.GetString("Language"));
		Assert.StartsWith("Görev 1", World.Text("Menu/missions/Scroll View/UIGrid/Item-1/title"));

		Engine.LoadScene("Menu");
		World.Wait(0.1f);
		Assert.True(World.Shown("Menu/settingPage/soundButton/Off"));
		Assert.True(World.Shown("Menu/settingPage/musicButton/Off"));

		World.Run("send Menu BtnReset");
		// The reset prompt is expected in Turkish because the language chosen above is still in
		// effect. After OK, the mission title reads "Mission 1" again, so the reset also returns
		// the language to English.
		Assert.Equal("Tüm ilerlemen silinecek. Emin misin?", World.Popup());
		World.Run("send MessageBox BtnOk");
		// Reset brings coins back to 10,000, switches both toggles on and sets Run to 1.
		Assert.Equal("10,000", Coins());
		Assert.True(World.Shown("Menu/settingPage/soundButton/On"));
		Assert.True(World.Shown("Menu/settingPage/musicButton/On"));
		Assert.Equal(1, UserPrefs.GetInt("Run", 0));
		Assert.StartsWith("Mission 1", World.Text("Menu/missions/Scroll View/UIGrid/Item-1/title"));
	}

	/// <summary>
	/// Seeds two replays straight into prefs. The list labels them from 1, while row paths and
	/// replayNo count from 0. Replay1_Stadium = 2 must reach Setting.currentStadium when row 1 is
	/// opened.
	/// </summary>
	[Fact]
	public void Replays()
	{
		World.Start();
		UserPrefs.SetInt("ReplayCount", 2);
		UserPrefs.SetString("Replay0_Name", "Free kick");
		UserPrefs.SetString("Replay1_Name", "Volley");
		UserPrefs.SetInt("Replay1_Stadium", 2);
		World.Run("send Menu BtnReplay", "send Replays Show");
		Assert.Equal("1) Free kick", World.Text("Replays/listOffset/0/Text"));
		Assert.Equal("2) Volley", World.Text("Replays/listOffset/1/Text"));
		Assert.False(World.Shown("Replays/emptyLabel"));
		try
		{
			World.Run("send Replays BtnReplayItem Replays/listOffset/1");
			Assert.True(World.Until(() => World.Find("GameScript") != null));
			Assert.True(Setting.replayMode);
			Assert.Equal(1, Setting.replayNo);
			Assert.Equal(2, Setting.currentStadium);
		}
		finally { Setting.replayMode = false; Setting.currentStadium = 0; }

		World.Run("send ButtonScript LoadLevel Menu");
		Assert.True(World.Until(() => World.Find("Replays") != null));
		World.Run("send Replays Show", "send Replays BtnDelete");
		Assert.Equal("Delete all replays?", World.Popup());
		World.Run("send MessageBox BtnCancel");
		// Cancel must leave the stored replays untouched. Only OK, below, removes the count and
		// the per-replay keys and leaves the empty label in place of the list and the delete
		// button.
		Assert.Equal(2, UserPrefs.GetInt("ReplayCount", 0));
		World.Wait(0.1f);
		World.Run("send Replays BtnDelete", "send MessageBox BtnOk");
		Assert.Equal(0, UserPrefs.GetInt("ReplayCount", 0));
		Assert.False(UserPrefs.HasKey("Replay1_Name"));
		Assert.Null(World.Find("Replays/listOffset/0"));
		Assert.True(World.Shown("Replays/emptyLabel"));
		Assert.False(World.Shown("Replays/deleteButton"));
	}

	/// <summary>
	/// Waits for the 20000-coin sign-in balance and gives one ticket. Playing spends it and all
	/// tiles start on the question texture. Hitting each prize tile with the ball must flip the
	/// first one to about 180 degrees on z and add the amount of that first prize tile to the
	/// coins.
	/// </summary>
	[Fact]
	public void BonusGame()
	{
		World.Start();
		Assert.True(World.Until(() => Setting.lastCoins == 20000));
		Setting.playerTicket = 1;
		World.Run("send Menu btnBonus");
		Assert.True(World.Until(() => World.Find("BonusGame") != null));
		World.Wait(0.1f);
		const string gui = "BonusGame/bonusGUI/";
		Assert.Equal("1", World.Text(gui + "ticket-button/ticket-button/Label"));
		World.Run("send BonusGame ButtonPlay");
		Assert.Equal("0", World.Text(gui + "ticket-button/ticket-button/Label"));
		Assert.Equal(0, Setting.playerTicket);
		int[] prize = BoardTests.Prize();
		Assert.All(BoardTests.Tiles(), t => Assert.Equal("bonus_question", t.renderer.material.mainTexture.name));
		int gift = BoardTests.Amount(prize[0]);

		// Each hit is followed by a 1.1 second wait, so the next trigger comes after the previous
		// tile has had time to turn.
		foreach (int i in prize) { World.Run("trigger BonusGame/item-" + i + " Ball"); World.Wait(1.1f); }
		Assert.InRange(World.Find("BonusGame/item-" + prize[0]).transform.localEulerAngles.z, 178f, 182f);
		Assert.True(World.Until(() => World.Shown(gui + "Buttons")));
		Assert.Equal(20000 + gift, Setting.lastCoins);
		// The coin label is compared with the plain integer text, without group separators. The
		// win label below uses the "n0" format of the current culture, with separators.
		Assert.True(World.Until(() => World.Text(gui + "ticket-button/coin-button/Label") == (20000 + gift).ToString()));
		Assert.Equal(string.Format("{0:n0}", gift), World.Text(gui + "win/win-table/Label"));
		Assert.Contains(World.Text(gui + "win/win-table/title"), new[] { "Jackpot!", "Small Win", "Mega Win!" });

		// With the ticket spent, a second play must raise the no-tickets popup, and its OK must
		// open the Ticket window.
		World.Run("send BonusGame ButtonPlay");
		Assert.Equal("You have no tickets left. Get more tickets.", World.Popup());
		World.Run("send MessageBox BtnOk");
		Assert.True(Get<TicketWidow>("Ticket").isWindowOpen);
		Assert.Equal("popup_open", Get<Animation>("Ticket").playing);
	}

	[Fact]
	public void InGameBallAndScene()
	{
		Setting.currentStadium = 0;
		World.Start("Game");
		BallScript ball = Get<BallScript>("Ball");
		// Builds a four-digit flag string in the order trail, fire, sparks, stars. For example,
		// "0100" means only the fire effect is emitting.
		Func<string> fx = () => string.Concat(new[] { ball.trail.emit, ball.fire.emit, ball.sparks.emit, ball.stars.emit }.Select(b => b ? 1 : 0));
		// Each pair is a currentBall value and the expected effects after Shoot. Ball 3 shows
		// none, 15 the trail, 24 fire, 25 sparks and 26 stars. Reset must clear every effect in
		// each case.
		foreach (var c in new[] { (3, "0000"), (15, "1000"), (24, "0100"), (25, "0010"), (26, "0001") })
		{
			ball.currentBall = c.Item1;
			World.Run("send Ball Shoot");
			Assert.Equal(c.Item2, fx());
			World.Run("send Ball Reset");
			Assert.Equal("0000", fx());
		}

		World.Run("tilt 0.5 0 0", "send Ball Shoot");
		World.Wait(1f);
		Assert.Equal(10f, World.Find("CameraRig/Camera").transform.localEulerAngles.y, 0.5f);
		Func<string, bool> plays = clip => World.Find("SoundManager/" + clip + "_clip").GetComponent<AudioSource>().isPlaying;
		Rigidbody body = ball.rigidbody;
		body.velocity = new Vector3(1f, 2f, 10f);
		Get<GameScript>("GameScript").ballForce = true;
		// With ballForce set, hitting GK must scale the velocity (1, 2, 10) by 0.3 and reverse z,
		// giving (0.3, 0.6, -3). The comparison goes through ToString, so one-decimal rounding
		// absorbs float error.
		World.Run("collide Ball GK 20");
		Assert.True(plays("topSound"));
		Assert.Equal(new Vector3(0.3f, 0.6f, -3f).ToString(), body.velocity.ToString());
		World.Run("collide Ball direk_collider 10", "collide Ball Wall/WP 10");
		Assert.True(plays("direkSound"));
		Assert.True(plays("wall1") || plays("wall2"));

		Animation wp = Get<Animation>("Wall/WP");
		Assert.StartsWith("BP Bekleme", wp.playing);
		// Placing the ball at x -0.9 moving at 10 along +z must switch the WP animation from its
		// "BP Bekleme" clip to a "BP Hareket" clip within 0.1 second.
		ball.transform.position = new Vector3(-0.9f, 0.5f, 5f);
		body.velocity = new Vector3(0f, 0f, 10f);
		World.Wait(0.1f);
		Assert.StartsWith("BP Hareket", wp.playing);

		ball.transform.position = new Vector3(1f, 0.5f, 2f);
		body.velocity = Vector3.zero;
		float spin = ball.transform.localEulerAngles.y;
		Material ads = Get<AdsScript>("Ads").adsMaterial;
		float scroll = ads.GetTextureOffset("_MainTex").x;
		World.Run("send CameraRig FollowBall true", "key Menu");
		World.Wait(1f);
		// Compared through ToString, so only the first decimal of each coordinate has to match.
		Assert.Equal(new Vector3(1.4f, 0.01f, 1.5f).ToString(), World.Find("Ball/Shadow").transform.position.ToString());
		Transform rig = World.Find("CameraRig").transform;
		Assert.InRange(rig.position.x, 0.8f, 0.9f);
		Assert.InRange(rig.position.z, 0.5f, 1.5f);
		Assert.Equal(6.2f, ball.transform.localEulerAngles.y - spin, 0.05f);
		// Adding 1 and taking the remainder keeps the offset change in [0, 1) when the texture
		// offset wraps during the wait. For example, 0.98 moving to 0.031667 gives 0.051667, which
		// is 0.05 * 62 / 60.
		Assert.Equal(0.05f * 62 / 60, (ads.GetTextureOffset("_MainTex").x - scroll + 1f) % 1f, 0.001f);
		World.Run("show HUDFPS");
		Assert.True(World.Logged("HUDFPS text \"60.00 FPS\""));
		// Turning FollowBall off must freeze the rig where it stands and blank the HUDFPS text.
		World.Run("send CameraRig FollowBall false", "key Menu");
		Vector3 at = rig.position;
		World.Wait(0.5f);
		Assert.Equal(at, rig.position);
		Assert.Equal("", Get<GUIText>("HUDFPS").text);
	}

	/// <summary>
	/// Setting Tutorial to 1 before BtnSingle precedes the checks of the mode menu. The Arcade tile
	/// must fade in from near 0 to near 1 alpha within 3 seconds. The store must swap the music and
	/// ambiance volumes from (1, 0.1) to (0.1, 0.75).
	/// </summary>
	[Fact]
	public void SoundManagerMessageBoxAndWidgets()
	{
		World.Start();
		SoundManager sm = Get<SoundManager>("SoundManager");
		UISprite tile = Get<UISprite>("Menu/gameModes/Arcade");
		UserPrefs.SetInt("Tutorial", 1);
		World.Run("send Menu BtnSingle");
		Assert.True(World.Until(() => World.Shown("Menu/gameModes")));
		Assert.True(Get<ParticleSystem>("Ball/particle").isPlaying);
		// The failure message lists the playing sources with their clips, followed by the whole
		// log.
		Assert.True(World.Find("SoundManager/shotSound_clip").GetComponent<AudioSource>().isPlaying, string.Join(",", World.Find("SoundManager").GetComponentsInChildren<AudioSource>().Where(a => a.isPlaying).Select(a => a.name + ":" + a.clip.name)) + string.Join("\n", World.log));
		Assert.InRange(tile.alpha, 0f, 0.1f);
		World.Wait(3f);
		Assert.InRange(tile.alpha, 0.9f, 1f);
		Assert.InRange(World.Find("Menu/gameModes/Arcade/Icon").transform.localPosition.x, -30f, -1f);
		Assert.Equal((1f, 0.1f, true), (sm.music.volume, sm.ambiance.volume, sm.music.isPlaying));
		World.Run("send Menu BtnStore");
		Assert.Equal((0.1f, 0.75f, true), (sm.music.volume, sm.ambiance.volume, sm.music.isPlaying));

		World.Run("send SoundManager PlayCoinSound 0.5");
		// PlayCoinSound 0.5 must play coinLoop looping, then after half a second switch to coinEnd
		// without looping.
		Assert.Equal(("coinLoop", true, true), (sm.coin.clip.name, sm.coin.loop, sm.coin.isPlaying));
		World.Wait(0.5f);
		Assert.Equal(("coinEnd", false, true), (sm.coin.clip.name, sm.coin.loop, sm.coin.isPlaying));

		int ok = 0, cancel = 0;
		// The handlers are added after Show. The server message sent while the quit confirmation
		// is open must wait, appearing only after that box's OK and 0.3 seconds. It shows no
		// cancel button.
		MessageBox.Show("EConfirm", MessageBoxType.OkCancel, AlertType.Question);
		MessageBox.messageOk += () => ok++;
		World.Run("send Menu ServerMessage Hello");
		Assert.Equal("Do you want to quit the game?", World.Popup());
		World.Run("send MessageBox BtnOk");
		World.Wait(0.3f);
		Assert.Equal("Hello", World.Popup());
		Assert.False(World.Shown("MessageBox/Popup/ButtonCancel"));
		World.Run("send MessageBox BtnOk");
		MessageBox.Show("MPWaitForLogin", MessageBoxType.OnlyCancel, AlertType.Info);
		MessageBox.messageCancel += () => cancel++;
		World.Run("key Escape");
		// OK is pressed on two boxes, yet ok must end at 1. Escape on the OnlyCancel box must
		// raise cancel once and leave messageType at None.
		Assert.Equal((1, 1), (ok, cancel));
		Assert.Equal(MessageBoxType.None, MessageBox.messageType);

		World.Run("send PracticeGUI Left");
		World.Wait(0.3f);
		Transform carousel = World.Find("PracticeGUI/Container").transform;
		// One Left must leave the container at -400 with label 4 at font size 65. Two Rights after
		// it must bring the container back only to -300.
		Assert.Equal(-400f, carousel.localPosition.x);
		Assert.Equal(65, Get<UILabel>("PracticeGUI/Container/4").fontSize);
		World.Run("send PracticeGUI Right");
		World.Wait(0.3f);
		World.Run("send PracticeGUI Right");
		World.Wait(0.3f);
		Assert.Equal(-300f, carousel.localPosition.x);

		World.Run("send RankUp AnimStart 5 \"Rank 5\"");
		Assert.Equal(("rank_5", "Rank 5"), (Get<UISprite>("RankUp/rankRank").spriteName, World.Text("RankUp/rankLabel")));
		Assert.True(World.Find("SoundManager/tadaSound_clip").GetComponent<AudioSource>().isPlaying);

		World.Find("Menu/missions/Scroll View/UIGrid/Item-2").transform.localPosition = new Vector3(285f, 0f, 0f);
		World.Find("Viewport/topLeft").transform.position = new Vector3(180f, 960f, 0f);
		World.Find("Viewport/bottomRight").transform.position = new Vector3(540f, 320f, 0f);
		World.Run("send Ticket BtnOpenTicket");
		// Set up by the three assignments above: opening the ticket must scale Item-2 at x 285 to
		// 0.9375 and fit the Viewport camera to the corner objects.
		Assert.Equal(0.9375f, World.Find("Menu/missions/Scroll View/UIGrid/Item-2").transform.localScale.x);
		Assert.Equal(new Rect(0.25f, 0.25f, 0.5f, 0.5f), Get<Camera>("Viewport").rect);
		Assert.Equal(0.5f, Get<Camera>("Viewport").orthographicSize);
		Assert.Equal("popup_open", Get<Animation>("Ticket").playing);
		World.Run("key Escape");
		Assert.False(Get<TicketWidow>("Ticket").isWindowOpen);
		Assert.Equal("popup_close", Get<Animation>("Ticket").playing);

		// Starting Game again must list the first three cups as Cup15, Cup16 and Cup17, in child
		// order.
		World.Start("Game");
		World.Wait(0.1f);
		Assert.Equal("Cup15 Cup16 Cup17", string.Join(" ", Enumerable.Range(0, 3).Select(i => World.Find("Cups").transform.GetChild(i).name)));
	}
}
