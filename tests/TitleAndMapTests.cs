/*
 * Checks the Title scene's menu, level loading and quitting, the circling menu fighter, the camera
 * wobble and the frame counter. It also checks the Map scene's cursor and cell glyphs. Each test
 * loads its scene, drives it through key presses, axes or context-menu commands, and advances time
 * in small steps. Menu selection is read from material alpha: 1 for the highlighted item and 0.5
 * for the rest. Map cells are read from the TextMesh text of objects named by their coordinates.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The Title and Map scenes.</summary>
public class TitleAndMapTests
{
	/// <summary>
	/// Reads the alpha of the named item's material colour.
	/// </summary>
	static float Alpha(string item)
	{
		return Host.Find(item).renderer.material.color.a;
	}

	[Fact]
	public void MenuMovesTheSelectionAndPressesAfterTheAnimation()
	{
		Game.Load("Title");
		Host.Run(0.1f);
		Assert.False(Screen.showCursor);
		// Battle starts highlighted and the cursor is hidden.
		Assert.Equal(new[] { 1f, 0.5f, 0.5f }, new[] { Alpha("Battle"), Alpha("Map"), Alpha("Quit") });

		Host.Press("down");
		Host.Run(0.1f);
		Assert.Equal(new[] { 0.5f, 1f, 0.5f }, new[] { Alpha("Battle"), Alpha("Map"), Alpha("Quit") });
		// Two presses of up from Map stop at Battle instead of wrapping round to Quit.
		Host.Press("up");
		Host.Run(0.1f);
		Host.Press("up");
		Host.Run(0.1f);
		Assert.Equal(new[] { 1f, 0.5f, 0.5f }, new[] { Alpha("Battle"), Alpha("Map"), Alpha("Quit") });

		Host.Press("down");
		Host.Run(0.1f);
		// Return on Map starts an animation. After 0.05 seconds the item has moved left but Title
		// is still loaded, and Map loads within a second.
		Host.Press("return");
		Host.Run(0.05f);
		Assert.True(Host.Find("Map").transform.position.x < -0.05f);
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.True(Game.RunUntil(delegate { return Application.loadedLevelName == "Map"; }, 1));
	}

	[Fact]
	public void DisabledItemIgnoresTheConfirmKeys()
	{
		Game.Load("Title");
		// Battle, the first highlighted item, is disabled, so space leaves Title loaded after a
		// full second.
		Host.Find("Battle").GetComponent<MenuItem>().m_Disabled = true;
		Host.Press("space");
		Host.Run(1);
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Fact]
	public void LoadLevelItemLoadsItsLevelAndAnEmptyNameNothing()
	{
		Game.Load("Title");
		GameObject battle = Host.Find("Battle");
		// An empty m_LevelToLoad leaves Title loaded. Naming Battle loads it within a frame, with
		// its Carrier present.
		battle.GetComponent<LoadLevelItem>().m_LevelToLoad = "";
		battle.SendMessage("OnButtonPress");
		Host.Run(0.1f);
		Assert.Equal("Title", Application.loadedLevelName);

		battle.GetComponent<LoadLevelItem>().m_LevelToLoad = "Battle";
		battle.SendMessage("OnButtonPress");
		Host.Run(Host.frameTime);
		Assert.Equal("Battle", Application.loadedLevelName);
		Assert.NotNull(Host.Find("Carrier"));
	}

	[Fact]
	public void QuitItemQuits()
	{
		Game.Load("Title");
		// Ten seconds are allowed before Host.quit is checked.
		Host.Find("Quit").SendMessage("OnButtonPress");
		Host.Run(10);
		Assert.True(Host.quit);
	}

	[Fact]
	public void MenuFighterFliesRoundTheLoopInOrder()
	{
		Game.Load("Title");
		PilotMenuCircle pilot = Game.Get<PilotMenuCircle>("Menu Fighter");
		List<string> visited = new List<string>();
		// Runs frame by frame for at most 80 * 60 frames, stopping once five waypoint changes have
		// been seen.
		for (int i = 0; i < 80 * 60 && visited.Count < 5; i++)
		{
			Waypoint before = pilot.m_Waypoint;
			Host.Run(Host.frameTime);
			if (pilot.m_Waypoint != before)
			{
				visited.Add(pilot.m_Waypoint.name);
				// Each change must happen within 40 units of the waypoint just left, and the order
				// shows the loop going 1, 2, 3, then back to 0 and 1.
				Assert.True((before.transform.position - pilot.transform.position).magnitude < 40, "passed " + before.name + " far away");
			}
		}
		Assert.Equal(new[] { "Waypoint 1", "Waypoint 2", "Waypoint 3", "Waypoint 0", "Waypoint 1" }, visited.ToArray());
	}

	[Fact]
	public void CameraWobblesFromTheStoredMatrixAndFpsShowsUnlessPaused()
	{
		Game.Load("Title");
		Camera camera = Game.Get<Camera>("Main Camera");
		Matrix4x4 stored = Game.Get<CameraWobble>("Main Camera").originalProjection;
		Host.Run(1);
		// After one second, m01 and m10 equal the stored matrix plus 0.1 times a sine of time, at
		// rates 1.2 and 1.5, while m00 is untouched.
		Assert.Equal(stored.m01 + Mathf.Sin(Time.time * 1.2f) * 0.1f, camera.projectionMatrix.m01, 4);
		Assert.Equal(stored.m10 + Mathf.Sin(Time.time * 1.5f) * 0.1f, camera.projectionMatrix.m10, 4);
		Assert.Equal(stored.m00, camera.projectionMatrix.m00);

		GUIText fps = Game.Get<GUIText>("FPS Counter");
		// The counter reads 60.0 fps. Once time is stopped with a timeScale of 0, it leaves the
		// text set by the test alone.
		Assert.Equal("60.0 fps", fps.text);
		fps.text = "paused";
		Time.timeScale = 0;
		Host.Run(0.5f);
		Assert.Equal("paused", fps.text);
	}

	/// <summary>
	/// Reads the text shown by the cell object named by x and y.
	/// </summary>
	static string Glyph(int x, int y)
	{
		return Host.Find("Cell " + x + "," + y).GetComponent<TextMesh>().text;
	}

	/// <summary>
	/// Reads the position of the cursor that the Map scene creates.
	/// </summary>
	static Vector3 Cursor()
	{
		return Host.Find("Map Cursor(Clone)").transform.position;
	}

	/// <summary>
	/// One push holds the axis for 0.1 seconds, then releases it for 0.1 seconds so that the next
	/// push is seen as new.
	/// </summary>
	static void Push(string axis, float value)
	{
		Host.Axis(axis, value);
		Host.Run(0.1f);
		Host.Axis(axis, 0);
		Host.Run(0.1f);
	}

	[Fact]
	public void MapCursorMovesOneCellPerPushAlongOpenRoutesOnly()
	{
		Game.Load("Map");
		// The cursor starts at the origin. Holding Yaw for a whole second still moves it only one
		// cell, 2 units along x.
		Host.Run(0.1f);
		Assert.Equal(new Vector3(0, 0, 0), Cursor());
		Host.Axis("Yaw", 1);
		Host.Run(1);
		Assert.Equal(new Vector3(2, 0, 0), Cursor());
		Host.Axis("Yaw", 0);
		Host.Run(0.1f);
		// Roll does not move the cursor.
		Push("Roll", 1);
		Assert.Equal(new Vector3(2, 0, 0), Cursor());
		// Speed and then Yaw move it one cell up and one right, to (4, 2, 0), and a further right
		// push leaves it there.
		Push("Speed", 1);
		Push("Yaw", 1);
		Assert.Equal(new Vector3(4, 2, 0), Cursor());
		Push("Yaw", 1);
		Assert.Equal(new Vector3(4, 2, 0), Cursor());
		// Pitch at -1 moves it down a cell, and the slight yaw push of -0.05 leaves x at 4.
		Push("Pitch", -1);
		Push("Yaw", -0.05f);
		Assert.Equal(new Vector3(4, 0, 0), Cursor());
	}

	[Fact]
	public void MapGlyphsFollowLinksRoutesAndTypeAndEditsKeepBothSides()
	{
		Game.Load("Map");
		Host.Run(0.1f);
		// These are the glyphs the scene gives these cells on load.
		Assert.Equal("N", Glyph(1, 0));
		Assert.Equal("M", Glyph(2, 0));
		Assert.Equal("\\", Glyph(3, 1));
		Assert.Equal("[", Glyph(2, 1));
		Assert.Equal("T", Glyph(1, 1));

		MapCell cell = Game.Get<MapCell>("Cell 1,1");
		MapCell right = Game.Get<MapCell>("Cell 2,1");
		// Toggling a link changes both cells: Cell 1,1 loses its right route, Cell 2,1 loses its
		// left route, and the glyph changes.
		Host.ContextMenu(cell, "Toggle Right Link");
		Assert.False(cell.m_RouteRight);
		Assert.False(right.m_RouteLeft);
		Assert.Equal("L", Glyph(1, 1));
		// Toggling the other three links changes the glyph again, and the up toggle also clears
		// the down route of Cell 1,2.
		Host.ContextMenu(cell, "Toggle Up Link");
		Host.ContextMenu(cell, "Toggle Down Link");
		Host.ContextMenu(cell, "Toggle Left Link");
		Assert.Equal("\\", Glyph(1, 1));
		Assert.False(Game.Get<MapCell>("Cell 1,2").m_RouteDown);
		// Toggle Route on Cell 2,1 sets its type to Planet.
		Host.ContextMenu(right, "Toggle Route");
		Assert.Equal(MapCell.Type.Planet, right.m_Type);
		// Emptying Cell 1,1 and filling it again restores its glyph and its left neighbour's right
		// route.
		Host.ContextMenu(cell, "Fill or Empty Cell");
		Assert.Equal(MapCell.Type.Empty, cell.m_Type);
		Host.ContextMenu(cell, "Fill or Empty Cell");
		Assert.Equal("T", Glyph(1, 1));
		Assert.True(Game.Get<MapCell>("Cell 0,1").m_RouteRight);

		// A route flag cannot stay without a neighbour, and the map's Reset redraws every cell.
		MapCell corner = Game.Get<MapCell>("Cell 0,0");
		// The corner is given a left route with no neighbour on that side. Reset on Map clears
		// that route and redraws the corner.
		corner.m_RouteLeft = true;
		corner.m_RouteUp = false;
		Host.Find("Map").SendMessage("Reset");
		Assert.False(corner.m_RouteLeft);
		Assert.Equal("E", Glyph(0, 0));
		Host.ContextMenu(corner, "Toggle Route");
		Assert.Equal("[", Glyph(0, 0));
	}
}
