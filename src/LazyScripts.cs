/*
 * Holds a coroutine helper that plays an animation clip by sampling it against real time, plus two
 * plain data classes. CupItem and GameInfo store their constructor values and expose them through
 * properties, some writable later. AnimPlay keeps one static playing flag shared by every running
 * Play coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public static class AnimPlay
{
	/// <summary>
	/// One flag for all callers: Stop ends every Play loop running at that moment, and each new
	/// Play sets the flag back to true.
	/// </summary>
	private static bool isPlaying=true;
	
	/// <summary>
	/// Advances by wall-clock time between frames instead of Time.deltaTime, so the clip keeps
	/// moving when the time scale is zero. Each frame sets normalizedTime to elapsed/length and
	/// samples the pose, e.g. 0.5 s into a 2 s clip samples at 0.25.
	/// </summary>
	public static IEnumerator Play(Animation animation, string clipName, WrapMode wrapMode)
	{
		AnimationState _currState;
		
		_currState = animation[clipName];
		isPlaying = true;
		
		float _progressTime = 0.0F;
		float _timeAtLastFrame = 0.0F;
		float _timeAtCurrentFrame = 0.0F;
		float deltaTime = 0.0F;
		animation.Play(clipName);
		_timeAtLastFrame = Time.realtimeSinceStartup;
		
        while (isPlaying)
        {
				_timeAtCurrentFrame = Time.realtimeSinceStartup ;
				deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
					
				_timeAtLastFrame = _timeAtCurrentFrame;
				_progressTime += deltaTime;
				_currState.normalizedTime = _progressTime / _currState.length;
				animation.Sample();
				
				// Once elapsed time reaches the clip length, Loop restarts from zero and any other
				// wrap mode ends the coroutine.
				if (_progressTime >= _currState.length)
				{
					if (wrapMode != WrapMode.Loop)
					{
						break;
					}
					else
					{
						_progressTime = 0.0f;
					}
				}
				yield return new WaitForEndOfFrame();
        }
        yield return null;
    }

	/// <summary>
	/// Each running Play loop sees this at its next frame check and exits without sampling further.
	/// </summary>
	public static void Stop()
	{
        isPlaying = false;
	}
}

/// <summary>
/// Name and the win and share coin amounts are fixed at construction; the cup, position, available
/// and shared values can be changed later.
/// </summary>
public class CupItem
{
	private string _name;
	private GameObject _cup;
	private Vector3 _pos;
	
	private int _win_coins;
	private int _share_coins;
	private int _available;
	private int _shared;
	
	public CupItem(string inName, GameObject inCup, Vector3 inPos, int inWinCoins, int inShareCoins, int inAvailable, int inShared)
	{
		_name = inName;
		_cup = inCup;
		_pos = inPos;
		
		_win_coins = inWinCoins;
		_share_coins = inShareCoins;
		_available = inAvailable;
		_shared = inShared;
	}
	
	public string name
	{
		get
		{
			return _name;
		}
	}
	
	public GameObject cup
	{
		get
		{
			return _cup;
		}
		set
		{
			_cup = value;
		}
	}
	
	public Vector3 pos
	{
		get
		{
			return _pos;
		}
		set
		{
			_pos = value;
		}
	}
	
	public int win_coins
	{
		get
		{
			return _win_coins;
		}
	}
	
	public int share_coins
	{
		get
		{
			return _share_coins;
		}
	}
	
	public int available
	{
		get
		{
			return _available;
		}
		set
		{
			_available = value;
		}
	}
	
	public int shared
	{
		get
		{
			return _shared;
		}
		set
		{
			_shared = value;
		}
	}
}

/// <summary>
/// Only players, room, opponentPlayer and name are writable after construction. opponentPlayer is
/// not a constructor argument and stays null until assigned.
/// </summary>
public class GameInfo
{	
	private string _id;
	
	private PlayerInfo[] _players;
	private PlayerInfo _opponentPlayer;

    private int _room;
	
	private string _mode;
	private int _time;
	
	private int _coins;
	
	private ArrayList _prize;
	private ArrayList _xp;
	
	private int _stadium;
	private int _goalkeeper;
	private int _opponent;
	
	private string _name;
	
	public GameInfo(string inId, PlayerInfo[] inPlayers, int inRoom, string inMode, int inTime, int inCoins, ArrayList inPrize, ArrayList inXp, int inStadium, int inGoalkeeper, int inOpponent, string inName)
	{
		_id = inId;
		
		_players = inPlayers;
		
		_room = inRoom;
		
		_mode = inMode;
		_time = inTime;
		
		_coins = inCoins;
		
		_prize = inPrize;
		_xp = inXp;
		
		_stadium = inStadium;
		_goalkeeper = inGoalkeeper;
		_opponent = inOpponent;
		
		_name = inName;
	}
	
	public string id
	{
		get
		{
			return _id;
		}
	}
	
	public PlayerInfo[] players
	{
		get
		{
			return _players;	
		}
		set
		{
			_players = value;	
		}
	}
    	
	public int room
	{
		get
		{
			return _room;	
		}
		set
		{
			_room = value;	
		}
	}
		
	public string mode
	{
		get
		{
			return _mode;
		}
	}
	
	public int time
	{
		get
		{
			return _time;
		}
	}
	
	public int coins
	{
		get
		{
			return _coins;
		}
	}
	
	public ArrayList prize
	{
		get
		{
			return _prize;
		}
	}
	
	public ArrayList xp
	{
		get
		{
			return _xp;
		}
	}
	
	public int stadium
	{
		get
		{
			return _stadium;
		}
	}
	
	public int goalkeeper
	{
		get
		{
			return _goalkeeper;
		}
	}
	
	public int opponent
	{
		get
		{
			return _opponent;
		}
	}
	
	public PlayerInfo opponentPlayer
	{
		get
        {
            return _opponentPlayer;
        }
		set
        {
            _opponentPlayer = value;
        }
	}
	
	public string name
	{
		get
		{
			return _name;
		}
		set
		{
			_name = value;
		}
	}
}
