/*
 * Checks the heads-up display and scene effects of a running Battle scene: the reticle, the status
 * overlay, wingman colours, pause, the chase and orbit cameras and ambient motion. It also checks
 * the level-design helpers for waypoints, gizmo bounds, ancestor search, ray-sphere intersection
 * and navigation zones. Most tests start from Game.Battle at a set time. Each then moves objects,
 * presses keys or calls components directly, and reads the result after a short Host.Run. Block
 * makes a bare obstacle that only collides, without the rigidbody, Destructible and Probe that
 * Game.Block adds.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Reticle, status overlay, wingman status, pause, cameras, ambient effects and level-design helpers.</summary>
public class HudAndEffectsTests
{
	/// <summary>
	/// The 4-unit box collider puts the block's near face 2 units before its centre.
	/// </summary>
	static GameObject Block(Vector3 position)
	{
		GameObject block = new GameObject("Block");
		block.transform.position = position;
		((BoxCollider)block.AddComponent(typeof(BoxCollider))).size = new Vector3(4, 4, 4);
		return block;
	}

	[Fact]
	public void ReticleShowsBWhenSomethingIsWithin80AheadAndHidesInRearView()
	{
		Game.Battle(8);
		TextMesh reticle = Game.Get<TextMesh>("Reticle");
		GameObject player = GlobalControls.player;
		Assert.Equal("A", reticle.text);
		// With a solid block 40 units ahead, within 80, the reticle switches to B.
		GameObject block = Block(player.transform.position + player.transform.forward * 40);
		Host.Run(0.1f);
		Assert.Equal("B", reticle.text);
		// The reticle sits on the block's near face, 2 units back toward the player. Its viewport
		// point is shifted by half a unit on both axes, so the screen centre maps to the origin.
		Vector3 expected = GlobalControls.mainCamera.camera.WorldToViewportPoint(block.transform.position - player.transform.forward * 2) - new Vector3(0.5f, 0.5f, 0);
		Assert.True((reticle.transform.position - expected).magnitude < 0.01f);
		// The block is now 100 units ahead, beyond 80, so the reticle returns to A. The rear view
		// hides it entirely.
		block.transform.position += player.transform.forward * 60;
		Host.Run(0.1f);
		Assert.Equal("A", reticle.text);
		Host.Press("1");
		Host.Run(0.1f);
		Assert.False(reticle.renderer.enabled);
	}

	[Fact]
	public void StatusOverlayFlashesWarnsOfMissilesAndStartsAfreshForANewPlayer()
	{
		Game.Battle(0.5f);
		StatusOverlay overlay = GlobalControls.statusOverlay;
		// A leviathan explosion 500 units out flashes the full screen, and the flash has cleared
		// 0.3 seconds later.
		Object.Instantiate(Game.Get<Exploder>("Leviathan(Clone)").m_ExplosionPrefab, new Vector3(0, 0, 500), Quaternion.identity);
		Host.Run(0.1f);
		Assert.True(overlay.m_FullScreenFlash.enabled);
		Host.Run(0.3f);
		Assert.False(overlay.m_FullScreenFlash.enabled);

		// Two launches and one loss keep the warning on. The second loss turns it off.
		overlay.ICMLaunched();
		overlay.ICMLaunched();
		overlay.ICMLost();
		Assert.True(overlay.m_IncomingMissileWarning.enabled);
		overlay.ICMLost();
		Assert.False(overlay.m_IncomingMissileWarning.enabled);
		overlay.ICMLaunched();
		overlay.LockChange(true);
		Assert.True(overlay.m_LockIndicator.enabled);
		// Assigning a new player clears both the missile warning and the lock indicator. After
		// that, one loss followed by one launch still shows the warning.
		GlobalControls.player = Host.Find("Fighter(Clone)");
		Assert.False(overlay.m_IncomingMissileWarning.enabled || overlay.m_LockIndicator.enabled);
		overlay.ICMLost();
		overlay.ICMLaunched();
		Assert.True(overlay.m_IncomingMissileWarning.enabled);
	}

	[Fact]
	public void WingmanStatusColoursFollowTheWingmansDestructible()
	{
		Game.Battle(8);
		GameObject wingman = Host.Find("Fighter(Clone)");
		WingmanStatus status = wingman.GetComponent<WingmanStatus>();
		Color shielded = status.colour;
		// SetStatus turns the colour white at once. A moment later it settles to a colour unlike
		// the shielded one.
		GlobalControls.player.GetComponent<WingmanStatus>().SetStatus(1, 1);
		Assert.Equal(Color.white, GlobalControls.player.GetComponent<WingmanStatus>().colour);
		Host.Run(0.3f);
		Color player = GlobalControls.player.GetComponent<WingmanStatus>().colour;
		Assert.NotEqual(shielded, player);

		Bullet shot = (Bullet)new GameObject("Shot").AddComponent(typeof(Bullet));
		shot.damage = 3;
		// A 3-damage hit turns the display white at once, then it settles to a new colour. A
		// further 2-damage hit makes that colour redder.
		wingman.SendMessage("OnBulletHit", shot);
		Assert.Equal(Color.white, status.colour);
		Host.Run(0.3f);
		Color broken = status.colour;
		Assert.NotEqual(shielded, broken);
		shot.damage = 2;
		wingman.SendMessage("OnBulletHit", shot);
		Host.Run(0.3f);
		Assert.NotEqual(broken, status.colour);
		Assert.True(status.colour.r > broken.r);

		WingmanStatusController controller = Game.Get<WingmanStatusController>("Wingman Status");
		// Displays fill in order: the first added wingman takes slot 0 and the next takes slot 1.
		WingmanStatus first = controller.AddWingman(Combatant.Get(Host.FindAll("Fighter(Clone)")[1]));
		Assert.Same(controller.m_Displays[0], first);
		Assert.Same(controller.m_Displays[1], controller.AddWingman(Combatant.Get(GlobalControls.player)));
		Object.Destroy(first.wingman.gameObject);
		Host.Run(0.1f);
		first.SetStatus(0, 1);
		Host.Run(0.3f);
		// Once its ship is destroyed, slot 0 shows deadColour, and the next wingman added reuses
		// that slot.
		Assert.Equal(WingmanStatus.deadColour, controller.ColourForWingman(0));
		Assert.Same(controller.m_Displays[0], controller.AddWingman(Combatant.Get(Host.Find("Carrier"))));
	}

	[Fact]
	public void PauseStopsTimeAndSoundShiftSlowsShiftAltBreaksCmdHidesTheText()
	{
		Game.Battle(0.5f);
		GUIText text = Game.Get<GUIText>("Pause Text");
		// Pause sets the time scale to 0, pauses audio and shows the text. Pressing it again
		// undoes all three.
		Host.Press("Pause");
		Host.Run(0.2f);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AudioListener.pause && text.enabled);
		Host.Press("Pause");
		Host.Run(0.2f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause || text.enabled);

		// Holding left shift pauses at a time scale of 0.2 instead of 0.
		Host.Hold("left shift");
		Host.Press("Pause");
		Host.Run(0.2f);
		Assert.Equal(0.2f, Time.timeScale);
		// The console is redirected for this step so the Debug.Break output can be checked. The
		// previous writer, which is Game's capture, is then restored.
		StringWriter output = new StringWriter();
		TextWriter old = System.Console.Out;
		System.Console.SetOut(output);
		Host.Hold("right alt");
		Host.Press("Pause");
		Host.Run(0.2f);
		System.Console.SetOut(old);
		Assert.Contains("Debug.Break", output.ToString());
		// With the modifiers released, Pause restores normal time. With left cmd held, Pause stops
		// time but leaves the text hidden.
		Host.Release("left shift");
		Host.Release("right alt");
		Host.Press("Pause");
		Host.Run(0.2f);
		Assert.Equal(1f, Time.timeScale);
		Host.Hold("left cmd");
		Host.Press("Pause");
		Host.Run(0.2f);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(text.enabled);

		// Escape while paused: the Title runs and its menu loads the Battle again.
		Host.Press("escape");
		// Loading the Title scene restores the time scale and unpauses audio. Its return key loads
		// the Battle scene again.
		Host.Run(0.2f);
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause);
		Host.Press("return");
		Host.Run(1);
		Assert.Equal("Battle", Application.loadedLevelName);
	}

	[Fact]
	public void CamerasChaseOrbitFaceSnapCullAndTone()
	{
		Game.Battle(12);
		ChaseCamera chase = GlobalControls.mainCamera;
		Transform player = GlobalControls.player.transform;
		Transform camera = chase.transform;
		// The chase camera stays within 1.5 units of the player's position plus the rotated
		// localOffset, and looks at the rotated targetOffset to within 2 degrees.
		Assert.True((camera.position - (player.position + player.rotation * chase.localOffset)).magnitude < 1.5f);
		Assert.True(Vector3.Angle(camera.forward, player.position + player.rotation * chase.targetOffset - camera.position) < 2);
		Host.Press("1");
		Host.Run(2);
		// The rear view negates the offset's z, which puts the camera ahead of the ship and
		// looking back at it.
		Vector3 seat = player.position + player.rotation * new Vector3(chase.localOffset.x, chase.localOffset.y, -chase.localOffset.z);
		Assert.True((camera.position - seat).magnitude < 1.5f);
		Assert.True(Vector3.Dot(camera.position - player.position, player.forward) > 0);
		Assert.True(Vector3.Dot(camera.forward, player.forward) < 0);
		Host.Press("1");
		Host.Run(2);
		Assert.True(Vector3.Dot(camera.position - player.position, player.forward) < 0);
		Assert.True(Vector3.Dot(camera.forward, player.forward) > 0);

		CameraOrbit orbit = Game.Get<CameraOrbit>("Orbit Camera");
		Host.Axis("Mouse X", 1);
		Vector3 before = orbit.transform.position;
		Host.Run(1);
		// Under Mouse X input, the orbit camera moves by more than one unit while keeping
		// m_Distance, to one decimal.
		Assert.Equal(orbit.m_Distance, (orbit.transform.position - orbit.target.position).magnitude, 1);
		Assert.True((orbit.transform.position - before).magnitude > 1);

		Transform marker = Host.Find("Marker").transform;
		// The marker faces the camera to within one degree.
		Assert.True(Vector3.Angle(marker.forward, -camera.forward) < 1);
		Assert.Equal(new Vector3(0.8f * 4 / 3f, -0.8f, 0), Host.Find("Radar Frame").transform.localPosition);
		SnapToViewportEdge snap = Game.Get<SnapToViewportEdge>("Radar Frame");
		snap.m_SnapHorizontal = SnapToViewportEdge.SnapHorizontal.None;
		// With horizontal snapping set to None, the Snap context command leaves the frame where it
		// was.
		Host.ContextMenu(snap, "Snap");
		Assert.Equal(new Vector3(0.8f * 4 / 3f, -0.8f, 0), snap.transform.localPosition);

		Renderer small = Host.Find("Debris 0").renderer;
		// Small debris is culled at 1000 units from the camera and drawn again at 10 units.
		small.transform.position = camera.position + new Vector3(1000, 0, 0);
		Host.Run(0.1f);
		Assert.False(small.enabled);
		small.transform.position = camera.position + new Vector3(10, 0, 0);
		Host.Run(0.1f);
		Assert.True(small.enabled);

		Game.Load("Title");
		Host.Run(0.1f);
		// The Title scene draws exactly one quad.
		Assert.Equal(1, Host.quads);
	}

	[Fact]
	public void AmbientEffectsEmitMoveAndHover()
	{
		Game.Battle(0.1f);
		ParticleEmitter nebula = Game.Get<ParticleEmitter>("Nebula");
		// The nebula holds 125 particles.
		Assert.Equal(125, nebula.particleCount);
		GameObject leviathan = Host.Find("Leviathan(Clone)");
		Host.Run(2);
		int blinks = leviathan.particleEmitter.particleCount;
		// The leviathan's blink particles grow by at least 3 in the first two seconds and by at
		// least 6 more in the next two.
		Assert.True(blinks >= 3);
		Host.Run(2);
		Assert.True(leviathan.particleEmitter.particleCount >= blinks + 6);
		Assert.StartsWith("FF-", Host.Find("Designation").GetComponent<TextMesh>().text);
		// The designation reads "FF-" followed by three more characters, six in all.
		Assert.Equal(6, Host.Find("Designation").GetComponent<TextMesh>().text.Length);

		Host.Axis("Speed", 1);
		Host.Run(6);
		GameObject player = GlobalControls.player;
		ParticleEmitter flare = (ParticleEmitter)player.GetComponentsInChildren(typeof(EngineFlare))[0].GetComponent(typeof(ParticleEmitter));
		Assert.True(flare.particleCount > 10);
		SpeedFins fins = player.GetComponent<SpeedFins>();
		Quaternion slow = fins.m_LeftFin.localRotation;
		// VelocityTracker reports the distance moved per physics step, the rigidbody's speed times
		// fixedDeltaTime, to two decimals.
		Assert.Equal(player.rigidbody.velocity.magnitude * Time.fixedDeltaTime, player.GetComponent<VelocityTracker>().velocity.magnitude, 2);

		Vector3 beacon = Host.Find("Beacon").transform.localPosition;
		// The beacon hovers between heights 8 and 10. The shuttle is between 0 and 60 on z, the
		// spawned rock drifts toward +x, and the skimmer stays within 1.5 units of height -46.
		Assert.True(beacon.y >= 8 && beacon.y <= 10);
		Vector3 shuttle = Host.Find("Service Shuttle").transform.position;
		Assert.True(shuttle.z > 0 && shuttle.z < 60);
		Assert.True(Host.Find("Spawned Rock(Clone)").rigidbody.velocity.x > 0.05f);
		GameObject skimmer = Host.Find("Skimmer");
		Assert.True(Mathf.Abs(skimmer.transform.position.y - (-49 + 3)) < 1.5f);
		Host.Run(10);
		// Ten seconds later the shuttle has come to rest at exactly z = 60.
		Assert.Equal(60f, Host.Find("Service Shuttle").transform.position.z);
	}

	[Fact]
	public void LevelDesignHelpersSpawnLinkDrawAndMeasure()
	{
		Game.Battle(0.1f);
		// The spawn point has removed itself after placing its rock at (-80, 0, 250). Editor
		// gizmos draw more than 20 lines.
		Assert.Null(Host.Find("Rock Spawn Point"));
		Assert.True((new Vector3(-80, 0, 250) - Host.Find("Spawned Rock(Clone)").transform.position).magnitude < 0.01f);
		Assert.True(Host.gizmoLines > 20);

		Waypoint first = Host.Find("Waypoint 0").GetComponent<Waypoint>();
		Assert.Equal("Waypoint", first.tag);
		Waypoint second = first.next;
		// The inserted waypoint goes between the first and second and takes the Waypoint tag. It
		// is linked both ways: the second waypoint's previous now points back to it.
		Host.ContextMenu(first, "Insert Waypoint After");
		Assert.NotSame(second, first.next);
		Assert.Same(second, first.next.next);
		Assert.Same(first.next, second.previous);
		Assert.Equal("Waypoint", first.next.tag);

		GameObject box = new GameObject("Box");
		box.AddComponent(typeof(MeshRenderer));
		GameObject child = new GameObject("Child");
		child.transform.parent = box.transform;
		child.AddComponent(typeof(MeshRenderer));
		int lines = Host.gizmoLines;
		BoundingBoxDisplay.DrawBoundsOfHierarchy(box.transform, box.transform);
		// The parent and child each have a renderer, and each box adds 12 edges, so together they
		// add 24 lines.
		Assert.Equal(lines + 24, Host.gizmoLines);

		Component root = box.AddComponent(typeof(Destructible));
		// The search climbs from the child and finds the Destructible on its parent. When no
		// ancestor has the component, it returns null.
		Assert.Same(root, Hierarchy.FindComponentInNearestAncestor(child, typeof(Destructible)));
		Assert.Null(Hierarchy.FindComponentInNearestAncestor(child, typeof(Camera)));

		Vector3 hit;
		Assert.True(Intersection.RayWithSphere(new Vector3(100, 0, 0), Vector3.forward, new Vector3(100, 0, 50), 10, out hit));
		// A ray from (100, 0, 0) along +z meets the sphere of radius 10 at z = 50 on its near
		// side, at z = 40. Pointing the ray the other way misses.
		Assert.Equal(new Vector3(100, 0, 40), hit);
		Assert.False(Intersection.RayWithSphere(new Vector3(100, 0, 0), Vector3.back, new Vector3(100, 0, 50), 10, out hit));

		BoxCollider zone = (BoxCollider)new GameObject("Zone").AddComponent(typeof(BoxCollider));
		zone.size = new Vector3(10, 10, 40);
		// The zone's box is 10 by 10 by 40, centred at the origin. The point (3, 0, 5), inside it,
		// gets an escape vector along x. The point (0, 0, 30), beyond the z end, gets one along z.
		Assert.Equal(new Vector3(3, 0, 0), Navigation.GetEscapeVectorForNavigationZone(new Vector3(3, 0, 5), zone));
		Assert.Equal(new Vector3(0, 0, 10), Navigation.GetEscapeVectorForNavigationZone(new Vector3(0, 0, 30), zone));
	}
}
