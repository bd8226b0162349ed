/*
 * Drives the multiplayer lobby: the room list, the opponent search with its animated map, and the
 * reveal of the opponent with a coin count before the game scene loads. EnterRoom checks the
 * player's coins against the room cost, tells MultiPlayer to join and opens the searching view,
 * whose map animation repeats until FoundOpponent cancels it. MultiPlay fills in the opponent's
 * profile and the game settings, then schedules FoundOpponent after 2 s and the scene load after 6
 * s; EscapeUser and HideAll cancel those pending calls. Update runs the coin count-up and
 * count-down each frame, driven by flags that CoinIncrease sets.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class MultiPlayerMenu : MonoBehaviour 
{
	public GameObject roomsMenu, 
	                  searchingMenu,
					  playerProfile, 
					  opponentProfile, 
					  searchAnimProfile, 
					  vsLabel, 
					  worldMap,
					  totalCoin, 
					  totalCoinIcon, 
					  totalCoinBGNormal, 
					  totalCoinBGYellow;
	public UISprite headerSprite;
	
	public UILabel
	headerLabel,
	totalCoinLabel, 
	playerRoomCostLabel, 
	opponentRoomCostLabel;
	
	public CurrentMenu currentMenu;
	
	/// <summary>
	/// Coin sprites flown from each profile to the pot. CoinAnimation destroys and removes one from
	/// each list per tick, so opponentCoinSprites needs at least as many entries as
	/// playerCoinSprites.
	/// </summary>
	public List<GameObject> playerCoinSprites = new List<GameObject>();
	public List<GameObject> opponentCoinSprites = new List<GameObject>();
	
	/// <summary>
	/// Local positions on the world map where the searching profile may appear, filled once in
	/// Awake.
	/// </summary>
	private List<Vector3> mapCoordinats = new List<Vector3>();
	/// <summary>
	/// Index of the last map position used, so SearchingAnimation never picks the same spot twice
	/// running; it starts at 0.
	/// </summary>
	private int previousCoordinat;
	/// <summary>
	/// CoinIncrease sets both flags together. IncreaseText and DecreaseText each clear their own
	/// flag once that count has finished, and Update animates while either is set.
	/// </summary>
	private bool coinAnimIncrease, coinAnimDecrease;
	private int fpc;
	/// <summary>
	/// Cost of the room entered, used for the coin labels and as the basis of the count animation.
	/// </summary>
	private int roomCost;
	
	public MenuScript menuScript;
	public MultiPlayer multiPlayer;
	
	public bool isWinnerMe = true;
	
	public enum CurrentMenu
	{
		room,
		search,
	}
	
	void Awake()
	{
		AddMapCoordinats();
	}
	
	void Update()
	{
		if(coinAnimIncrease || coinAnimDecrease)
		{
			IncreaseText(totalCoinLabel, roomCost * 2, "CaseAlphaReverse");
			DecreaseText(playerRoomCostLabel, roomCost, string.Empty);
			DecreaseText(opponentRoomCostLabel, roomCost, string.Empty);
		}
	}
	
	public void HideAll()
	{
		roomsMenu.SetActive(false);
		searchingMenu.SetActive(false);
		menuScript.header.SetActive(true);
		
		currentMenu = CurrentMenu.room;
		// CancelInvoke with no name cancels every pending Invoke and InvokeRepeating on this
		// component, including a scheduled FoundOpponent or LoadLevel.
		CancelInvoke();
	}
	
	public void OpenRooms()
	{
		menuScript.header.SetActive(true);
		roomsMenu.SetActive(true);
		searchingMenu.SetActive(false);
		menuScript.menuFooter.Show(MenuPages.MultiPlayer);
		currentMenu = CurrentMenu.room;
	}
	
	public void CloseRooms()
	{
		roomsMenu.SetActive(false);
	}
	
	public void EnterRoom(GameObject GO)
	{
		// The clicked object's parent must be named by the room index, such as "2"; a name that is
		// not an integer makes int.Parse throw. The same index reads roomCosts and picks the case
		// below.
		int roomId = int.Parse(GO.transform.parent.name);
		
		// With too few coins the player is asked whether to buy more, and the room is not entered.
		// The handler is added after Show because Show clears earlier ones; Yes opens the purchase
		// dialog.
		if(Setting.lastCoins < multiPlayer.roomCosts[roomId])
		{
			MessageBox.Show(Localization.Get("GCConfirm"), MessageBoxType.YesNo, AlertType.Question);
			MessageBox.messageOk += delegate()
			{
				GameObject.Find("Purchase").GetComponent<PurchaseScript>().DialogOpen();
			};
			return;
		}
		
		roomCost = multiPlayer.roomCosts[roomId];
		menuScript.multiPlayer.roomId = roomId;
		menuScript.multiPlayer.EnterRoom(menuScript.multiPlayer.roomId);
		opponentProfile.transform.Find("RoomCostLabel").GetComponent<UILabel>().text = multiPlayer.roomCosts[roomId].ToString();
		playerProfile.transform.Find("RoomCostLabel").GetComponent<UILabel>().text = multiPlayer.roomCosts[roomId].ToString();
		menuScript.header.SetActive(false);
		
		// Each room index maps to a header sprite name and a localization key; the cases cover
		// indices 0 to 4.
		switch(GO.transform.parent.name)
		{
			case "0":
			{
				OpenSearchingMenu("Amateur", "amateur");
				break;
			}
			case "1":
			{
				OpenSearchingMenu("SemiPro", "semipro");
				break;
			}
			case "2":
			{
				OpenSearchingMenu("Professional", "professional");
				break;
			}
			case "3":
			{
				OpenSearchingMenu("Champions", "champions");
				break;
			}
			case "4":
			{
				OpenSearchingMenu("SuperStars", "superstars");
				break;
			}
		}
	}
	
	public void OpenSearchingMenu(string spriteName, string header)
	{
		menuScript.menuFooter.Show(MenuPages.Searching);
		roomsMenu.SetActive(false);
		headerSprite.spriteName = spriteName;
		headerLabel.text = Localization.Get(header).ToUpper();
		currentMenu = CurrentMenu.search;
		roomsMenu.SetActive(false);
		searchingMenu.SetActive(true);
		
		// Cancelling first keeps a second entry into the searching view from running two repeating
		// animations at once.
		CancelInvoke("SearchingAnimation");
		InvokeRepeating("SearchingAnimation", 0.0f, 0.25f);
	}
	
	private void SearchingAnimation()
	{
		// On each tick, every 0.25 s, the profile is reset to scale 0.25 and tweened to 0.4 in 0.1
		// s. A random face from 1 to 20 is picked, since Random.Range excludes its integer upper
		// bound.
		searchAnimProfile.transform.localScale = new Vector3(0.25f, 0.25f, 1.0f);
		int index = UnityEngine.Random.Range(1, 21);
		searchAnimProfile.transform.Find("Texture").GetComponent<UITexture>().mainTexture = Resources.Load("Texture/siyah/" + index + "s") as Texture;
		
		int coordinat = UnityEngine.Random.Range(0, mapCoordinats.Count);
		
		// A repeat of the previous index moves one step on, or one step back at the last index.
		// With 22 positions, 5 after 5 becomes 6 and 21 after 21 becomes 20, so the profile always
		// moves.
		if(previousCoordinat == coordinat && coordinat < mapCoordinats.Count - 1)
		{
			coordinat++;
		}
		else if(previousCoordinat == coordinat && coordinat == mapCoordinats.Count - 1)
		{
			coordinat--;
		}
		
		previousCoordinat = coordinat;
		searchAnimProfile.transform.localPosition = mapCoordinats[coordinat];
		
		TweenScale.Begin(searchAnimProfile, 0.1f, new Vector3(0.4f, 0.4f, 1.0f));
	}
	
	private void FoundOpponent()
	{
		menuScript.menuFooter.Show(MenuPages.Loading);
		// The header shows the coins left after paying the room cost, while totalCoinLabel starts
		// at 0 for the count-up that Update runs.
		searchingMenu.transform.Find("Header/CoinLabel").GetComponent<UILabel>().text = (Setting.lastCoins - roomCost).ToString();
		totalCoinLabel.text = "0";
		totalCoin.SetActive(true);
		opponentProfile.SetActive(true);
		searchAnimProfile.SetActive(false);
		TweenPosition.Begin(playerProfile, 0.2f, playerProfile.transform.localPosition - new Vector3(200, 0, 0));
		TweenPosition.Begin(opponentProfile, 0.2f, opponentProfile.transform.localPosition + new Vector3(200, 0, 0));
		TweenPosition.Begin(worldMap, 0.5f, worldMap.transform.localPosition - new Vector3(0, 500, 0));
		TweenPosition.Begin(totalCoin, 0.5f, new Vector3(0, -435, 0));
		TweenPosition.Begin(vsLabel, 0.2f, new Vector3(0, 200, 0));
		// CaseAlpha at 0.7 s switches the pot to its yellow background, and IncreaseText calls
		// CaseAlphaReverse when the count reaches its target, switching it back.
		Invoke("CaseAlpha", 0.7f);
		
		// Frames in about 0.6 s at the current frame time, for example 0.6 / 0.016 gives 37, and
		// at least 1. IncreaseText and DecreaseText step by value / fpc each frame, and by at least
		// 1, so the count finishes in roughly that time.
		fpc = Mathf.Max(1, (int)(0.6f / Time.deltaTime));
		
		CancelInvoke("SearchingAnimation");
		// After 0.5 s the coin sprites start flying every 0.05 s, and the label counts start
		// together with the coin sound.
		InvokeRepeating("CoinAnimation", 0.5f, 0.05f);
		Invoke("CoinIncrease", 0.5f);
		Invoke("CoinSound", 0.5f);
	}
	
	private void CoinSound()
	{
		menuScript.soundManager.PlayCoinSound(1.0f);
	}
	
	private void CaseAlpha()
	{
		TweenAlpha.Begin(totalCoinBGNormal, 0.2f, 0);
		TweenAlpha.Begin(totalCoinBGYellow, 0.2f, 1);
	}
	
	private void CaseAlphaReverse()
	{
		TweenAlpha.Begin(totalCoinBGNormal, 0.2f, 1);
		TweenAlpha.Begin(totalCoinBGYellow, 0.2f, 0);
	}
	
	private void CoinAnimation()
	{
		// Each tick moves the front sprite of both lists to the pot, destroys it at 0.28 s, just
		// before its 0.3 s tween ends, and removes it from its list. Once the player list is empty
		// the repeat stops itself. The lists end empty, so the fly-in runs only once per loaded
		// scene.
		if(playerCoinSprites.Count > 0)
		{
			playerCoinSprites[0].SetActive(true);
			opponentCoinSprites[0].SetActive(true);
			
			TweenPosition.Begin(playerCoinSprites[0], 0.3f, new Vector3(250, -435, 0));
			TweenPosition.Begin(opponentCoinSprites[0], 0.3f, new Vector3(-150, -435, 0));
			
			Destroy(playerCoinSprites[0], 0.28f);
			Destroy(opponentCoinSprites[0], 0.28f);
			playerCoinSprites.Remove(playerCoinSprites[0]);
			opponentCoinSprites.Remove(opponentCoinSprites[0]);
		}
		else
		{
			CancelInvoke("CoinAnimation");
		}
	}
	
	private void CoinIncrease()
	{
		coinAnimIncrease = true;
		coinAnimDecrease = true;
	}
	
	/// <summary>
	/// Counts the label up toward maxValue by at least one per call, clamping at maxValue. The call
	/// after it reaches maxValue clears the flag and invokes functionName if one is given. The
	/// label must hold an integer. Example: roomCost 100 and fpc 37 give a step of 200 / 37 = 5, so
	/// the pot reaches 200 in 40 frames.
	/// </summary>
	private void IncreaseText(UILabel textLabel, int maxValue, string functionName)
	{
		if(coinAnimIncrease)
		{
			int current = int.Parse(textLabel.text);
			
			if(current < maxValue)
			{
				current += Mathf.Max(1, maxValue / fpc);
				
				if(current > maxValue)
				{
					current = maxValue;
				}
			}
			else
			{
				coinAnimIncrease = false;
				
				if(functionName != string.Empty)
				{
					Invoke(functionName, 0.0f);
				}
			}
			
			textLabel.text = current.ToString();
		}
	}
	
	/// <summary>
	/// Counterpart of IncreaseText, counting down toward 0. Both profile labels share
	/// coinAnimDecrease and start at the same cost, so they reach 0 together. With roomCost 100 and
	/// fpc 37 each falls by 2 per frame and empties in 50 frames.
	/// </summary>
	private void DecreaseText(UILabel textLabel, int currentValue, string functionName)
	{
		if(coinAnimDecrease)
		{
			int current = int.Parse(textLabel.text);
			
			if(current > 0)
			{
				current -= Mathf.Max(1, currentValue / fpc);
				
				if(current < 0)
				{
					current = 0;
				}
			}
			else
			{
				coinAnimDecrease = false;
				
				if(functionName != string.Empty)
				{
					Invoke(functionName, 0.0f);
				}
			}
			
			textLabel.text = current.ToString();
		}
	}
	
	private void AddMapCoordinats()
	{
		mapCoordinats.Add(new Vector3(53, 440, 0));
		mapCoordinats.Add(new Vector3(120, 440, 0));
		mapCoordinats.Add(new Vector3(250, 440, 0));
		mapCoordinats.Add(new Vector3(200, 400, 0));
		mapCoordinats.Add(new Vector3(145, 400, 0));
		mapCoordinats.Add(new Vector3(30, 400, 0));
		mapCoordinats.Add(new Vector3(120, 370, 0));
		mapCoordinats.Add(new Vector3(200, 370, 0));
		mapCoordinats.Add(new Vector3(-60, 370, 0));
		mapCoordinats.Add(new Vector3(-10, 345, 0));
		mapCoordinats.Add(new Vector3(20, 290, 0));
		mapCoordinats.Add(new Vector3(300, 245, 0));
		mapCoordinats.Add(new Vector3(-220, 245, 0));
		mapCoordinats.Add(new Vector3(-200, 280, 0));
		mapCoordinats.Add(new Vector3(-245, 280, 0));
		mapCoordinats.Add(new Vector3(-310, 335, 0));
		mapCoordinats.Add(new Vector3(-340, 380, 0));
		mapCoordinats.Add(new Vector3(-280, 380, 0));
		mapCoordinats.Add(new Vector3(-250, 400, 0));
		mapCoordinats.Add(new Vector3(-325, 400, 0));
		mapCoordinats.Add(new Vector3(-300, 440, 0));
		mapCoordinats.Add(new Vector3(-220, 440, 0));
	}
	
	/// <summary>
	/// Opponent data comes from multiPlayer.CurrentGame. Both invokes are timed from this call, so
	/// the opponent appears at 2 s and the game scene loads at 6 s unless EscapeUser cancels them.
	/// </summary>
	public void MultiPlay()
	{
		Invoke("FoundOpponent", 2.0f);
		
		menuScript.menuFooter.Show(MenuPages.Loading);
		
		opponentProfile.transform.Find("PlayerName").GetComponent<UILabel>().text = multiPlayer.CurrentGame.opponentPlayer.playerName;
		opponentProfile.transform.Find("LevelStar/LevelNo").GetComponent<UILabel>().text = multiPlayer.CurrentGame.opponentPlayer.rank.ToString();
		Texture flag = Resources.Load("flags/" + multiPlayer.CurrentGame.opponentPlayer.country) as Texture;
		opponentProfile.transform.Find("Flag").GetComponent<UITexture>().mainTexture = flag;
		Setting.opponentFlag = flag;
		
		// Without an avatar URL the photo is the local texture numbered skin + 1, so skin 0 loads
		// "Texture/siyah/1s".
		if(multiPlayer.CurrentGame.opponentPlayer.avatar_url == string.Empty)
		{
			Texture photo = Resources.Load("Texture/siyah/" + (multiPlayer.CurrentGame.opponentPlayer.skin + 1) + "s") as Texture;
			Setting.opponentPhoto = photo;
			opponentProfile.transform.Find("ProfilePhoto").GetComponent<UITexture>().mainTexture = photo;
		}
		else
		{
			WWW www = new WWW(multiPlayer.CurrentGame.opponentPlayer.avatar_url);
			StartCoroutine(DownloadProfilePicture(www));
		}
		
		// A mode string other than these three leaves Setting.multiGameMode at its previous value.
		if(multiPlayer.CurrentGame.mode == "Skill")
		{
			Setting.multiGameMode = MultiGameModes.Skill;
		}
		else if(multiPlayer.CurrentGame.mode == "Target")
		{
			Setting.multiGameMode = MultiGameModes.Target;
		}
		else if(multiPlayer.CurrentGame.mode == "Dribbling")
		{
			Setting.multiGameMode = MultiGameModes.Dribbling;
		}
		
		// These Setting values carry the match into the Game scene: multiplayer on, with no
		// single-player mode, replay or direct mission.
		Setting.currentStadium = multiPlayer.CurrentGame.stadium;
		Setting.currentMode = GameModes.None;
		Setting.replayMode = false;
		Setting.multiMode = true;
		Setting.directMission = false;
		Setting.directMissionID = -1;
		
		Invoke("LoadLevel", 6.0f);
	}
	
	/// <summary>
	/// Cancels the pending reveal and scene load and returns to the room list.
	/// </summary>
	public void EscapeUser()
	{
		CancelInvoke("LoadLevel");
		CancelInvoke("FoundOpponent");
		OpenRooms();
	}
	
	private IEnumerator DownloadProfilePicture(WWW www)
	{
		// Until the request finishes, the profile keeps its previous photo. On error it falls back
		// to the same local skin texture MultiPlay uses when there is no URL.
		yield return www;
		
		if(www.error == null)
		{
			opponentProfile.transform.Find("ProfilePhoto").GetComponent<UITexture>().mainTexture = www.texture;
			Setting.opponentPhoto = www.texture;
		}
		else
		{
			Texture photo = Resources.Load("Texture/siyah/" + (multiPlayer.CurrentGame.opponentPlayer.skin + 1) + "s") as Texture;
			Setting.opponentPhoto = photo;
			opponentProfile.transform.Find("ProfilePhoto").GetComponent<UITexture>().mainTexture = photo;
		}
	}
	
	private void LoadLevel()
	{
		menuScript.LoadLevel("Game");
	}
}
