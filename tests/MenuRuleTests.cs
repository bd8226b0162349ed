// Rules the menu jobs rest on: the store's order of checks, mission rewards and skips, free-coin timing, unpaid purchases.
using UnityEngine;
using Xunit;

public class MenuRuleTests
{
	const string Item1 = "\"Menu/missions/Scroll View/UIGrid/Item-1\"";

	static void Away(float seconds) { World.Run("pause"); World.Wait(seconds); World.Run("resume"); }

	// Crampons: owned goes before the level, the level before the coins, and the coins may be spent to the last one.
	[Fact]
	public void StoreChecksOwnedThenLevelThenCoins()
	{
		World.Start();
		Assert.True(World.Until(() => Setting.IAPReady && Setting.lastCoins == 20000));
		World.Run("send Menu BtnStore");
		UserPrefs.SetInt("Crampon3_Open", 1);
		Setting.storeCrampon[3].opened = 1;
		Setting.currentCrampon = 3; // level 3, owned
		World.Run("send Camera CramponGet");
		Assert.Equal(3, UserPrefs.GetInt("Crampon"));
		Assert.False(World.Logged("billing: buy crampon3"));
		Assert.Equal(20000, Setting.lastCoins);

		Setting.currentCrampon = 4; // level 4, 4000 coins: coins enough, but the level comes first
		World.Run("send Camera CramponGet");
		Assert.True(World.Logged("billing: buy crampon4"));
		Assert.Equal(20000, Setting.lastCoins);
		Assert.Equal(0, UserPrefs.GetInt("Crampon4_Open"));

		Setting.lastCoins = 1000;
		Setting.currentCrampon = 1; // level 1, 1000 coins
		World.Run("send Camera CramponGet");
		Assert.Equal(0, Setting.lastCoins);
		Assert.Equal(1, UserPrefs.GetInt("Crampon1_Open"));

		Setting.playerRank = 5;
		Setting.lastCoins = 4999;
		Setting.currentCrampon = 5; // level 5, 5000 coins
		World.Run("send Camera CramponGet");
		Assert.Equal(Localization.Get("GCConfirm"), World.Popup());
		Assert.Equal(4999, Setting.lastCoins);
		Assert.Equal(0, UserPrefs.GetInt("Crampon5_Open"));
		Assert.False(World.Logged("billing: buy crampon5"));
	}

	// The same first mission rewarded again with each ball: coins and XP double with their balls; rank * 1000 XP ranks up.
	[Fact]
	public void MissionRewardsByBallAndRankUp()
	{
		World.Start();
		int[] balls = { 0, 16, 17, 18, 19, 24, 26 };
		int[] coins = { 1000, 2000, 2000, 1000, 1000, 2000, 2000 };
		int[] xp = { 200, 400, 600, 1000, 1400, 1800, 2200 };
		int[] rank = { 1, 1, 1, 2, 2, 2, 3 };
		for (int i = 0; i < balls.Length; i++)
		{
			Setting.currentBall = balls[i];
			Setting.CompleteMission(0);
			Setting.activeMissions[0].hasRewardGiven = 0;
			int before = Setting.lastCoins;
			World.Run("send Menu SkipOrReward " + Item1);
			Assert.Equal(before + coins[i], Setting.lastCoins);
			Assert.Equal(xp[i], Setting.playerXP);
			Assert.Equal(rank[i], Setting.playerRank);
		}
		Assert.Equal("3", World.Text("Menu/playerRankNo"));

		Setting.levelCycle = 2; // the cost grows with the missions done: (100 / 5 + 1) * 1000
		Setting.currentBall = 0;
		Setting.CompleteMission(0);
		Setting.activeMissions[0].hasRewardGiven = 0;
		int last = Setting.lastCoins;
		World.Run("send Menu SkipOrReward " + Item1);
		Assert.Equal(last + 21000, Setting.lastCoins);
	}

	[Fact]
	public void SkipWithoutEnoughCoins()
	{
		World.Start();
		Setting.lastCoins = 999;
		World.Run("send Menu SkipOrReward " + Item1);
		Assert.Equal(Localization.Get("skipNotEnough").Replace("[X]", "[00FF00]1000[-]"), World.Popup());
		World.Run("send MessageBox BtnOk");
		Assert.Equal(999, Setting.lastCoins);
		Assert.Equal(0, Setting.playerXP);
		Assert.Equal(0, UserPrefs.GetInt("Mission0_Done"));
		Assert.True(World.Shown("Menu/missions/Scroll View/UIGrid/Item-1/button-skip"));

		Setting.lastCoins = 1000; // just enough: asked, and a No spends nothing
		World.Run("send Menu SkipOrReward " + Item1);
		Assert.Equal(Localization.Get("skipMission").Replace("[X]", "[00FF00]1000[-]"), World.Popup());
		World.Run("send MessageBox BtnCancel");
		Assert.Equal(1000, Setting.lastCoins);
		Assert.Equal(0, UserPrefs.GetInt("Mission0_Done"));
	}

	// Timed from the tap: back under 10 s pays nothing and drops the try; over 10 s pays once, a later return not again.
	[Fact]
	public void FreeCoinTiming()
	{
		World.Start();
		Assert.True(World.Until(() => Setting.lastCoins == 20000));
		World.Run("send Purchase DownloadGame");
		Away(9f);
		Assert.Equal(20000, Setting.lastCoins);
		Away(1f);
		Assert.Equal(20000, Setting.lastCoins);
		World.Run("send Purchase DownloadGame");
		Away(10.5f);
		Assert.Equal(25000, Setting.lastCoins);
		Away(1f);
		Assert.Equal(25000, Setting.lastCoins);
		Assert.Equal(1, UserPrefs.GetInt("game_download"));
	}

	// Billing not ready: a buy does nothing (no wait popup left open). Unpaid: the wait popup closes and the mode stays locked.
	[Fact]
	public void UnpaidPurchase()
	{
		World.Start();
		UserPrefs.SetInt("practice_mode", 0);
		Assert.False(Setting.IAPReady);
		World.Run("send Purchase BuyPracticeMode");
		Assert.Equal(MessageBoxType.None, MessageBox.messageType);
		Assert.False(World.Logged("billing: buy"));

		Assert.True(World.Until(() => Setting.IAPReady));
		World.Run("send Purchase BuyPracticeMode");
		Assert.True(World.Logged("billing: buy practice_subscription"));
		Assert.Equal(Localization.Get("pleasewait"), World.Text("MessageBox/Popup/Text")); // shown, then closed by the answer
		Assert.Equal(MessageBoxType.None, MessageBox.messageType);
		Assert.Equal(0, UserPrefs.GetInt("practice_mode"));
		Assert.Equal(0, UserPrefs.GetInt("no_ads"));
		Assert.True(World.Shown("Menu/homePage"));
	}
}
