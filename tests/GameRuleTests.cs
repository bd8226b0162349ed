// Rule tests: the bonus board's prize and ball factors, MessageBox's queue and handler clearing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests
{
	/// <summary>
	/// Looks up the twelve bonus tiles by path in order, so array index i holds tile i + 1; Prize
	/// relies on that numbering.
	/// </summary>
	public static Transform[] Tiles() { return Enumerable.Range(1, 12).Select(j => World.Find("BonusGame/item-" + j).transform).ToArray(); }
	/// <summary>
	/// A tile's colour is the name of the texture on its "item" child, so two tiles match only when
	/// they share a texture.
	/// </summary>
	static string Colour(Transform t) { return t.Find("item").renderer.material.mainTexture.name; }
	/// <summary>
	/// The tile's label has its thousands separators removed before parsing, e.g. "1,000" becomes
	/// 1000.
	/// </summary>
	public static int Amount(int tile) { return int.Parse(World.Find("BonusGame/item-" + tile + "/item/text").GetComponent<TextMesh>().text.Replace(",", "")); }

	// The tiles (1..12) of the colour found on three tiles; no other colour is on more than two.
	public static int[] Prize()
	{
		// Pairs each tile's texture name with its 1-based tile number, then groups the tiles by
		// texture.
		var groups = Tiles().Select((t, i) => new { c = Colour(t), n = i + 1 }).GroupBy(x => x.c).ToList();
		Assert.Single(groups, g => g.Count() == 3);
		Assert.All(groups, g => Assert.InRange(g.Count(), 1, 3));
		int[] prize = groups.First(g => g.Count() == 3).Select(x => x.n).ToArray();
		// All three prize tiles must show the same amount, so the amount on prize[0] stands for
		// the whole prize.
		Assert.All(prize, n => Assert.Equal(Amount(prize[0]), Amount(n)));
		return prize;
	}

	/// <summary>
	/// Fires a trigger on the tile with a Ball, then waits 1.1 s so hits are spaced apart in game
	/// time.
	/// </summary>
	static void Hit(int tile) { World.Run("trigger BonusGame/item-" + tile + " Ball"); World.Wait(1.1f); }

	[Fact]
	public void ThreeOfThePrizeColourPayWithBallFactor()
	{
		World.Start();
		Setting.playerTicket = 5;
		World.Run("send Menu btnBonus");
		Assert.True(World.Until(() => World.Find("BonusGame") != null));
		World.Wait(0.1f);
		try
		{
			foreach (int ball in new[] { 22, 23, 25, 26, 24 })
			{
				// The finally block resets currentBall to 0, so a failing round does not leave
				// this ball set for later tests.
				Setting.currentBall = ball;
				World.Run("send BonusGame ButtonPlay");
				int[] prize = Prize();
				// Coins and the gift are read before any hit, so the payout can be checked as a
				// difference.
				int coins = Setting.lastCoins, gift = Amount(prize[0]);
				if (ball == 22)
				{
					Hit(prize[0]);
					Hit(prize[1]);
					// Hitting prize tile 1 a second time has no effect.
					Hit(prize[0]); // flipped: its collider is off, so it counts no more
					// No prize is paid and the win banner stays hidden, even after every wrong
					// tile has been hit.
					foreach (int n in Enumerable.Range(1, 12).Except(prize)) Hit(n);
					Assert.Equal(coins, Setting.lastCoins);
					Assert.False(World.Shown("BonusGame/bonusGUI/win"));
				}
				else foreach (int n in prize.Take(2)) Hit(n);
				Hit(prize[2]);
				Assert.Equal(coins + gift * (ball == 24 ? 1 : 2), Setting.lastCoins);
				// After 4 s the Buttons panel must be back, ready for the next round's ButtonPlay.
				World.Wait(4f);
				Assert.True(World.Shown("BonusGame/bonusGUI/Buttons"));
			}
		}
		finally { Setting.currentBall = 0; }
	}
}

public class MessageBoxTests
{
	static string Text() { return World.Text("MessageBox/Popup/Text"); }

	[Fact]
	public void QueueDropsOldHandlersAndDismissAllDropsQueue()
	{
		World.Start();
		int ok = 0;
		MessageBox.Show("A", MessageBoxType.YesNo, AlertType.Question);
		MessageBox.messageOk += () => ok++;
		MessageBox.Show("B", MessageBoxType.OnlyOk, AlertType.Info);
		// Cancel closes A, and B, queued behind it, comes up.
		World.Run("send MessageBox BtnCancel");
		World.Wait(0.3f);
		Assert.Equal("B", Text());
		World.Run("send MessageBox BtnOk");
		// The handler added while A was showing has not fired, on either A's Cancel or B's OK.
		Assert.Equal(0, ok);

		MessageBox.Show("W", MessageBoxType.Wait, AlertType.Info);
		MessageBox.Show("C", MessageBoxType.OnlyOk, AlertType.Info);
		// Escape does not close a Wait box: C stays queued behind it.
		World.Run("key Escape");
		World.Wait(0.3f);
		Assert.Equal((MessageBoxType.Wait, "W"), (MessageBox.messageType, Text()));
		Assert.True(World.Shown("MessageBox/Popup/Waiting"));

		MessageBox.Show("D", MessageBoxType.OnlyOk, AlertType.Info);
		// The queued D is never displayed: the label keeps "W", the type falls to None and the
		// close clip plays.
		MessageBox.DismissAll();
		World.Wait(0.3f);
		Assert.Equal((MessageBoxType.None, "W"), (MessageBox.messageType, Text()));
		Assert.Equal("popup_close", World.Find("MessageBox").GetComponent<Animation>().playing);
		// A box shown after DismissAll works normally, so no queued item is left behind.
		MessageBox.Show("E", MessageBoxType.OnlyOk, AlertType.Info);
		World.Run("send MessageBox BtnOk");
		World.Wait(0.3f);
		Assert.Equal((MessageBoxType.None, "E"), (MessageBox.messageType, Text()));

		// A confirm that replaces another drops its handlers; a confirm that an OK handler opens stays on screen.
		int first = 0, second = 0;
		MessageBox.Show("F", MessageBoxType.OkCancel, AlertType.Info);
		MessageBox.messageOk += () => first++;
		MessageBox.Show("G", MessageBoxType.YesNo, AlertType.Info);
		MessageBox.messageOk += () => { MessageBox.Show("H", MessageBoxType.YesNo, AlertType.Info); MessageBox.messageOk += () => second++; };
		World.Run("send MessageBox BtnOk");
		// The OK on G ran G's handler, which opened H. F's handler never ran.
		Assert.Equal((0, MessageBoxType.YesNo, "H"), (first, MessageBox.messageType, Text()));
		World.Run("send MessageBox BtnOk");
		// The second OK runs only H's own handler.
		Assert.Equal((0, 1, MessageBoxType.None), (first, second, MessageBox.messageType));
	}
}
