/*
 * Holds the game's global state as static members: scene and session flags kept only in memory,
 * profile counters backed by UserPrefs, the store catalogues, and the five missions shown at a
 * time. Init must run before any mission method, because it fills activeMissions from
 * Mission.MissionList starting at the stored missionIndex and restores each slot's progress; until
 * then the array holds nulls. Changed mission slots reach UserPrefs only through SaveData, which
 * CompleteMission and GetNewForCompleteds call after changing the slots.
 */
using UnityEngine;

/// <summary>
/// The player's profile, the session state shared by the scenes, the store catalogue and the five
/// active missions. Profile values are kept through UserPrefs on every set and read back on every
/// get, so writes that go straight to UserPrefs (StoreScript.StadiumGet) are seen too.
/// </summary>
public static class Setting
{
	/// <summary>
	/// Set at the start of Init and never cleared by this class.
	/// </summary>
	public static bool isInit;
	public static MenuPages currentPage = MenuPages.Home;
	public static bool menuFromMission;
	public static GameModes currentMode;
	public static bool replayMode;
	public static int replayNo;
	public static bool multiMode;
	public static MultiGameModes multiGameMode;
	public static bool directMission;
	public static int directMissionID = -1;
	public static bool IAPReady;
	public static bool shootEnded;
	public static bool gameEnded;
	public static bool updateMessageShown;
	public static string deviceId;
	public static string playerFB;
	public static string avatar_url = "";
	public static string country = "";
	public static Texture playerPhoto;
	public static Texture playerFlag;
	public static Texture opponentPhoto;
	public static Texture opponentFlag;
	public static int is_admob_enabled;
	public static int admob_show_frequency;
	public static int firstPushTime = 86400;
	public static int secondPushTime = 604800;
	public static int currentBall;
	public static int currentJersey;
	public static int currentCrampon;
	public static int currentSkin;
	public static int currentStadium;
	/// <summary>
	/// Five nulls until Init fills them; slot i is saved under the "Mission" + i + "_" keys, so the
	/// stored progress belongs to the slot, not to a particular mission.
	/// </summary>
	public static ActiveMission[] activeMissions = new ActiveMission[5];

	public static int lastCoins
	{
		// A profile with no stored key reads 10000 coins; every get goes back to UserPrefs, so
		// there is no cached balance to refresh.
		get { return UserPrefs.GetInt("PlayerCoins", 10000); }
		set { UserPrefs.SetInt("PlayerCoins", value); }
	}

	public static int playerTicket
	{
		get { return UserPrefs.GetInt("PlayerTicket", 0); }
		set { UserPrefs.SetInt("PlayerTicket", value); }
	}

	public static int playerXP
	{
		get { return UserPrefs.GetInt("PlayerXP", 0); }
		set { UserPrefs.SetInt("PlayerXP", value); }
	}

	// An int kept as the float "PlayerRank" that MenuScript also writes.
	public static int playerRank
	{
		// The cast truncates toward zero, so a stored 2.9 reads as rank 2; a missing key reads as
		// rank 1.
		get { return (int)UserPrefs.GetFloat("PlayerRank", 1f); }
		set { UserPrefs.SetFloat("PlayerRank", value); }
	}

	public static string playerName
	{
		get { return UserPrefs.GetString("PlayerName", "Player"); }
		set { UserPrefs.SetString("PlayerName", value); }
	}

	public static string playerId
	{
		get { return UserPrefs.GetString("PlayerId", string.Empty); }
		set { UserPrefs.SetString("PlayerId", value); }
	}

	public static int loginBonusFacebook
	{
		get { return UserPrefs.GetInt("LoginBonusFacebook", 0); }
		set { UserPrefs.SetInt("LoginBonusFacebook", value); }
	}

	public static int loginBonusGoogle
	{
		get { return UserPrefs.GetInt("LoginBonusGoogle", 0); }
		set { UserPrefs.SetInt("LoginBonusGoogle", value); }
	}

	public static int bonusPlayCount
	{
		get { return UserPrefs.GetInt("BonusPlayCount", 0); }
		set { UserPrefs.SetInt("BonusPlayCount", value); }
	}

	public static int firstPushId
	{
		get { return UserPrefs.GetInt("FirstPushId", 0); }
		set { UserPrefs.SetInt("FirstPushId", value); }
	}

	public static int secondPushId
	{
		get { return UserPrefs.GetInt("SecondPushId", 0); }
		set { UserPrefs.SetInt("SecondPushId", value); }
	}

	public static int missionIndex
	{
		get { return UserPrefs.GetInt("MissionIndex", 0); }
		set { UserPrefs.SetInt("MissionIndex", value); }
	}

	public static int levelCycle
	{
		// A missing key reads as cycle 1; GetNewForCompleteds adds one each time it wraps the
		// mission list back to index 0.
		get { return UserPrefs.GetInt("LevelCycle", 1); }
		set { UserPrefs.SetInt("LevelCycle", value); }
	}

	/// <summary>
	/// Each catalogue lists its items in id order, so an item's array index equals its first
	/// constructor argument, and Init uses that index in keys such as "Ball" + i + "_Open".
	/// </summary>
	public static StoreItem[] storeBall = new StoreItem[]{
		new StoreItem(0, "Texture/ball_0", 0, 0, 0f, 0, 0, 1, string.Empty, 20),
		new StoreItem(1, "Texture/ball_1", 1, 1000, 0f, 1, 0, 0, string.Empty, 23),
		new StoreItem(2, "Texture/ball_2", 1, 2000, 0f, 1, 0, 0, string.Empty, 26),
		new StoreItem(3, "Texture/ball_3", 1, 3000, 0f, 1, 0, 0, string.Empty, 29),
		new StoreItem(4, "Texture/ball_4", 1, 4000, 0f, 1, 0, 0, string.Empty, 32),
		new StoreItem(5, "Texture/ball_5", 1, 5000, 0f, 1, 0, 0, string.Empty, 35),
		new StoreItem(6, "Texture/ball_6", 1, 6000, 0f, 1, 0, 0, string.Empty, 38),
		new StoreItem(7, "Texture/ball_7", 7, 7000, 0.99f, 1, 0, 0, string.Empty, 41),
		new StoreItem(8, "Texture/ball_8", 8, 8000, 0.99f, 1, 0, 0, string.Empty, 44),
		new StoreItem(9, "Texture/ball_9", 9, 9000, 0.99f, 1, 0, 0, string.Empty, 47),
		new StoreItem(10, "Texture/ball_10", 10, 10000, 0.99f, 1, 0, 0, string.Empty, 50),
		new StoreItem(11, "Texture/ball_11", 11, 11000, 0.99f, 1, 0, 0, "ballCurve", 53),
		new StoreItem(12, "Texture/ball_12", 12, 12000, 0.99f, 1, 0, 0, "ballCurve", 56),
		new StoreItem(13, "Texture/ball_13", 13, 13000, 0.99f, 1, 0, 0, "ballCurve", 59),
		new StoreItem(14, "Texture/ball_14", 14, 14000, 0.99f, 1, 0, 0, "ballCurve", 62),
		new StoreItem(15, "Texture/ball_15", 15, 15000, 0.99f, 1, 0, 0, "ballCurve", 65),
		new StoreItem(16, "Texture/ball_16", 16, 16000, 0.99f, 1, 0, 0, "ballDoubleCoins", 68),
		new StoreItem(17, "Texture/ball_17", 17, 17000, 0.99f, 1, 0, 0, "ballDoubleCoins", 71),
		new StoreItem(18, "Texture/ball_18", 18, 18000, 0.99f, 1, 0, 0, "ballDoubleXP", 74),
		new StoreItem(19, "Texture/ball_19", 19, 19000, 0.99f, 1, 0, 0, "ballDoubleXP", 77),
		new StoreItem(20, "Texture/ball_20", 20, 20000, 0.99f, 1, 0, 0, "ballCurve", 80),
		new StoreItem(21, "Texture/ball_21", 21, 21000, 0.99f, 1, 0, 0, "ballCurve", 83),
		new StoreItem(22, "Texture/ball_22", 22, 22000, 0.99f, 1, 0, 0, "ballDoubleBonus", 86),
		new StoreItem(23, "Texture/ball_23", 23, 23000, 0.99f, 1, 0, 0, "ballDoubleBonus", 89),
		new StoreItem(24, "Texture/ball_24", 24, 24000, 0.99f, 1, 0, 0, "ballFire", 92),
		new StoreItem(25, "Texture/ball_25", 25, 25000, 0.99f, 1, 0, 0, "ballElectric", 95),
		new StoreItem(26, "Texture/ball_26", 26, 26000, 0.99f, 1, 0, 0, "ballAll", 98),
	};
	public static StoreItem[] storeJersey = new StoreItem[]{
		new StoreItem(0, "Texture/jersey_0", 0, 0, 0f, 0, 0, 1),
		new StoreItem(1, "Texture/jersey_1", 1, 1000, 0f, 1, 0, 0),
		new StoreItem(2, "Texture/jersey_2", 1, 2000, 0f, 1, 0, 0),
		new StoreItem(3, "Texture/jersey_3", 1, 3000, 0f, 1, 0, 0),
		new StoreItem(4, "Texture/jersey_4", 1, 4000, 0f, 1, 0, 0),
		new StoreItem(5, "Texture/jersey_5", 1, 5000, 0f, 1, 0, 0),
		new StoreItem(6, "Texture/jersey_6", 1, 6000, 0f, 1, 0, 0),
		new StoreItem(7, "Texture/jersey_7", 1, 7000, 0f, 1, 0, 0),
		new StoreItem(8, "Texture/jersey_8", 8, 8000, 0.99f, 1, 0, 0),
		new StoreItem(9, "Texture/jersey_9", 9, 9000, 0.99f, 1, 0, 0),
		new StoreItem(10, "Texture/jersey_10", 10, 10000, 0.99f, 1, 0, 0),
		new StoreItem(11, "Texture/jersey_11", 11, 11000, 0.99f, 1, 0, 0),
		new StoreItem(12, "Texture/jersey_12", 12, 12000, 0.99f, 1, 0, 0),
		new StoreItem(13, "Texture/jersey_13", 13, 13000, 0.99f, 1, 0, 0),
		new StoreItem(14, "Texture/jersey_14", 14, 14000, 0.99f, 1, 0, 0),
		new StoreItem(15, "Texture/jersey_15", 15, 15000, 0.99f, 1, 0, 0),
		new StoreItem(16, "Texture/jersey_16", 16, 16000, 0.99f, 1, 0, 0),
		new StoreItem(17, "Texture/jersey_17", 17, 17000, 0.99f, 1, 0, 0),
		new StoreItem(18, "Texture/jersey_18", 18, 18000, 0.99f, 1, 0, 0),
		new StoreItem(19, "Texture/jersey_19", 19, 19000, 0.99f, 1, 0, 0),
	};
	public static StoreItem[] storeCrampon = new StoreItem[]{
		new StoreItem(0, "Texture/crampon_0", 0, 0, 0f, 0, 0, 1, null, 10),
		new StoreItem(1, "Texture/crampon_1", 1, 1000, 0f, 1, 0, 0, null, 25),
		new StoreItem(2, "Texture/crampon_2", 2, 2000, 0.99f, 1, 0, 0, null, 40),
		new StoreItem(3, "Texture/crampon_3", 3, 3000, 0.99f, 1, 0, 0, null, 55),
		new StoreItem(4, "Texture/crampon_4", 4, 4000, 0.99f, 1, 0, 0, null, 70),
		new StoreItem(5, "Texture/crampon_5", 5, 5000, 0.99f, 1, 0, 0, null, 85),
		new StoreItem(6, "Texture/crampon_6", 6, 6000, 0.99f, 1, 0, 0, null, 100),
	};
	/// <summary>
	/// Init restores no per-item state for skins; only the equipped skin index is read.
	/// </summary>
	public static StoreItem[] storeSkin = new StoreItem[]{
		new StoreItem(0, "Texture/siyah/1s", 0, 0, 0, 1, 1),
		new StoreItem(1, "Texture/siyah/2s", 0, 0, 0, 1, 1),
		new StoreItem(2, "Texture/siyah/3s", 0, 0, 0, 1, 1),
		new StoreItem(3, "Texture/siyah/4s", 0, 0, 0, 1, 1),
		new StoreItem(4, "Texture/siyah/5s", 0, 0, 0, 1, 1),
		new StoreItem(5, "Texture/siyah/6s", 0, 0, 0, 1, 1),
		new StoreItem(6, "Texture/siyah/7s", 0, 0, 0, 1, 1),
		new StoreItem(7, "Texture/siyah/8s", 0, 0, 0, 1, 1),
		new StoreItem(8, "Texture/siyah/9s", 0, 0, 0, 1, 1),
		new StoreItem(9, "Texture/siyah/10s", 0, 0, 0, 1, 1),
		new StoreItem(10, "Texture/siyah/11s", 0, 0, 0, 1, 1),
		new StoreItem(11, "Texture/siyah/12s", 0, 0, 0, 1, 1),
		new StoreItem(12, "Texture/siyah/13s", 0, 0, 0, 1, 1),
		new StoreItem(13, "Texture/siyah/14s", 0, 0, 0, 1, 1),
		new StoreItem(14, "Texture/siyah/15s", 0, 0, 0, 1, 1),
		new StoreItem(15, "Texture/siyah/16s", 0, 0, 0, 1, 1),
		new StoreItem(16, "Texture/siyah/17s", 0, 0, 0, 1, 1),
		new StoreItem(17, "Texture/siyah/18s", 0, 0, 0, 1, 1),
		new StoreItem(18, "Texture/siyah/19s", 0, 0, 0, 1, 1),
		new StoreItem(19, "Texture/siyah/20s", 0, 0, 0, 1, 1),
	};
	/// <summary>
	/// For stadiums Init restores the available flag, not the opened flag used by the other
	/// catalogues.
	/// </summary>
	public static StoreItem[] storeStadium = new StoreItem[]{
		new StoreItem(0, "Texture/stadium_0", 0, 0, 0, 0, 1),
		new StoreItem(1, "Texture/stadium_1", 0, 5000, 1, 0, 0),
		new StoreItem(2, "Texture/stadium_2", 0, 10000, 1, 0, 0),
		new StoreItem(3, "Texture/stadium_3", 0, 15000, 1, 0, 0),
	};

	public static void Init()
	{
		isInit = true;
		deviceId = SystemInfo.deviceUniqueIdentifier;
		// Counts launches: each Init adds one to "Run", which starts from 0 when absent, so the
		// first Init stores 1.
		UserPrefs.SetInt("Run", UserPrefs.GetInt("Run", 0) + 1);

		// A missing key selects item 0 of each catalogue.
		currentBall = UserPrefs.GetInt("Ball", 0);
		currentJersey = UserPrefs.GetInt("Jersey", 0);
		currentCrampon = UserPrefs.GetInt("Crampon", 0);
		currentSkin = UserPrefs.GetInt("Skin", 0);
		currentStadium = UserPrefs.GetInt("Stadium", 0);

		// Each opened flag is overwritten from UserPrefs, defaulting to 0, whatever value the
		// catalogue entry held before.
		for (int i = 0; i < storeBall.Length; i++)
			storeBall[i].opened = UserPrefs.GetInt("Ball" + i + "_Open", 0);
		for (int i = 0; i < storeJersey.Length; i++)
			storeJersey[i].opened = UserPrefs.GetInt("Jersey" + i + "_Open", 0);
		for (int i = 0; i < storeCrampon.Length; i++)
			storeCrampon[i].opened = UserPrefs.GetInt("Crampon" + i + "_Open", 0);
		// Only stadium 0 defaults to available, so a fresh profile has the first stadium and none
		// of the others.
		for (int i = 0; i < storeStadium.Length; i++)
			storeStadium[i].available = UserPrefs.GetInt("Stadium" + i + "_Avl", i == 0 ? 1 : 0);

		// The five missions come from Mission.MissionList; only their progress is kept.
		for (int i = 0; i < 5; i++)
		{
			string key = "Mission" + i + "_";
			// Slot i takes list entry missionIndex + i, so missionIndex may be at most
			// MissionList.Length - 5, or NewMission reads past the end of the list;
			// GetNewForCompleteds keeps within that bound.
			activeMissions[i] = NewMission(missionIndex + i);
			// Progress is restored per slot; it matches these missions because GetNewForCompleteds
			// saves right after changing missionIndex.
			activeMissions[i].temp1 = UserPrefs.GetInt(key + "Temp1", 0);
			activeMissions[i].temp2 = UserPrefs.GetInt(key + "Temp2", 0);
			activeMissions[i].hasDone = UserPrefs.GetInt(key + "Done", 0);
			activeMissions[i].hasRewardGiven = UserPrefs.GetInt(key + "Reward", 0);
		}
	}

	/// <summary>
	/// Builds one slot for list entry index. The targets and mode come from the list item, while
	/// the mission id and whether temp1 and temp2 are tracked come from its core mission. The
	/// progress fields keep ActiveMission's defaults.
	/// </summary>
	static ActiveMission NewMission(int index)
	{
		MissionListItem item = Mission.MissionList[index];
		return new ActiveMission() { missionID = item.mission.missionID, number1 = item.number1, number2 = item.number2, mode = item.mode, hasTemp1 = item.mission.hasTemp1, hasTemp2 = item.mission.hasTemp2 };
	}

	public static void SaveData()
	{
		// Writes all five slots, so Init must have filled activeMissions; a null slot throws
		// NullReferenceException.
		for (int i = 0; i < 5; i++)
		{
			string key = "Mission" + i + "_";
			UserPrefs.SetInt(key + "Temp1", activeMissions[i].temp1);
			UserPrefs.SetInt(key + "Temp2", activeMissions[i].temp2);
			UserPrefs.SetInt(key + "Done", activeMissions[i].hasDone);
			UserPrefs.SetInt(key + "Reward", activeMissions[i].hasRewardGiven);
		}
	}

	/// <summary>
	/// i is a slot index from 0 to 4, not a mission id; all five slots are saved, not only slot i.
	/// </summary>
	public static void CompleteMission(int i)
	{
		activeMissions[i].hasDone = 1;
		SaveData();
	}

	/// <summary>
	/// Moves on to the next five entries of Mission.MissionList; past the end the list starts again
	/// one level cycle higher.
	/// </summary>
	public static void GetNewForCompleteds()
	{
		// Example with 30 list entries: from missionIndex 20, index becomes 25, and 25 + 5 = 30 is
		// not over 30, so entries 25 to 29 are used. The next call gives 30, and 30 + 5 > 30, so
		// it wraps to 0 and levelCycle goes up by one.
		int index = missionIndex + 5;
		if (index + 5 > Mission.MissionList.Length)
		{
			index = 0;
			levelCycle += 1;
		}
		missionIndex = index;

		// All five slots are replaced with fresh missions whatever their state, and SaveData then
		// writes their progress over the stored keys, so the old slots' done and reward flags are
		// gone after this call.
		for (int i = 0; i < 5; i++)
			activeMissions[i] = NewMission(index + i);
		SaveData();
	}

	public static string GetMissionText(int i)
	{
		ActiveMission m = activeMissions[i];
		// number2 fills all three of [GK], [MT] and [R], number1 fills [X], and the localized name
		// of the mode enum fills [MODE]. For example, a core text "Score [X] goals" with number1 3
		// gives "Score 3 goals". Placeholders that are absent from the text leave it unchanged.
		string n2 = m.number2.ToString();
		return Mission.CoreList[m.missionID].text.Replace("[MODE]", Localization.Get(m.mode.ToString())).Replace("[X]", m.number1.ToString())
			.Replace("[GK]", n2).Replace("[MT]", n2).Replace("[R]", n2);
	}

	// Each achievement is reported once.
	public static void UnlockAchievement(int i)
	{
		// The flag is written before the report is sent, so each index reaches PlayGameServices at
		// most once for as long as UserPrefs keeps the key.
		if (UserPrefs.GetInt("Achievement" + i, 0) == 1)
			return;
		UserPrefs.SetInt("Achievement" + i, 1);
		PlayGameServices.unlockAchievement("achievement_" + i);
	}
}
