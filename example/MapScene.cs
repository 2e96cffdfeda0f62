// The example's Map scene: a Map with its MapCell children laid out row by row from the bottom
// left, some routes closed and cells emptied or made route-only with the editor's commands, and
// a MapCursor prefab.
using UnityEngine;

public static partial class Scenes
{
	static void Map()
	{
		GameObject camera = Make("Main Camera", new Vector3(4, 2, -10), null);
		camera.tag = "MainCamera";
		Add<Camera>(camera);

		GameObject mapObject = Make("Map", Vector3.zero, null);
		Map map = Add<Map>(mapObject);
		map.m_CellsWide = 5;
		map.m_CellsHigh = 3;
		Material font = Paint("Map Font", Color.white);
		MapCell[,] cells = new MapCell[map.m_CellsWide, map.m_CellsHigh];
		for (int y = 0; y < map.m_CellsHigh; y++)
		{
			for (int x = 0; x < map.m_CellsWide; x++)
			{
				GameObject cell = Make("Cell " + x + "," + y, new Vector3(x * 2, y * 2, 0), mapObject.transform);
				Label(cell, "", font);
				cells[x, y] = Add<MapCell>(cell);
				cells[x, y].m_Map = map;
				cells[x, y].m_Type = MapCell.Type.Planet;
			}
		}
		for (int y = 0; y < map.m_CellsHigh; y++)
		{
			for (int x = 0; x < map.m_CellsWide; x++)
			{
				MapCell cell = cells[x, y];
				cell.m_Left = x > 0 ? cells[x - 1, y] : null;
				cell.m_Right = x + 1 < map.m_CellsWide ? cells[x + 1, y] : null;
				cell.m_Down = y > 0 ? cells[x, y - 1] : null;
				cell.m_Up = y + 1 < map.m_CellsHigh ? cells[x, y + 1] : null;
			}
		}
		cells[0, 0].m_Type = MapCell.Type.PlayerHomeworld;
		cells[4, 2].m_Type = MapCell.Type.EnemyHomeworld;
		foreach (MapCell cell in cells)
		{
			Host.ContextMenu(cell, "Reset Cell");
		}
		// Editing as the editor does: a closed route, a route-only cell and an empty cell.
		Host.ContextMenu(cells[1, 0], "Toggle Right Link");
		Host.ContextMenu(cells[2, 1], "Toggle Route");
		Host.ContextMenu(cells[3, 1], "Fill or Empty Cell");

		GameObject cursor = Make("Map Cursor", Vector3.zero, null);
		Label(cursor, "@", font);
		Add<MapCursor>(cursor);
		map.m_MapCursorPrefab = Host.Prefab(cursor);
	}
}
