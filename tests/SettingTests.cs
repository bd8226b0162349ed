/*
 * Tests the settings store and mission rotation: values round-trip through UserPrefs, a
 * PlayerPrefs key moves over on first read, and missions wrap past the list end.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SettingTests
{
	static readonly string data = Directory.CreateTempSubdirectory().FullName;

	public SettingTests()
	{
		// xUnit makes a new instance per test, so every test starts with saved data in the shared
		// temp folder and PlayerPrefs empty.
		Environment.SetEnvironmentVariable("GAME_DATA", data);
		PlayerPrefs.DeleteAll();
	}

	[Fact]
	public void UserPrefsRoundTripAndPlainKeyMove()
	{
		UserPrefs.SetInt("i", -5);
		UserPrefs.SetFloat("f", 0.1f);
		UserPrefs.SetString("s", "ağ \"x\"");
		Assert.Equal(-5, UserPrefs.GetInt("i"));
		Assert.Equal(0.1f, UserPrefs.GetFloat("f"));
		Assert.Equal("ağ \"x\"", UserPrefs.GetString("s"));

		PlayerPrefs.SetInt("Run", 7);
		// The key is only in PlayerPrefs: HasKey is false, the read returns 7 and removes it
		// there, and a second read still gives 7.
		Assert.False(UserPrefs.HasKey("Run"));
		Assert.Equal(7, UserPrefs.GetInt("Run", 0));
		Assert.False(PlayerPrefs.HasKey("Run"));
		Assert.Equal(7, UserPrefs.GetInt("Run", 0));
	}

	[Fact]
	public void MissionsStartOverPastTheEnd()
	{
		// Starting five before the end, the refill runs past the list, so the index wraps to 0 and
		// levelCycle goes 2 to 3.
		Setting.missionIndex = Mission.MissionList.Length - 5;
		Setting.levelCycle = 2;
		Setting.Init();
		Setting.CompleteMission(0);
		Setting.GetNewForCompleteds();
		Assert.Equal(0, Setting.missionIndex);
		Assert.Equal(3, Setting.levelCycle);
		for (int i = 0; i < 5; i++)
		{
			Assert.Equal(Mission.MissionList[i].number1, Setting.activeMissions[i].number1);
			Assert.Equal(Mission.MissionList[i].mode, Setting.activeMissions[i].mode);
			Assert.Equal(0, Setting.activeMissions[i].hasDone);
		}
	}

	[Fact]
	public void MissionTextFillsModeAndNumbers()
	{
		Setting.missionIndex = 10; // entry 14: [MODE] MODUNDA [GK]. KALECİYE [X] GOL AT, 2 and 1
		Setting.Init();
		Assert.Equal(Localization.Get("TimeAttack") + " MODUNDA 1. KALECİYE 2 GOL AT", Setting.GetMissionText(4));
		Setting.missionIndex = 85; // entry 85: TOP SURME MODUNDA [MT]  [X] GOL AT, 5 and 25
		Setting.Init();
		Assert.Equal("TOP SURME MODUNDA 25  5 GOL AT", Setting.GetMissionText(0));
	}
}
