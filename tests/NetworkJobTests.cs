// Jobs 1, 11, 12 and 15 with the stand-in server, and the match connection's rules (split reads, server errors).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using StandInServer;
using UnityEngine;
using Xunit;

public partial class JobTests
{
	[Fact]
	public void Start()
	{
		World.Start("Menu", new GameServer());
		// The backend's answer: a player id kept, then the day's gift and the first start's gift, one popup after the other.
		Assert.True(World.Until(() => World.Popup() == "Daily gift: 1 ticket(s)!"));
		Assert.Matches("^[0-9]+$", Setting.playerId);
		World.Run("send MessageBox BtnOk");
		Assert.True(World.Until(() => World.Popup() == "Free gift: 1 ticket(s)!"));
		World.Run("send MessageBox BtnOk");
		Assert.True(World.Until(() => World.Popup() == null));
		Assert.Equal(2, Setting.playerTicket);
		Assert.True(World.Until(() => World.Logged("{\"result\":\"ok\"}"))); // push.php kept the token
		Assert.True(World.Logged("notification " + Setting.firstPushId + " in 86400 s"));
		Assert.True(World.Logged("notification " + Setting.secondPushId + " in 604800 s"));
		World.Run("notification " + Setting.firstPushId);
		Assert.True(World.Logged("analytics event: Push/Open/daily"));

		// As at the next start of the app (Setting.isInit cleared): the saved profile comes up, the last notifications are cancelled, no gift twice a day.
		int firstPush = Setting.firstPushId;
		Setting.playerRank = 3;
		Setting.isInit = false;
		Engine.LoadScene("Menu");
		World.Wait(1);
		Assert.Null(World.Popup());
		Assert.True(World.Logged("notification " + firstPush + " cancelled"));
		Assert.Equal("20,000", World.Text("Menu/coinsLabel"));
		Assert.Equal("2", World.Text("Menu/ticketsLabel"));
		Assert.Equal(Environment.UserName, World.Text("Menu/playerName"));
		Assert.Equal("3", World.Text("Menu/playerRankNo"));
		for (int i = 0; i < 5; i++)
		{
			string mission = "Menu/missions/Scroll View/UIGrid/Item-" + (i + 1) + "/";
			Assert.Equal("Mission " + (i + 1), World.Text(mission + "title"));
			Assert.Equal(Setting.GetMissionText(i), World.Text(mission + "text"));
			Assert.True(World.Shown(mission + "button-play"));
		}
		World.StopServer();
	}

	[Fact]
	public void MultiplayerLobby()
	{
		GameServer server = new GameServer { PairDelay = 0.2 };
		server.Rooms[4].Coins = 50000;
		Online.ToRooms(server);
		Assert.Equal("100", World.Text(Online.Rooms + "0/EntryFeeLabel/PriceLabel"));
		Assert.Equal("200", World.Text(Online.Rooms + "0/PrizeText/PrizeLabel"));
		Assert.Equal("60", World.Text(Online.Rooms + "0/GameTypeLabel/BallCountLabel"));
		Assert.Equal("50000", World.Text(Online.Rooms + "4/EntryFeeLabel/PriceLabel"));

		World.Run("send MultiPlayerMenu EnterRoom " + Online.Rooms + "4/Button"); // 50,000 to enter, 20,000 coins
		Assert.Equal("You don't have enough coins. Get more coins?", World.Popup());
		Assert.False(World.Shown("MultiPlayerMenu/searchingMenu"));
		World.Run("send MessageBox BtnCancel", "send MultiPlayerMenu EnterRoom " + Online.Rooms + "0/Button");
		Assert.True(World.Shown("MultiPlayerMenu/searchingMenu"));
		Assert.Equal("AMATEUR", World.Text("MultiPlayerMenu/searchingMenu/Header/headerLabel"));

		Assert.True(World.Until(() => World.Shown("MultiPlayerMenu/opponentProfile"), 5));
		string opponent = World.Text("MultiPlayerMenu/opponentProfile/PlayerName");
		Assert.NotEqual("", opponent);
		Assert.NotEqual(Setting.playerName, opponent);
		Assert.True(World.Until(() => World.Text("MultiPlayerMenu/totalCoin/totalCoinLabel") == "200", 2)); // both fees
		Assert.Equal("19900", World.Text("MultiPlayerMenu/searchingMenu/Header/CoinLabel"));
		Assert.True(World.Until(() => World.Find("GameScript") != null, 5));
		Online.End();
	}

	[Fact]
	public void MultiplayerMatch()
	{
		GameServer server = new GameServer { PairDelay = 0.2, BotScoreInterval = 100 }; // an opponent too slow to score
		server.Rooms[0].Time = 3;
		Online.ToRooms(server);
		World.Run("send MultiPlayerMenu EnterRoom " + Online.Rooms + "0/Button");
		Assert.True(World.Until(() => World.Find("GameScript") != null, 10));
		Assert.True(World.Until(() => Setting.lastCoins == 19900, 3)); // ready sent, game_start: the fee is paid

		World.Run("send GameScript ShootEnd 1 false false");
		Assert.True(World.Until(() => World.Text("GameScript/multiBoard/score") == "000000", 2)); // the opponent's score
		Assert.True(World.Shown("GameScript/multiBoard/lead"));
		Assert.Equal("", World.Text("GameScript/multiBoard/point")); // the player's own goal is not the opponent's

		Assert.True(World.Until(() => World.Shown("GameScript/multiBoard/win"), 5));
		Assert.False(World.Shown("GameScript/multiBoard/lost"));
		Assert.False(World.Shown("GameScript/pauseBtn"));
		Assert.Equal(20100, Setting.lastCoins); // the prize
		Online.End();
	}

	[Fact]
	public void WebSettings()
	{
		// As at a first start: an earlier test may have left the fetched values behind.
		global::WebSettings.admobPubId = "YOUR_ADMOB_PUBLISHER_ID";
		global::WebSettings.interstitialDailyLimit = 10;
		World.Start("Menu", new GameServer());
		Assert.True(World.Until(() => PlayerPrefs.HasKey("lastSettingsUpdate"), 5));
		Assert.Equal("stand-in-admob-publisher", global::WebSettings.admobPubId);
		Assert.Equal("stand-in-chartboost-app", global::WebSettings.chartboostAppid);
		Assert.Equal(5, global::WebSettings.interstitialDailyLimit);
		Assert.Equal("stand-in-admob-publisher", PlayerPrefs.GetString("admobPubId"));
		Assert.Equal("stand-in-chartboost-app", PlayerPrefs.GetString("chartboostAppid"));
		Assert.Equal(5, PlayerPrefs.GetInt("interstitialDailyLimit"));
		World.StopServer();
	}
}

static class Online
{
	public const string Rooms = "MultiPlayerMenu/roomsMenu/RoomScroll/Grid/";

	// A first start with the server, its popups closed, logged in to the match server (the store step), then the rooms.
	public static void ToRooms(GameServer server)
	{
		World.Start("Menu", server);
		while (World.Until(() => World.Popup() != null, 1)) World.Run("send MessageBox BtnOk");
		World.Run("send Menu BtnMulti");
		Assert.True(World.Until(() => World.Shown("Menu/storePage")));
		World.Run("send Menu BtnPlay");
		Assert.True(World.Shown("MultiPlayerMenu/roomsMenu"));
	}

	// The server closes now, so that no late message of this test's connection reaches the next test.
	public static void End()
	{
		World.StopServer();
		World.Until(() => World.Find("MultiPlayer") == null, 2);
	}
}

// A match server of the test's own on the game's port: it takes the game's connections and writes what the test says.
sealed class FakeMatchServer : IDisposable
{
	public const string Logged = "{\"t\":\"logged\",\"rooms\":[{\"coins\":\"100\",\"prize\":[\"200\",\"0\"],\"games\":\"3\",\"time\":\"60\"}]}\n";
	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 54321);
	TcpClient client;

	public FakeMatchServer()
	{
		listener.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1");
	}

	// BtnMulti: the game connects and logs in; the answer goes back.
	public string Connect(string answer)
	{
		if (client != null) client.Close();
		World.Run("send Menu BtnMulti");
		Task<TcpClient> accepted = listener.AcceptTcpClientAsync();
		Assert.True(accepted.Wait(2000), "the game did not connect");
		client = accepted.Result;
		client.ReceiveTimeout = 2000;
		string login = new StreamReader(client.GetStream()).ReadLine();
		Write(Encoding.UTF8.GetBytes(answer));
		return login;
	}

	public void Write(byte[] bytes, int from = 0, int count = -1) { client.GetStream().Write(bytes, from, count < 0 ? bytes.Length - from : count); }
	public void Drop() { client.Close(); }

	public void Dispose()
	{
		if (client != null) client.Close();
		listener.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
	}
}

public class MatchConnectionTests
{
	[Fact]
	public void LineSplitAcrossReadsIsActedOnOnceWhole()
	{
		World.Start();
		using (FakeMatchServer server = new FakeMatchServer())
		{
			// One read: a whole line and half the next, cut inside a two-byte letter; the rest comes in a later read.
			byte[] text = Encoding.UTF8.GetBytes(FakeMatchServer.Logged + "{\"t\":\"message\",\"message\":\"Maç başlıyor\"}\n");
			int cut = Array.IndexOf(text, (byte)0xC3) + 1;
			Assert.Contains("\"t\":\"login\"", server.Connect(""));
			server.Write(text, 0, cut);
			Assert.True(World.Until(() => World.Shown("Menu/storePage"), 2));
			Assert.Equal("100", World.Text(Online.Rooms + "0/EntryFeeLabel/PriceLabel"));
			World.Wait(0.2f);
			Assert.Null(World.Popup());
			server.Write(text, cut);
			Assert.True(World.Until(() => World.Popup() == "Maç başlıyor", 2));
			World.Run("send MessageBox BtnOk");
			World.Wait(0.5f);
			Assert.Null(World.Popup());
			Assert.False(World.Logged("Exception"));
			World.Run("send MultiPlayer Disconnect");
		}
	}

	[Fact]
	public void LobbyServerErrors()
	{
		World.Start();
		using (FakeMatchServer server = new FakeMatchServer())
		{
			// Login refused: the server's text on a popup (not queued behind "Connecting"), the home page, the connection closed.
			server.Connect("{\"t\":\"error\",\"message\":\"Login failed: the hash does not match the device.\"}\n");
			Assert.True(World.Until(() => World.Popup() == "Login failed: the hash does not match the device.", 2));
			Assert.True(World.Shown("Menu/homePage"));
			Assert.True(World.Until(() => World.Find("MultiPlayer") == null, 1));
			World.Run("send MessageBox BtnOk");

			// An old version: the update question, whose Yes opens the store.
			server.Connect("{\"t\":\"update\"}\n");
			Assert.True(World.Until(() => World.Popup() == "A new version is available. Update now?", 2));
			World.Run("send MessageBox BtnOk");
			Assert.True(World.Logged("open url: market://details?id="));
			Assert.True(World.Shown("Menu/homePage"));

			// The server closes while the player is logged in.
			server.Connect(FakeMatchServer.Logged);
			Assert.True(World.Until(() => World.Shown("Menu/storePage"), 2));
			server.Write(Encoding.UTF8.GetBytes("{\"t\":\"server_closed\"}\n"));
			Assert.True(World.Until(() => World.Popup() == "The server is closed. Please try again later.", 2));
			Assert.True(World.Until(() => World.Find("MultiPlayer") == null, 1));
			World.Run("send MessageBox BtnOk");

			// The connection drops while searching: back home with the connection-lost popup.
			server.Connect(FakeMatchServer.Logged);
			Assert.True(World.Until(() => World.Shown("Menu/storePage"), 2));
			World.Run("send Menu BtnPlay", "send MultiPlayerMenu EnterRoom " + Online.Rooms + "0/Button");
			Assert.True(World.Shown("MultiPlayerMenu/searchingMenu"));
			server.Drop();
			Assert.True(World.Until(() => World.Popup() == "The connection to the server was lost.", 2));
			Assert.True(World.Shown("Menu/homePage"));
			Assert.False(World.Shown("MultiPlayerMenu/searchingMenu"));
			Assert.False(Setting.multiMode);
		}
	}
}
