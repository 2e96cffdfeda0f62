/*
 * Moves a cursor across a grid of map cells using stick input. Start collects the MapCell
 * components of this object's children into m_Cells, then spawns the cursor at the starting cell.
 * Each frame, Update moves the cursor at most one cell per push, and only along routes the current
 * cell leaves open. Cell(x, y) reads the list in row order, m_CellsWide entries per row.
 * m_CursorMoved blocks further steps until the input returns to near zero.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("Map/Map")]
public class Map : MonoBehaviour
{
	public GameObject m_MapCursorPrefab;
	
	private MapCursor m_MapCursor;
	
	private ArrayList m_Cells = new ArrayList();
	
	public int m_CellsWide = 11;
	
	public int m_CellsHigh = 6;
	
	public int m_CursorX;
	
	public int m_CursorY;
	
	private bool m_CursorMoved;
	
	public ArrayList cells
	{
		get
		{
			return this.m_Cells;
		}
	}
	
	private void Start()
	{
		// Child order sets each cell's grid index, so the children must be laid out row by row,
		// m_CellsWide per row.
		foreach (Transform child in base.transform)
		{
			this.m_Cells.Add(child.GetComponent(typeof(MapCell)) as MapCell);
		}
		// The cursor takes the starting cell's position and rotation; Cell needs m_Cells already
		// filled, which the loop above does.
		GameObject cursor = (GameObject)Instantiate(this.m_MapCursorPrefab, this.Cell(this.m_CursorX, this.m_CursorY).transform.position, this.Cell(this.m_CursorX, this.m_CursorY).transform.rotation);
		this.m_MapCursor = (cursor.GetComponent(typeof(MapCursor)) as MapCursor);
	}
	
	private void Update()
	{
		// Each direction sums two axes, so either input source can steer the cursor.
		float horizontal = Input.GetAxis("Yaw") + Input.GetAxis("Roll");
		float vertical = Input.GetAxis("Pitch") + Input.GetAxis("Speed");
		// A dead zone of 0.1 on each summed axis filters out small drift.
		bool pushed = Mathf.Abs(horizontal) > 0.1f || Mathf.Abs(vertical) > 0.1f;
		// The latch clears only when both axes are back inside the dead zone, so holding the stick
		// gives a single step.
		if (this.m_CursorMoved && !pushed)
		{
			this.m_CursorMoved = false;
		}
		if (pushed && !this.m_CursorMoved)
		{
			MapCell mapCell = this.Cell(this.m_CursorX, this.m_CursorY);
			// The two axes are handled separately, so a diagonal push can change both x and y in
			// one frame; the vertical test still reads the links of the cell where the step began.
			if (horizontal < -0.1f)
			{
				if (mapCell.m_Left != null && mapCell.m_RouteLeft)
				{
					this.m_CursorX = this.m_CursorX - 1;
				}
			}
			else if (horizontal > 0.1f && mapCell.m_Right != null && mapCell.m_RouteRight)
			{
				this.m_CursorX = this.m_CursorX + 1;
			}
			if (vertical < -0.1f)
			{
				if (mapCell.m_Down != null && mapCell.m_RouteDown)
				{
					// Down lowers y, so rows with a higher y sit above.
					this.m_CursorY = this.m_CursorY - 1;
				}
			}
			else if (vertical > 0.1f && mapCell.m_Up != null && mapCell.m_RouteUp)
			{
				this.m_CursorY = this.m_CursorY + 1;
			}
			// The cursor snaps to the current cell and the latch is set even when no step was
			// allowed.
			this.m_MapCursor.transform.position = this.Cell(this.m_CursorX, this.m_CursorY).transform.position;
			this.m_CursorMoved = true;
		}
	}
	
	/// <summary>
	/// Asks every stored cell to recompute its routes and label; m_Cells stays empty until Start
	/// has run.
	/// </summary>
	private void Reset()
	{
		foreach (MapCell cell in this.m_Cells)
		{
			cell.Reset();
		}
	}
	
	public MapCell Cell(int x, int y)
	{
		Console.WriteLine(string.Concat("", x, y * this.m_CellsWide));
		// With m_CellsWide 11, cell (3, 2) is index 3 + 2*11 = 25.
		int index = x + y * this.m_CellsWide;
		return this.m_Cells[index] as MapCell;
	}
}
