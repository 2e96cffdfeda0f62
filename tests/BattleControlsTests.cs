/*
 * Drives the Battle scene through simulated key taps and clock advances, then checks game state,
 * saved preferences and the narrator's lines that Game.Said pulls from captured console output.
 * Each test begins with Game.Load, which resets the host and loads the scene afresh, so times
 * passed to Host.Run count from that load. Tests cover the hotkeys, the narrator's scrolling and
 * fading, staggered carrier launch, squadron naming and succession, and the game-over and victory
 * exits to the Title scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Hotkeys, narrator, carrier launch, the player's squadron, flight and orders.</summary>
public class BattleControlsTests
{
	/// <summary>
	/// Advances one tenth of a second after the press so that a frame reads the key before the
	/// caller checks its effect.
	/// </summary>
	static void Tap(string key)
	{
		Host.Press(key);
		Host.Run(0.1f);
	}

	[Fact]
	public void HotkeysToggleViewsAndSettingsAndSaveTwo()
	{
		Game.Load("Battle");
		Host.Run(1);
		ChaseCamera chase = Game.Get<ChaseCamera>("Main Camera");
		Tap("1");
		Assert.True(chase.isChaseModeReversed);
		// The FPS counter toggle is also saved as 1 in PlayerPrefs, and the Y-axis inversion below
		// is saved the same way.
		Tap("6");
		Assert.True(Host.Find("FPS Counter").active);
		Assert.Equal(1, PlayerPrefs.GetInt("FPS Counter"));
		Tap("7");
		Assert.True(GlobalControls.debugMode);
		Tap("8");
		Assert.False(GlobalControls.radar.enabled);
		Tap("9");
		Assert.False(GlobalControls.threatEnabled);
		Tap("tab");
		Assert.True(GlobalControls.scoreKeeper.show);
		Tap("f1");
		Assert.True(GlobalControls.invertYAxis);
		Assert.Equal(1, PlayerPrefs.GetInt("Invert Y Axis"));
		// A second press of the same key restores the forward view, so the view key is a toggle.
		Tap("1");
		Assert.False(chase.isChaseModeReversed);
		// Hotkey confirmations are the narrator lines that start with a colon. Tab opens the score
		// board without a line, so these seven entries match the other seven taps in order.
		Assert.Equal(new[] { ":View Rear", ":FPS counter enabled", ":Debug mode enabled", ":Radar disabled", ":Threat disabled", ":Y axis inverted", ":View Ahead" },
			Game.Said().FindAll(delegate(string l) { return l.StartsWith(":"); }).ToArray());
		Tap("escape");
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Fact]
	public void SavedPreferencesAreReadOnFirstUseAndVictoryConfirmGoesToTitle()
	{
		Game.Load("Battle");
		// The preferences are written after the load but before any frame runs, so the first frame
		// must read them.
		PlayerPrefs.SetInt("FPS Counter", 1);
		PlayerPrefs.SetInt("Invert Y Axis", 1);
		Host.Run(0.1f);
		Assert.True(Host.Find("FPS Counter").active);
		Assert.True(GlobalControls.invertYAxis);

		// Fire1 does nothing before victory. After ShowVictoryCondition, the same input leaves for
		// the Title scene.
		Tap("Fire1");
		Assert.Equal("Battle", Application.loadedLevelName);
		GlobalControls.scoreKeeper.ShowVictoryCondition();
		Tap("Fire1");
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Fact]
	public void NarratorStacksLinesDownwardFadesTheOldestAndPlaysItsSound()
	{
		Game.Load("Battle");
		Narrator narrator = Game.Get<Narrator>("Narrator");
		// At 2.9 seconds the first line has not appeared, and by 3.1 seconds it has, which pins
		// its time between the two.
		Host.Run(2.9f);
		Assert.DoesNotContain("Incoming leviathan fleet detected.", Game.Said());
		Host.Run(0.2f);
		Assert.Contains("Incoming leviathan fleet detected.", Game.Said());
		Assert.DoesNotContain("Service platform requesting assistance from all allied units.", Game.Said());
		Host.Run(3);
		Assert.Contains("Service platform requesting assistance from all allied units.", Game.Said());

		List<GameObject> lines = Host.FindAll("Message(Clone)");
		Assert.Equal(Game.Said().Count, lines.Count);
		for (int i = 1; i < lines.Count; i++)
		{
			// Each later line sits exactly m_Spacing below the one before it, to four decimal
			// places.
			Assert.Equal(lines[i - 1].transform.position.y - narrator.m_Spacing, lines[i].transform.position.y, 4);
		}
		GameObject dialogue = lines.Find(delegate(GameObject g) { return g.guiText.text.StartsWith("Incoming"); });
		GameObject service = lines.Find(delegate(GameObject g) { return g.guiText.text.StartsWith("Service"); });
		Assert.Equal(narrator.m_FontMaterials[(int)Narrator.Style.Dialogue].name, dialogue.guiText.material.name);
		// The narrator's sound plays once for every line shown.
		Assert.Equal(lines.Count, narrator.audio.playCount);

		GameObject oldest = lines[0];
		float bottom = lines[lines.Count - 1].transform.position.y;
		// The clock is near 6.1 seconds and the oldest line appeared near 3 seconds. This step
		// therefore brings its age to about m_Duration plus half a scroll, partway through its
		// fade, while the remaining lines rise.
		Host.Run(narrator.m_Duration - 3 + narrator.m_ScrollDuration * 0.5f);
		Assert.True(oldest.guiText.material.color.a < 1);
		Assert.True(lines[lines.Count - 1].transform.position.y > bottom);
		// One more full scroll later, the oldest line's object has been destroyed.
		Host.Run(narrator.m_ScrollDuration);
		Assert.True(oldest == null);
		// The next oldest fades alone: a later line of its style stays opaque.
		Assert.True(Game.RunUntil(delegate { return dialogue.guiText.material.color.a < 1; }, narrator.m_ScrollDuration));
		Assert.Equal(1, service.guiText.material.color.a);
	}

	[Fact]
	public void CarrierLaunchesOneFighterASecondThenChasesThePlayer()
	{
		Game.Load("Battle");
		Host.Run(0.1f);
		Transform carrier = Host.Find("Carrier").transform;
		// The player plus the three wingman clones make four ships. All of them wait parented to
		// the carrier, kinematic and not colliding.
		List<GameObject> fighters = new List<GameObject>(Host.FindAll("Fighter(Clone)"));
		fighters.Insert(0, GlobalControls.player);
		Assert.Equal(4, fighters.Count);
		foreach (GameObject f in fighters)
		{
			Assert.Same(carrier, f.transform.parent);
			Assert.True(f.rigidbody.isKinematic);
			Assert.False(f.rigidbody.detectCollisions);
		}
		// Subtracting Host.clock makes the run end at an absolute 3.05 seconds: the player has
		// left and is powered, while the next ship is still aboard.
		Host.Run(3.05f - Host.clock);
		Assert.Null(fighters[0].transform.parent);
		Assert.True(fighters[0].GetComponent<Fighter>().isPowered);
		Assert.Same(carrier, fighters[1].transform.parent);
		// By 7.1 seconds all four ships have left, one per second from 3 seconds onward, and they
		// now move under physics.
		Host.Run(7.1f - Host.clock);
		foreach (GameObject f in fighters)
		{
			Assert.Null(f.transform.parent);
			Assert.False(f.rigidbody.isKinematic);
		}
		Assert.Same(GlobalControls.player.transform, GlobalControls.mainCamera.target);
		Assert.Equal(new Vector3(0, 1, -1.5f), GlobalControls.mainCamera.localOffset);
		Host.Run(4);
		Assert.Contains("Phoenix: all units, focus attacks on leviathan systems.", Game.Said());
	}

	[Fact]
	public void SquadronNamesShipsMakesTheLeaderThePlayerAndReplacesLosses()
	{
		Game.Load("Battle");
		// Eight seconds covers the whole launch. The leader is renamed Player, displays PF01 and
		// flies with PilotPlayer instead of PilotInterceptor.
		Host.Run(8);
		GameObject player = GlobalControls.player;
		Assert.Equal("Player", player.name);
		Assert.Equal("PF01", Combatant.Get(player).displayName);
		Assert.NotNull(player.GetComponent<PilotPlayer>());
		Assert.Null(player.GetComponent<PilotInterceptor>());
		List<GameObject> wingmen = Host.FindAll("Fighter(Clone)");
		Assert.Equal(new[] { "PF02", "PF03", "PF04" }, wingmen.ConvertAll(delegate(GameObject g) { return Combatant.Get(g).displayName; }).ToArray());

		// Loss is simulated by broadcasting OnDestroyed with the ship's own Destructible.
		wingmen[0].BroadcastMessage("OnDestroyed", wingmen[0].GetComponent<Destructible>());
		Host.Run(0.1f);
		Assert.Contains("PF02 DESTROYED", Game.Said());

		player.BroadcastMessage("OnDestroyed", player.GetComponent<Destructible>());
		// The transfer line comes between 4.8 and 5.1 seconds after the player's loss. The
		// successor then takes the name, the pilot component and the camera.
		Host.Run(4.8f);
		Assert.DoesNotContain("TRANSFERRING TO WINGMAN", Game.Said());
		Host.Run(0.3f);
		Assert.Contains("TRANSFERRING TO WINGMAN", Game.Said());
		GameObject successor = GlobalControls.player;
		Assert.Equal("Player", successor.name);
		Assert.NotNull(successor.GetComponent<PilotPlayer>());
		Assert.Same(successor.transform, GlobalControls.mainCamera.target);

		foreach (GameObject g in new[] { wingmen[1], wingmen[2] })
		{
			// A wingman may already be gone, so the null check skips it instead of messaging a
			// destroyed object.
			if (g != null)
			{
				g.BroadcastMessage("OnDestroyed", g.GetComponent<Destructible>());
			}
		}
		Host.Run(0.2f);
		GUIText gameOver = Game.Get<GUIText>("Game Over");
		Assert.True(gameOver.enabled);
		// After game over, space reloads the Battle scene and x leaves for the Title scene.
		Tap("space");
		Assert.Equal("Battle", Application.loadedLevelName);
		Host.Run(1);
		Tap("x");
		Assert.Equal("Title", Application.loadedLevelName);
	}
}
