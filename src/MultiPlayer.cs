/*
 * Keeps one session with the multiplayer server that outlives scene loads and serves both the menu
 * and the game scene. Outgoing requests are Packet objects turned into JSON and written through
 * SendData. Incoming text arrives through the Connector's static onMes event. It is cut into
 * newline-delimited messages and queued in lastMessage, and Update later drains that queue. Each
 * message is decoded and dispatched on its "t" field to room, friend, invitation, score and
 * game-flow handlers. Disconnects are likewise only flagged in lastEvent by the callbacks or a
 * missed ping, and acted on in Update. Whether menuScript or gameScript is set decides which scene
 * reacts.
 */
using UnityEngine;
using System;
using System.Collections;
using SharpConnect;
using OldPrime31;

public class MultiPlayer : MonoBehaviour
{
	/// <summary>
	/// Replaced on every Connect; SendData and Disconnect dereference it, so Connect must have run
	/// first.
	/// </summary>
	public Connector Connection = null;
    /// <summary>
    /// Built from "game_info" and "game_over" messages and set to null by EnterRoom; GameStart,
    /// Score, GameOver and the coin deduction at game start all read it.
    /// </summary>
    public GameInfo CurrentGame = null;
    /// <summary>
    /// Set by a "user_escaped" message and cleared at "game_start"; when true, GameOver awards the
    /// prize without reading the server's final scores.
    /// </summary>
    public bool escaped = false;

    public MenuScript menuScript;
    public GameScript gameScript;
    public MultiPlayerMenu multiMenu;

    /// <summary>
    /// Queue of complete lines, appended by OnMessage and consumed front-first by Update.
    /// </summary>
    public ArrayList lastMessage;
    /// <summary>
    /// Holds "Disconnected" after OnDisconnect or PingTimeout; Update reacts once and then empties
    /// it.
    /// </summary>
    public string lastEvent;

    [HideInInspector]
    public int playerId = 0;
    [HideInInspector]
    public int roomId;
    [HideInInspector]
    public string inviteTo = string.Empty;
    [HideInInspector]
    public string inviteFrom = string.Empty;

    [HideInInspector]
    public GameObject roomItem;
    [HideInInspector]
    public GameObject roomPanel;
    [HideInInspector]
    public GameObject friendItem;
    [HideInInspector]
    public GameObject friendPanel;
    [HideInInspector]
    public bool roomsListed;
    /// <summary>
    /// Once true, ListFriends keeps existing rows and updates them by name instead of clearing and
    /// recreating the list.
    /// </summary>
    [HideInInspector]
    public bool friendsListed;

    /// <summary>
    /// Entry fee per room index, filled by ListRooms and read before accepting an invitation.
    /// </summary>
    public int[] roomCosts;

    /// <summary>
    /// Carries the trailing partial line from one OnMessage call to the next.
    /// </summary>
    private string connectionBuffer = string.Empty;

    void Start()
    {
        // Keeps this component and its connection alive across loads of the menu and game scenes;
        // only Disconnect destroys it.
        DontDestroyOnLoad(gameObject);
        lastMessage = new ArrayList();
    }

    /// <summary>
    /// Subscribes the handlers, connects, and only on success sends a login packet with identity,
    /// hash, version and current equipment. Returns the connection result; the handlers stay
    /// subscribed even when connecting fails.
    /// </summary>
    public bool Connect()
    {
        Connection = new Connector();
        // The events are static, so subscription belongs to the Connector type rather than this
        // Connection instance; Disconnect removes both handlers.
        Connector.onMes += OnMessage;
		Connector.onDis += OnDisconnect;

        bool connected = Connection.Connect("fs2.multiplayer-server.example", 54321);
        if (connected)
		{
			Packet send = new Packet("login");
			send.Set("id", Setting.playerId);
			send.Set("device_id", Setting.deviceId);
			send.Set("hash", Security.Md5Sum(Setting.deviceId + "HASH_SALT_PLACEHOLDER"));
			send.Set("version", 11.ToString());
            send.Set("skin", Setting.currentSkin.ToString());
            send.Set("jersey", Setting.currentJersey.ToString());
            send.Set("crampon", Setting.currentCrampon.ToString());
            send.Set("ball", Setting.currentBall.ToString());
			this.SendData(send.ToJson());
		}

        // Drops any "Disconnected" left from an earlier session so Update does not react to it.
        lastEvent = string.Empty;

        return connected;
    }

    /// <summary>
    /// Closes the socket, unsubscribes, stops the menu's scheduled ReConnect and destroys this game
    /// object, which ends the persistent session.
    /// </summary>
    public void Disconnect()
    {
        Connection.Disconnect();
        Connector.onMes -= OnMessage;
		Connector.onDis -= OnDisconnect;
        if (menuScript != null)
        {
            menuScript.CancelInvoke("ReConnect");
        }

        if (this != null)
        {
            Destroy(this.gameObject);
        }
    }

    public void Escape()
    {
        // The game is marked ended locally before the server is told.
        Setting.gameEnded = true;
        Packet send = new Packet("escape");
        this.SendData(send.ToJson());
    }

    public void GetRoomList()
    {
		Packet send = new Packet("rooms");
		this.SendData(send.ToJson());
    }

    public void GetFriendList()
    {
        Packet send = new Packet("friends");
        this.SendData(send.ToJson());
        // The label reads as loading until ListFriends replaces it with nothing or the empty-list
        // text.
        menuScript.friendListLabel.text = Localization.Get("Loading");
    }

    /// <summary>
    /// The parameter shadows the roomId field, which is left unchanged here. CurrentGame is nulled
    /// so it stays empty until the server sends a new game_info.
    /// </summary>
    public void EnterRoom(int roomId)
    {
        Packet send = new Packet("enter_room");
        send.Set("room_id", roomId.ToString());
        send.Set("jersey", Setting.currentJersey.ToString());
        send.Set("ball", Setting.currentBall.ToString());
        send.Set("crampon", Setting.currentCrampon.ToString());
        send.Set("skin", Setting.currentSkin.ToString());
        CurrentGame = null;
        this.SendData(send.ToJson());
    }

    public void CreateInvitation(string deviceId)
    {
        Debug.Log("create invitation");
        Packet send = new Packet("create_invitation");
        send.Set("invite_id", deviceId);
        send.Set("room_id", roomId.ToString());
        this.SendData(send.ToJson());
    }

    public void CancelInvitation()
    {
        Debug.Log("cancel invitation");
        Packet send = new Packet("cancel_invitation");
        this.SendData(send.ToJson());
    }

    /// <summary>
    /// If the stored coins are below the fee of the current room, a purchase prompt is shown and
    /// nothing is sent to the server.
    /// </summary>
    public void AcceptInvitation(string deviceId)
    {
        Debug.Log("pre accept invitation");
        if (Setting.lastCoins < roomCosts[roomId])
        {
            MessageBox.Show(Localization.Get("GCConfirm"), MessageBoxType.YesNo, AlertType.Question);
            // The handler is attached after Show and runs when the player answers Yes, opening the
            // purchase dialog.
            MessageBox.messageOk += () => GameObject.Find("Purchase").GetComponent<PurchaseScript>().DialogOpen();
            return;
        }
        Debug.Log("accept invitation");
        Packet send = new Packet("accept_invitation");
        this.SendData(send.ToJson());
    }

    public void RejectInvitation(string deviceId)
    {
        Debug.Log("reject invitation");
        Packet send = new Packet("reject_invitation");
        send.Set("owner_id", deviceId);
        this.SendData(send.ToJson());
    }

    public void SetName(string name)
    {
        Packet send = new Packet("info_changed");
        this.SendData(send.ToJson());
    }

    public void Ready()
    {
        // Sends "ready" half a second later; Invoke finds the method by name, so renaming
        // InvokeReady breaks it.
        Invoke("InvokeReady", 0.5f);
    }

    private void InvokeReady()
    {
        Packet send = new Packet("ready");
        this.SendData(send.ToJson());
    }

    /// <summary>
    /// Reports a local goal; every value goes out as a string, and the server echoes it back to all
    /// players as "game_score".
    /// </summary>
    public void Goal(string bonus, int point, int score, int energy, float energyCounter)
    {
        Packet send = new Packet("score");
        send.Set("bonus", bonus.ToString());
        send.Set("point", point.ToString());
        send.Set("score", score.ToString());
        send.Set("energy", energy.ToString());
        send.Set("energy_counter", energyCounter.ToString());
        this.SendData(send.ToJson());
    }

    public void ExitGame()
    {
        Packet send = new Packet("exit");
        this.SendData(send.ToJson());
        Setting.gameEnded = true;
        // Returns to the menu scene if a game scene is active; otherwise CancelGame does nothing.
        CancelGame();
    }

    public void Pong()
    {
        Packet send = new Packet("pong");
        this.SendData(send.ToJson());
    }

    public void SendData(string newData)
    {
        Connection.SendData(newData);
    }

    /// <summary>
    /// Appends the chunk and moves every complete line into the queue. For example, an empty buffer
    /// plus "{a}\n{b" queues "{a}" and keeps "{b" until a later chunk brings "}\n".
    /// </summary>
    private void OnMessage(string data)
    {
        connectionBuffer += data;

        while (connectionBuffer.IndexOf("\n") > -1)
        {
            string pack = connectionBuffer.Substring(0, connectionBuffer.IndexOf("\n"));
            connectionBuffer = connectionBuffer.Substring(connectionBuffer.IndexOf("\n") + 1);

            lastMessage.Add(pack);
        }
    }

    private void OnDisconnect()
    {
        lastEvent = "Disconnected";
    }

    /// <summary>
    /// Handles a pending disconnect first, then decodes and dispatches every queued message in
    /// arrival order.
    /// </summary>
    void Update()
    {
        if (lastEvent == "Disconnected")
        {
            lastEvent = string.Empty;

            // The menu scene gets its connection-error handler. In the game scene a dialog is
            // shown, and pressing OK loads the menu, but only when a ButtonScript object exists.
            if (menuScript != null)
            {
                menuScript.ConError();
            }
            else if (gameScript != null)
            {
                GameObject gameButton = GameObject.Find("ButtonScript");
                if (gameButton != null)
                { 
                    MessageBox.DismissAll();
                    MessageBox.Show("MPConnClosed", MessageBoxType.OnlyOk, AlertType.Warning);
                    MessageBox.messageOk += () =>
                    {
                        gameButton.GetComponent<GameButton>().LoadLevel("Menu");
                    };
                }
            }
        }

        if (lastMessage.Count > 0)
        {
            while (lastMessage.Count > 0)
            {
                // Entries from OnMessage contain no newline, so this normally yields a single
                // element.
                string[] pack = lastMessage[0].ToString().Split('\n');
                lastMessage.RemoveAt(0);

                for (int i = 0; i < pack.Length; i++)
                {
                    // The "t" field selects the branch below; a type matching none of them is
                    // ignored.
                    Hashtable json = (Hashtable)Json.jsonDecode(pack[i]);
                    string type = Security.getString(json["t"]);

                    if (type == "server_closed")
                    {
                        MessageBox.DismissAll();
                        MessageBox.Show(Localization.Get("MPServerClosed"), MessageBoxType.OnlyOk, AlertType.Question);
                        // Disconnect destroys this object, ending the session after the player is
                        // told the server closed.
                        Disconnect();
                    }
                    else if (type == "logged")
                    {
                        if (menuScript != null)
                        {
                            // The login reply carries the room list, which is filled in before the
                            // menu switches to its logged-in state.
                            ListRooms((ArrayList)json["rooms"]);
                            menuScript.Login();
                        }
                    }
                    else if (type == "error")
                    {
                        string errorText = string.Empty;
                        // The translated text is shown when the lookup differs from the raw
                        // message; when they are equal, the server's text is used as is.
                        if (Localization.Get(Security.getString(json["message"])) == Security.getString(json["message"]))
                        {
                            errorText = Security.getString(json["message"]);
                        }
                        else
                        {
                            errorText = Localization.Get(Security.getString(json["message"]));
                        }
                        if (menuScript != null)
                        {
                            menuScript.MPError(errorText);
                        }
                    }
                    else if (type == "update")
                    {
                        if (menuScript != null)
                        {
                            menuScript.MPUpdate();
                        }
                    }
                    else if (type == "message")
                    {
                        string message = string.Empty;
                        if (Localization.Get(Security.getString(json["message"])) == Security.getString(json["message"]))
                        {
                            message = Security.getString(json["message"]);
                        }
                        else
                        {
                            message = Localization.Get(Security.getString(json["message"]));
                        }

                        // Both scenes receive the message when both references are set.
                        if (menuScript != null)
                        {
                            menuScript.ServerMessage(message);
                        }

                        if (gameScript != null)
                        {
                            gameScript.ServerMessage(message, true);
                        }
                    }
                    else if (type == "wait_game")
                    {
                        Lobby();
                    }
                    else if (type == "rooms")
                    {
                        if (menuScript != null)
                        {
                            ListRooms((ArrayList)json["list"]);
                        }
                    }
                    else if (type == "friends")
                    {
                        if (menuScript != null)
                        {
                            ListFriends((ArrayList)json["list"]);
                        }
                    }
                    else if (type == "user_escaped")
                    {
                        // Set in either scene so a later GameOver awards the win.
                        escaped = true;
                        if (menuScript != null)
                        {
                            MessageBox.Show(Localization.Get("MPEScapeUser"), MessageBoxType.OnlyOk, AlertType.Question);
                            multiMenu.EscapeUser();
                        }
                        else if (gameScript != null)
                        {
                            MessageBox.Show(Localization.Get("MPEScapeUser"), MessageBoxType.OnlyOk, AlertType.Question);
                            gameScript.multiMenu.EscapeUser();
                        }
                    }
                    else if (type == "invite_user")
                    {
                        InviteUser(Security.getString(json["user_id"]), Security.getString(json["name"]));
                    }
                    else if (type == "invite_wait")
                    {
                        InviteWait(Security.getString(json["name"]));
                    }
                    else if (type == "invite_timeout")
                    {
                        InviteTimeOut(Security.getString(json["name"]));
                    }
                    else if (type == "invite_rejected")
                    {
                        InviteRejected();
                    }
                    else if (type == "invite_failed")
                    {
                        InviteFailed();
                    }
                    else if (type == "invite_busy")
                    {
                        InviteBusy();
                    }
                    else if (type == "invite_offline")
                    {
                        InviteOffline();
                    }
                    else if (type == "less_coin")
                    {
                        // In the menu, Yes opens the coin purchase screen; in the game, only OK is
                        // offered.
                        if (menuScript != null)
                        {
                            MessageBox.Show(Localization.Get("MPLessCoin"), MessageBoxType.YesNo, AlertType.Warning);
                            MessageBox.messageOk += menuScript.BtnGetCoins;
                        }
                        else
                        {
                            MessageBox.Show(Localization.Get("MPLessCoin"), MessageBoxType.OnlyOk, AlertType.Warning);
                        }

                        // If an incoming invitation is pending, dismissing the dialog rejects it
                        // and clears it.
                        if (inviteFrom != string.Empty)
                        {
                            MessageBox.messageCancel += () =>
                            {
                                RejectInvitation(inviteFrom);
                                inviteFrom = string.Empty;
                            };
                        }
                    }
                    else if (type == "room_full")
                    {
                        MessageBox.Show(Localization.Get("MPRoomFull"), MessageBoxType.OnlyOk, AlertType.Warning);
                    }
                    else if (type == "game_info")
                    {
                        Hashtable gameData = (Hashtable)json["info"];
                        CurrentGame = new GameInfo(Security.getString(gameData["id"]), ListPlayers((ArrayList)gameData["players"]),
                                                   Security.getInt(gameData["room"]), Security.getString(gameData["mode"]), Security.getInt(gameData["time"]),
                                                   Security.getInt(gameData["coins"]), Security.getArray(gameData["prize"]), Security.getArray(gameData["xp"]),
                                                   Security.getInt(gameData["stadium"]), Security.getInt(gameData["goalkeeper"]), Security.getInt(gameData["opponent"]),
                                                   Security.getString(gameData["roomName"]));
                        // The loop below checks the first CurrentGame.opponent entries. The local
                        // player's index goes into playerId and the last other entry becomes
                        // opponentPlayer. For example, players [A, B] with opponent 2 and local id
                        // B gives playerId 1 and opponentPlayer A.
                        roomId = CurrentGame.room;
                        for (int k = 0; k < CurrentGame.opponent; k++)
                        {
                            if (CurrentGame.players[k].id == Setting.playerId)
                            {
                                playerId = k;
                            }
                            else
                            {
                                CurrentGame.opponentPlayer = CurrentGame.players[k];
                            }
                        }

                        if (menuScript != null)
                        {
                            multiMenu.MultiPlay();
                        }

                        if (gameScript != null)
                        {
                            gameScript.multiMenu.MultiPlay();
                        }
                    }
                    else if (type == "game_start")
                    {
                        if (gameScript != null)
                        {
                            // Only the game scene reacts. The entry fee is deducted locally,
                            // escaped is reset and the match starts half a second later through
                            // GameStart.
                            Setting.lastCoins -= CurrentGame.coins;
                            gameScript.googleAnalytics.LogScreen("Multiplayer Start Game " + CurrentGame.room);
                            escaped = false;
                            Invoke("GameStart", 0.5f);
                        }
                    }
                    else if (type == "game_score")
                    {
                        Score(json);
                    }
                    else if (type == "game_pause")
                    {
                        // A state of "true" pauses the game; any other value resumes it.
                        if (Security.getString(json["state"]) == "true")
                        {
                            gameScript.Pause(true);
                        }
                        else { gameScript.Pause(false); }
                    }
                    else if (type == "is_escape")
                    {
                        MessageBox.Show(Localization.Get("MPEscapeConfirm"), MessageBoxType.OkCancel, AlertType.Question);
                        // Confirming sends "escape" and leaves for the menu.
                        MessageBox.messageOk += () =>
                        {
                            Escape();
                            CancelGame();
                        };
                    }
                    else if (type == "game_end")
                    {
                        GameEnd();
                    }
                    else if (type == "game_over")
                    {
                        GameOver((Hashtable)json["info"]);
                    }
                    else if (type == "game_timeout")
                    {
                        // The text differs between the game and menu scenes. Both dialogs call
                        // CancelGame on OK, which only acts while a game scene is set.
                        if (gameScript != null)
                        {
                            MessageBox.Show(Localization.Get("MPTimeout"), MessageBoxType.OnlyOk, AlertType.Warning);
                            MessageBox.messageOk += CancelGame;
                        }
                        else
                        {
                            MessageBox.Show(Localization.Get("MPConnSlow"), MessageBoxType.OnlyOk, AlertType.Warning);
                            MessageBox.messageOk += CancelGame;
                        }
                    }
                    else if (type == "ping")
                    {
                        // Each ping restarts a 15-second timer and answers with pong. If no ping
                        // arrives within 15 seconds, PingTimeout flags a disconnect for the next
                        // Update.
                        if (IsInvoking("PingTimeout"))
                        {
                            CancelInvoke("PingTimeout");
                        }
                        Invoke("PingTimeout", 15.0f);
                        Pong();
                    }
                }
            }
        }
    }

    private void GameStart()
    {
        // Room index 4 unlocks achievement 4 before the match starts.
        if (CurrentGame.room == 4)
        {
            Setting.UnlockAchievement(4);
        }
        gameScript.StartMultiGame();
    }

    private void ConnSlow()
    {
        // Shows the slow-connection notice only while a game scene is set and the game has not
        // ended.
        if (!Setting.gameEnded && gameScript != null)
        {
            gameScript.ServerMessage(Localization.Get("MPConnSlow"), false);
        }
    }

    private void PingTimeout()
    {
        lastEvent = "Disconnected";
    }

    /// <summary>
    /// Builds one PlayerInfo per entry, in list order. Every entry must be a Hashtable because
    /// foreach casts each one.
    /// </summary>
    private PlayerInfo[] ListPlayers(ArrayList list)
    {
        PlayerInfo[] players = new PlayerInfo[list.Count];

        int counter = 0;
        foreach (Hashtable item in list)
        {
            players[counter] = new PlayerInfo(Security.getString(item["id"]),
                                              Security.getString(item["name"]),
                                              Security.getString(item["facebook_id"]),
                                              Security.getString(item["country"]),
                                              Security.getInt(item["version"]),
                                              Security.getInt(item["skin"]),
                                              Security.getInt(item["jersey"]),
                                              Security.getInt(item["crampon"]),
                                              Security.getInt(item["ball"]),
                                              Security.getFloat(item["level"]),
                                              Security.getFloat(item["energy"]),
                                              Security.getInt(item["score"]),
                                              Security.getInt(item["state"]),
                                              Security.getInt(item["position"]),
		                                      Security.getString(item["avatar_url"]));
            counter += 1;
        }
        return players;
    }

    /// <summary>
    /// Entry i fills the UI child "RoomScroll/Grid/i". roomCosts is reset to five entries on each
    /// call, so rooms 100, 500 and 1000 give [100, 500, 1000, 0, 0].
    /// </summary>
    public void ListRooms(ArrayList list)
    {
        roomCosts = new int[5];
        for (int i = 0; i < list.Count; i++)
        {
            Hashtable item = (Hashtable)list[i];
            Transform room = multiMenu.roomsMenu.transform.Find("RoomScroll/Grid/" + i);

            // entry fee
            room.Find("EntryFeeLabel/PriceLabel").GetComponent<UILabel>().text = item["coins"].ToString();

            // prize
            room.Find("PrizeText/PrizeLabel").GetComponent<UILabel>().text = Security.getArray(item["prize"])[0].ToString();

            // online players
            room.Find("OnlinePlayerLabel").GetComponent<UILabel>().text = item["games"].ToString();

            // time
            room.Find("GameTypeLabel/BallCountLabel").GetComponent<UILabel>().text = item["time"].ToString().ToUpper();
            roomCosts[i] = int.Parse(item["coins"].ToString());
        }
    }

    /// <summary>
    /// On the first listing the panel is cleared and a row is created per friend. Later calls reuse
    /// rows found by device id and create only the missing ones, with rows stacked 120 units apart
    /// from the top.
    /// </summary>
    public void ListFriends(ArrayList list)
    {
        if (!friendsListed)
        {
            ClearFriends();
        }

        if (friendPanel != null)
        {
            float currentTop = 0.0f;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    Hashtable item = (Hashtable)list[i];
                    // Entries without a device id are skipped and take no vertical slot.
                    if (Security.getString(item["device_id"]) != string.Empty)
                    {
                        GameObject newFriend = null;
                        if (!friendsListed)
                        {
                            newFriend = Instantiate(friendItem) as GameObject;
                            newFriend.SetActive(true);
                            newFriend.name = Security.getString(item["device_id"]);
                        }
                        else
                        {
                            for (int k = 0; k < friendPanel.transform.childCount; k++)
                            {
                                Transform listChild = friendPanel.transform.GetChild(k);
                                if (listChild.name == Security.getString(item["device_id"]))
                                {
                                    newFriend = listChild.gameObject;
                                    break;
                                }
                            }
                            if (newFriend == null)
                            {
                                newFriend = Instantiate(friendItem) as GameObject;
                                newFriend.SetActive(true);
                                newFriend.name = Security.getString(item["device_id"]);
                            }
                        }

                        if (newFriend != null)
                        {
                            UILabel nameLabel = newFriend.transform.Find("Name").GetComponent<UILabel>();
                            UISprite state = newFriend.transform.Find("Status").GetComponent<UISprite>();
                            UISprite rank = newFriend.transform.Find("Rank").GetComponent<UISprite>();
                            // State 2 shows in-game, 1 shows online and any other value shows
                            // offline.
                            if (Security.getInt(item["state"]) == 2)
                            {
                                state.spriteName = "ingame";
                            }
                            else if (Security.getInt(item["state"]) == 1)
                            {
                                state.spriteName = "online";
                            }
                            else
                            {
                                state.spriteName = "offline";
                            }

                            // The rank is floored, so 3.7 becomes sprite "rank_3".
                            rank.spriteName = "rank_" + Mathf.FloorToInt(Security.getFloat(item["rank"]));
                            nameLabel.text = Security.getString(item["name"]);
                            // Coins get group separators, so 12500 reads "12,500" in an English
                            // culture, followed by the localized word.
                            newFriend.transform.FindChild("Price").GetComponent<UILabel>().text = 
                                string.Format("{0:n0}", Security.getInt(item["coins"])) + " " + Localization.Get("Coins");

                            // After reparenting, local position and scale are set explicitly so
                            // the row lands at currentTop in the panel's space.
                            newFriend.transform.parent = friendPanel.transform;
                            newFriend.transform.localPosition = new Vector3(0, currentTop, 0);
                            newFriend.transform.localScale = new Vector3(1, 1, 1);

                            // The skin photo and profile picture are loaded only on the first
                            // listing; later updates keep the existing images.
                            if (!friendsListed)
                            {
                                GameObject photoBorderObj = newFriend.transform.Find("Photo").gameObject;
                                photoBorderObj.renderer.material.SetTexture("_MainTex", Resources.Load("Texture/skin_" + Security.getInt(item["skin"]) + "_photo") as Texture);

                                // An id of "0" means no linked profile; otherwise the picture is
                                // fetched in a coroutine.
                                if (Security.getString(item["facebook_id"]) != "0")
                                {
                                    WWW www = new WWW("http://graph.facebook.com/" + Security.getString(item["facebook_id"]) + "/picture?type=large");
                                    StartCoroutine(DownloadProfilePicture(www, photoBorderObj));
                                }

                            }
                            currentTop -= 120f;
                        }
                    }
                }

                // ClearFriends spares any child named FriendItem, so more than one child is taken
                // to mean friend rows exist.
                if (friendPanel.transform.childCount > 1)
                {
                    friendsListed = true;
                }
            }
            if (friendsListed)
            {
                menuScript.friendListLabel.text = string.Empty;
            }
            else
            {
                menuScript.friendListLabel.text = Localization.Get("MPFriendsEmpty");
            }
        }
    }

    /// <summary>
    /// Destroys every room child except one named RoomItem.
    /// </summary>
    private void ClearRooms()
    {
        if (roomPanel != null)
        {
            for (int i = 0; i < roomPanel.transform.childCount; i++)
            {
                if (roomPanel.transform.GetChild(i).gameObject.name != "RoomItem")
                {
                    Destroy(roomPanel.transform.GetChild(i).gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Destroys every friend row except the child named FriendItem.
    /// </summary>
    private void ClearFriends()
    {
        if (friendPanel != null)
        {
            for (int i = 0; i < friendPanel.transform.childCount; i++)
            {
                if (friendPanel.transform.GetChild(i).gameObject.name != "FriendItem")
                {
                    Destroy(friendPanel.transform.GetChild(i).gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Records the inviter and asks the player. If Yes is pressed with too few coins, the purchase
    /// prompt is offered and the invitation is rejected. Otherwise Yes accepts and shows a waiting
    /// box, while No rejects. Both paths then empty inviteFrom.
    /// </summary>
    private void InviteUser(string deviceId, string userName)
    {
        Debug.Log("invite user");
        MessageBox.DismissAll();
        inviteTo = string.Empty;
        inviteFrom = deviceId;

        MessageBox.Show(Localization.Get("MPInviteQuest").Replace("[X]", userName), MessageBoxType.YesNo, AlertType.Question);
        MessageBox.messageOk += () =>
        {
            // An empty inviteFrom means a timeout, a failure or the other button has already
            // handled this invitation.
            if (inviteFrom != string.Empty)
            {
                if (Setting.lastCoins < roomCosts[roomId])
                {
                    MessageBox.Show(Localization.Get("GCConfirm"), MessageBoxType.YesNo, AlertType.Question);
                    MessageBox.messageOk += () => GameObject.Find("Purchase").GetComponent<PurchaseScript>().DialogOpen();
                    RejectInvitation(inviteFrom);
                    inviteFrom = string.Empty;
                    return;
                }
                // AcceptInvitation repeats the coin check, which passes here.
                AcceptInvitation(inviteFrom);
                MessageBox.Show(Localization.Get("WaitForOtherPlayers"), MessageBoxType.Wait, AlertType.Question);
                inviteFrom = string.Empty;
            }
        };
        MessageBox.messageCancel += () =>
        {
            if (inviteFrom != string.Empty)
            {
                RejectInvitation(inviteFrom);
                inviteFrom = string.Empty;
            }
        };
    }

    /// <summary>
    /// Replaces open dialogs with a waiting box; cancelling it withdraws the outgoing invitation.
    /// </summary>
    private void InviteWait(string userName)
    {
        Debug.Log("invite wait");
        MessageBox.DismissAll();

        MessageBox.Show(Localization.Get("WaitForOtherPlayers"), MessageBoxType.Wait, AlertType.Warning);
        MessageBox.messageCancel += () =>
        {
            CancelInvitation();
        };
    }

    private void InviteOffline()
    {
        Debug.Log("invite offline");
        MessageBox.DismissAll();
        inviteTo = string.Empty;
        MessageBox.Show(Localization.Get("MPInviteOffline"), MessageBoxType.OnlyOk, AlertType.Warning);
    }

    private void InviteBusy()
    {
        MessageBox.DismissAll();
        inviteTo = string.Empty;
        MessageBox.Show(Localization.Get("MPInviteBusy"), MessageBoxType.OnlyOk, AlertType.Warning);
    }

    /// <summary>
    /// The outgoing and incoming cases are checked independently. Yes re-enters the current room,
    /// No goes back to the menu, and a missed incoming invitation only shows a notice.
    /// </summary>
    private void InviteTimeOut(string userName)
    {
        MessageBox.DismissAll();
        Debug.Log("invite timeout");
        if (inviteTo != string.Empty)
        {
            MessageBox.Show(Localization.Get("MPInviteUnreturned").Replace("[X]", userName), MessageBoxType.YesNo, AlertType.Warning);
            MessageBox.messageCancel += CancelGame;
            MessageBox.messageOk += () =>
            {
                EnterRoom(roomId);
            };
            inviteTo = string.Empty;
        }

        if (inviteFrom != string.Empty)
        {
            MessageBox.Show(Localization.Get("MPInviteMiss").Replace("[X]", userName), MessageBoxType.OnlyOk, AlertType.Warning);
            inviteFrom = string.Empty;
        }
    }

    private void InviteRejected()
    {
        Debug.Log("invite rejected");
        MessageBox.DismissAll();
        inviteTo = string.Empty;
        MessageBox.Show(Localization.Get("MPInviteReject"), MessageBoxType.OnlyOk, AlertType.Warning);
    }

    private void InviteFailed()
    {
        Debug.Log("invite failed");
        inviteFrom = string.Empty;
        MessageBox.DismissAll();
        MessageBox.Show(Localization.Get("MPInviteFailed"), MessageBoxType.OnlyOk, AlertType.Warning);
    }

    private void Lobby()
    {
    }

    /// <summary>
    /// Waits for the download and, on success, shows the middle of the picture on the photo
    /// material as a square. A 200 by 100 image gives 0.5, so scale becomes (0.5, 1) and offset
    /// (0.25, 0). A 100 by 200 image gets scale (1, 0.5) with no offset, and a square one keeps the
    /// default mapping.
    /// </summary>
    private IEnumerator DownloadProfilePicture(WWW www, GameObject photoObj)
    {
        yield return www;
        if (www.error == null)
        {
            Texture playerPhoto = www.texture;
            // The photo object may have been destroyed while downloading.
            if (photoObj != null)
            {
                photoObj.renderer.material.mainTexture = playerPhoto;
                if (playerPhoto.width > playerPhoto.height)
                {
                    float oran = (float)playerPhoto.height / playerPhoto.width;
                    photoObj.renderer.material.SetTextureScale("_MainTex", new Vector2(oran, 1));
                    photoObj.renderer.material.SetTextureOffset("_MainTex", new Vector2(oran * 0.5f, 0));
                }
                else if (playerPhoto.width < playerPhoto.height)
                {
                    float oran = (float)playerPhoto.width / playerPhoto.height;
                    photoObj.renderer.material.SetTextureScale("_MainTex", new Vector2(1, oran));
                    photoObj.renderer.material.SetTextureOffset("_MainTex", new Vector2(0, 0));
                }
            }
        }
    }

    /// <summary>
    /// Replaces the player list from the payload and takes the last non-local player as opponent.
    /// It updates the lead indicator and shows the opponent's score padded to six digits, so 4250
    /// reads "004250".
    /// </summary>
    private void Score(Hashtable data)
    {
        if (CurrentGame != null)
        {
            CurrentGame.players = ListPlayers((ArrayList)data["players"]);
            foreach (PlayerInfo item in CurrentGame.players)
            {
                if (item.id != Setting.playerId)
                {
                    CurrentGame.opponentPlayer = item;
                }
            }

            gameScript.ShowTheLead(Security.getScore() > CurrentGame.opponentPlayer.score);

            gameScript.multiBoard.transform.FindChild("score").GetComponent<UILabel>().text = string.Format("{0:000000}", CurrentGame.opponentPlayer.score);
            // The local player's own score event stops here; only other players' goals are
            // replayed through multiGoal.
            if (data["playerId"].ToString() == Setting.playerId)
            {
                return;
            }

            string bonus = data["bonus"].ToString();
            int point = Security.getInt(data["point"]);
            int energy = Security.getInt(data["energy"]);
            float energyCounter = Security.getFloat(data["energy_counter"]);
            gameScript.multiGoal(point, energy, energyCounter, bonus);
        }
    }

    private void GameEnd()
    {
        if (gameScript != null)
        {
            gameScript.GameOver();
        }
    }

    /// <summary>
    /// When the opponent escaped, the prize already stored in CurrentGame is credited. Otherwise
    /// CurrentGame is rebuilt from the final info and the player wins only with a strictly higher
    /// score than the opponent. A tie is not a win, while 5000 against 4000 with prize "300" adds
    /// 300 coins.
    /// </summary>
    private void GameOver(Hashtable gameInfo)
    {
        if (gameScript == null)
        {
            return;
        }

        if (escaped)
        {
            gameScript.multiMenu.isWinnerMe = true;
            Setting.lastCoins += int.Parse(CurrentGame.prize[0].ToString());
        }
        else
        {
            CurrentGame = new GameInfo(Security.getString(gameInfo["id"]), ListPlayers((ArrayList)gameInfo["players"]),
                                                   Security.getInt(gameInfo["room"]), Security.getString(gameInfo["mode"]), Security.getInt(gameInfo["time"]),
                                                   Security.getInt(gameInfo["coins"]), Security.getArray(gameInfo["prize"]), Security.getArray(gameInfo["xp"]),
                                                   Security.getInt(gameInfo["stadium"]), Security.getInt(gameInfo["goalkeeper"]), Security.getInt(gameInfo["opponent"]),
                                                   Security.getString(gameInfo["roomName"]));
            roomId = CurrentGame.room;
            for (int i = 0; i < CurrentGame.opponent; i++)
            {
                if (CurrentGame.players[i].id != Setting.playerId)
                {
                    CurrentGame.opponentPlayer = CurrentGame.players[i];
                }
            }

            gameScript.multiMenu.isWinnerMe = escaped || Security.getScore() > CurrentGame.opponentPlayer.score;
		    if (gameScript.multiMenu.isWinnerMe)
		    {
				Setting.lastCoins += int.Parse(CurrentGame.prize[0].ToString());
		    }
        }

        gameScript.CupControl();
    }

    /// <summary>
    /// Acts only while a game scene is set. gameScript is cleared before the menu loads, so later
    /// messages and repeated calls see no game scene.
    /// </summary>
    private void CancelGame()
    {
        if (gameScript != null)
        {
            Setting.gameEnded = true;
            gameScript.introMessage.SetActive(false);
            GameObject gameButton = GameObject.Find("ButtonScript");
            gameScript = null;
            if (gameButton != null)
            {
                gameButton.GetComponent<GameButton>().LoadLevel("Menu");
            }
        }
    }
}
