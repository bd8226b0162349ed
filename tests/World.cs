// Test helper: a first start of the game with the host's scenes, frames stepped by the test, the stand-in server.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using StandInServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class World
{
	public static GameServer server;
	public static readonly List<string> log = new List<string>();

	static World()
	{
		// The test thread blocks while it steps frames; web answers and socket events need pool threads of their own.
		ThreadPool.SetMinThreads(16, 16);
		Engine.LogWritten += line => { lock (log) log.Add(line); };
		Scenes.Register();
	}

	// Everything kept from an earlier test goes (objects, saved values, session state), then the scene loads.
	// Web requests and the match connection go to this machine: to the stand-in server when one is given, else
	// nothing listens there and they fail at once, as offline.
	// sameDevice: the app starts again on the device of the last start, with its saved values.
	public static void Start(string scene = "Menu", GameServer withServer = null, bool sameDevice = false)
	{
		StopServer();
		Engine.Reset();
		// A new device: its own saved values and device id, so a late web request of an earlier test is another device's.
		if (!sameDevice) Environment.SetEnvironmentVariable("GAME_DATA", Directory.CreateTempSubdirectory().FullName);
		// What a new process of the app starts without: the kept SoundManager, the push handlers, a settings request.
		typeof(SoundManager).GetField("created", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(GoogleCloudMessagingManager).GetField("registrationSucceededEvent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(WebSettings).GetField("_isUpdating", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		// ... and whatever the sign-in plugins remember in memory: a device keeps only what it stores.
		foreach (Type t in new[] { typeof(FacebookCombo), typeof(PlayGameServices) })
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
		Setting.isInit = false;
		Setting.currentMode = GameModes.None;
		Setting.multiMode = false;
		Setting.IAPReady = false;
		MessageBox.messageType = MessageBoxType.None;
		Localization.language = "English";
		lock (log) log.Clear();
		server = withServer;
		Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1");
		if (server != null) server.Start();
		Engine.LoadScene(scene);
		Engine.Step();
	}

	public static void StopServer()
	{
		if (server != null) server.Stop();
		server = null;
	}

	// The host's commands (send, key, tap, trigger, collide, select, pause, resume, show), a frame after each.
	public static void Run(params string[] commands)
	{
		foreach (string c in commands)
		{
			Assert.True(Program.Run(c));
			Step(1);
		}
	}

	// Frames of 1/60 s; with the server running they keep pace with real time, as its clock is real.
	public static void Wait(float seconds) { Step((int)Math.Round(seconds * 60)); }

	static void Step(int frames)
	{
		Stopwatch clock = Stopwatch.StartNew();
		for (int i = 1; i <= frames; i++)
		{
			Engine.Step();
			if (server != null) { long ahead = i * 1000 / 60 - clock.ElapsedMilliseconds; if (ahead > 0) Thread.Sleep((int)ahead); }
		}
	}

	// Steps frames until done() holds, at most the given seconds of frames; false when it never did.
	public static bool Until(Func<bool> done, float seconds = 10)
	{
		for (int i = 0; i < seconds * 60; i++)
		{
			if (done()) return true;
			Step(1);
			if (server == null) Thread.Sleep(1);
		}
		return done();
	}

	public static GameObject Find(string path) { return Engine.Find(path); }
	public static string Text(string path) { return Find(path).GetComponent<UILabel>().text; }
	public static bool Shown(string path) { return Find(path).activeInHierarchy; }
	// The text of the popup on screen, null when none is.
	public static string Popup() { return MessageBox.messageType == MessageBoxType.None ? null : Text("MessageBox/Popup/Text"); }
	public static bool Logged(string part) { lock (log) return log.Exists(l => l.Contains(part)); }
}
