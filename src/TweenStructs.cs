/*
 * Declares shared enums, two delegate types and plain mission structs. The enums name purchase
 * kinds, bonuses, ball effects, easing curves, alert and message box kinds, game and menu modes,
 * player states, store views and list scopes.
 */
using UnityEngine;
using AnimationOrTween;
using Prime31;

public enum PurchaseList
{
	FreeCoin = 0,
	BuyCoin = 1
};
public enum GameBonus
{
	None = 0,
	ExtraTime = 1,
	ExtraBall = 2,
	FactoryX2 = 3,
    FactoryX4 = 4,
    FactoryX6 = 5
};
public enum BallEffects
{
	None = 0,
	Trail0 = 1,
	Trail1 = 2,
	Trail2 = 3,
	Trail3 = 4,
	Trail4 = 5,
	Trail5 = 6,

	Fire = 7,
	Stars = 8,
	Electric = 9
};
public enum AEaseType
{
	Linear = 0,
	QuadIn = 1,
	QuadOut = 2,
	QuadInOut = 3,
	CubeIn = 4,
	CubeOut = 5,
	CubeInOut = 6,
	BackIn = 7,
	BackOut = 8,
	BackInOut = 9,
	ExpoIn = 10,
	ExpoOut = 11,
	ExpoInOut = 12,
	SineIn = 13,
	SineOut = 14,
	SineInOut = 15,
	ElasticIn = 16,
	ElasticOut = 17,
	ElasticInOut = 18
};
public enum AlertType
{
	None = 0,
	Info = 1,
	Question = 2,
	Warning = 3,
	Stars = 4,
	Coin = 5,
	Cristal = 6
};
public enum GameModes
{
	None = 0,
	Arcade = 1,
	TimeAttack = 2,
	NotMiss = 3,
	Dribbling = 4,
	Challange = 5,
	Practice = 6,
	MultiPlayer = 7,
	Bonus = 8
};
public enum MenuPages
{
	None = 0,
	Home = 1,
	GameModes = 2,
	MultiPlayer = 3,
	Searching = 4,
	Achievement = 5,
	Store = 6,
	TopList = 7,
	Setting = 8,
	Replays = 9,
	Loading = 10
};
public enum MessageBoxType
{
	None = 0,
	OkCancel = 1,
	YesNo = 2,
	OnlyOk = 3,
	Buy = 4,
	OnlyCancel = 5,
	Wait = 6
};
public enum MultiGameModes
{
	Skill = 0,
	Target = 1,
	Dribbling = 2
};
public enum PlayerState
{
	Waiting = 0,
	Ready = 1,
	Escaped = 2,
	Ended = 3
};
public enum StoreViews
{
	Default = 0,
	Store = 1,
	Stadium = 2,
	Ball = 3,
	Skin = 4,
	Jersey = 5,
	Crampon = 6,
	Achievement = 7
};
public enum ViewMode
{
	In = 0,
	Out = 1
};

/// <summary>
/// Easer takes a float and returns a float. Predicate takes no arguments and returns a bool.
/// </summary>
public delegate float Easer(float t);
public delegate bool Predicate();


/// <summary>
/// CoreMission pairs an ID and its text with two hasTemp ints.
/// </summary>
public struct CoreMission
{
    public int missionID;
    public string text; 
    public int hasTemp1;
    public int hasTemp2;
};
/// <summary>
/// ActiveMission holds an ID, a mode, two numbers, two temp values and their hasTemp markers. The
/// done and reward markers are kept as ints rather than bools.
/// </summary>
public struct ActiveMission
{
    public int missionID;
    public int number1;
    public int number2;
    public GameModes mode;
    public int temp1;
    public int temp2;
    public int hasTemp1;
    public int hasTemp2;
    public int hasDone;
    public int hasRewardGiven;
};
/// <summary>
/// MissionListItem wraps a CoreMission with a mode and two numbers.
/// </summary>
public struct MissionListItem
{
    public CoreMission mission;
    public GameModes mode;
    public int number1;
    public int number2;
};
public enum ListModes
{
	Friends = 0,
	Local = 1,
    Global = 2
}
