/*
 * A node of the map grid, with a link to a neighbour in each direction and a flag for whether each
 * link is open. ResetCell turns off flags whose neighbour is missing. It then packs the open links
 * and the cell type into a Route bit mask and writes a character chosen by that mask into the
 * cell's TextMesh. The context menu commands change the type or a link, mirror the change onto the
 * matching flag of the neighbour, and refresh both cells, so links stay symmetric. When the cell
 * is selected, gizmos draw a coloured ray toward each linked neighbour.
 */
using UnityEngine;
using System;

[AddComponentMenu("Map/Map Cell")]
public class MapCell : MonoBehaviour
{
	public enum Faction
	{
		Hostile = 2,
		Friendly = 1,
		None = 0,
	}
	
	/// <summary>
	/// Bit values combined with | in ResetCell: Up 1, Down 2, Left 4, Right 8, and RouteOnly 16 for
	/// cells of type Route.
	/// </summary>
	public enum Route
	{
		Right = 8,
		Down = 2,
		Left = 4,
		Up = 1,
		None = 0,
		RouteOnly = 16,
	}
	
	public enum Type
	{
		PlayerHomeworld = 2,
		Route = 4,
		EnemyHomeworld = 3,
		Empty = 0,
		Planet = 1,
	}
	
	public Map m_Map;
	
	/// <summary>
	/// A null link means there is no neighbour that way; Map.Update steps only where the link is
	/// set and its route flag is true.
	/// </summary>
	public MapCell m_Up;
	
	public MapCell m_Down;
	
	public MapCell m_Left;
	
	public MapCell m_Right;
	
	public MapCell.Type m_Type;
	
	public MapCell.Faction m_Faction;
	
	public bool m_Locked;
	
	/// <summary>
	/// Route flags start true; ResetCell forces a flag false when its neighbour is missing.
	/// </summary>
	public bool m_RouteUp = true;
	
	public bool m_RouteDown = true;
	
	public bool m_RouteLeft = true;
	
	public bool m_RouteRight = true;
	
	/// <summary>
	/// Each ray covers 0.45 of the distance, so the rays drawn from two linked cells stop short of
	/// the midpoint and both stay visible: red up, yellow down, green left, blue right.
	/// </summary>
	public void OnDrawGizmosSelected()
	{
		if (this.m_Up != null)
		{
			Vector3 toUp = this.m_Up.transform.position - base.transform.position;
			Gizmos.color = Color.red;
			Gizmos.DrawRay(base.transform.position, toUp * 0.45f);
		}
		if (this.m_Down != null)
		{
			Vector3 toDown = this.m_Down.transform.position - base.transform.position;
			Gizmos.color = Color.yellow;
			Gizmos.DrawRay(base.transform.position, toDown * 0.45f);
		}
		if (this.m_Left != null)
		{
			Vector3 toLeft = this.m_Left.transform.position - base.transform.position;
			Gizmos.color = Color.green;
			Gizmos.DrawRay(base.transform.position, toLeft * 0.45f);
		}
		if (this.m_Right != null)
		{
			Vector3 toRight = this.m_Right.transform.position - base.transform.position;
			Gizmos.color = Color.blue;
			Gizmos.DrawRay(base.transform.position, toRight * 0.45f);
		}
	}
	
	/// <summary>
	/// Delegates to ResetCell, so Map.Reset and the context menu share one refresh path.
	/// </summary>
	public void Reset()
	{
		this.ResetCell();
	}
	
	[ContextMenu("Reset Cell")]
	public void ResetCell()
	{
		// Assumes a TextMesh on the same object, because every branch below writes to it.
		TextMesh textMesh = (base.GetComponent(typeof(TextMesh)) as TextMesh);
		// A flag forced false here stays false if a neighbour is assigned later, until a toggle
		// command turns it back on.
		this.m_RouteUp = (this.m_Up != null && this.m_RouteUp);
		this.m_RouteDown = (this.m_Down != null && this.m_RouteDown);
		this.m_RouteLeft = (this.m_Left != null && this.m_RouteLeft);
		this.m_RouteRight = (this.m_Right != null && this.m_RouteRight);
		// Example: with only Up and Right open the mask is 1 | 8 = 9, which matches the Up | Right
		// case below.
		MapCell.Route route = MapCell.Route.None;
		route |= ((this.m_Up != null && this.m_RouteUp) ? MapCell.Route.Up : MapCell.Route.None);
		route |= ((this.m_Down != null && this.m_RouteDown) ? MapCell.Route.Down : MapCell.Route.None);
		route |= ((this.m_Left != null && this.m_RouteLeft) ? MapCell.Route.Left : MapCell.Route.None);
		route |= ((this.m_Right != null && this.m_RouteRight) ? MapCell.Route.Right : MapCell.Route.None);
		// A Route cell adds bit 16 and picks from the RouteOnly cases; an Empty cell clears the
		// mask, so it always shows the None character whatever its links.
		switch (this.m_Type)
		{
		case MapCell.Type.Route:
			route |= MapCell.Route.RouteOnly;
			break;
		case MapCell.Type.Empty:
			route = MapCell.Route.None;
			break;
		}
		// A mask with no case falls to the default character, for example a Route cell with one
		// link (1 | 16 = 17), no links (16), or three or four links.
		switch (route)
		{
		case MapCell.Route.None:
			textMesh.text = "\\";
			break;
		case MapCell.Route.Right:
			textMesh.text = "E";
			break;
		case MapCell.Route.Left:
			textMesh.text = "F";
			break;
		case MapCell.Route.Down:
			textMesh.text = "G";
			break;
		case MapCell.Route.Up:
			textMesh.text = "H";
			break;
		case MapCell.Route.Down | MapCell.Route.Right:
			textMesh.text = "I";
			break;
		case MapCell.Route.Down | MapCell.Route.Left:
			textMesh.text = "J";
			break;
		case MapCell.Route.Down | MapCell.Route.Left | MapCell.Route.Right:
			textMesh.text = "K";
			break;
		case MapCell.Route.Up | MapCell.Route.Down | MapCell.Route.Left:
			textMesh.text = "L";
			break;
		case MapCell.Route.Up | MapCell.Route.Right:
			textMesh.text = "M";
			break;
		case MapCell.Route.Up | MapCell.Route.Left:
			textMesh.text = "N";
			break;
		case MapCell.Route.Up | MapCell.Route.Down | MapCell.Route.Right:
			textMesh.text = "O";
			break;
		case MapCell.Route.Up | MapCell.Route.Left | MapCell.Route.Right:
			textMesh.text = "P";
			break;
		case MapCell.Route.RouteOnly | MapCell.Route.Down | MapCell.Route.Right:
			textMesh.text = "Q";
			break;
		case MapCell.Route.RouteOnly | MapCell.Route.Down | MapCell.Route.Left:
			textMesh.text = "R";
			break;
		case MapCell.Route.RouteOnly | MapCell.Route.Up | MapCell.Route.Down:
			textMesh.text = "S";
			break;
		case MapCell.Route.Up | MapCell.Route.Down | MapCell.Route.Left | MapCell.Route.Right:
			textMesh.text = "T";
			break;
		case MapCell.Route.RouteOnly | MapCell.Route.Up | MapCell.Route.Right:
			textMesh.text = "U";
			break;
		case MapCell.Route.RouteOnly | MapCell.Route.Up | MapCell.Route.Left:
			textMesh.text = "V";
			break;
		case MapCell.Route.RouteOnly | MapCell.Route.Left | MapCell.Route.Right:
			textMesh.text = "W";
			break;
		case MapCell.Route.Left | MapCell.Route.Right:
			textMesh.text = "Y";
			break;
		case MapCell.Route.Up | MapCell.Route.Down:
			textMesh.text = "Z";
			break;
		default:
			textMesh.text = "[";
			break;
		}
	}
	
	[ContextMenu("Fill or Empty Cell")]
	private void FillOrEmptyCell()
	{
		// Any non-Empty type, Route and homeworlds included, becomes Empty, and Empty becomes
		// Planet.
		this.m_Type = ((this.m_Type != MapCell.Type.Empty) ? MapCell.Type.Empty : MapCell.Type.Planet);
		// Filling opens every existing link in both directions and emptying closes them all; each
		// neighbour is refreshed first and this cell last.
		bool filled = (this.m_Type != MapCell.Type.Empty);
		if (this.m_Up != null)
		{
			this.m_RouteUp = filled;
			this.m_Up.m_RouteDown = filled;
			this.m_Up.ResetCell();
		}
		if (this.m_Down != null)
		{
			this.m_RouteDown = filled;
			this.m_Down.m_RouteUp = filled;
			this.m_Down.ResetCell();
		}
		if (this.m_Left != null)
		{
			this.m_RouteLeft = filled;
			this.m_Left.m_RouteRight = filled;
			this.m_Left.ResetCell();
		}
		if (this.m_Right != null)
		{
			this.m_RouteRight = filled;
			this.m_Right.m_RouteLeft = filled;
			this.m_Right.ResetCell();
		}
		this.ResetCell();
	}
	
	[ContextMenu("Toggle Up Link")]
	private void ToggleUpLink()
	{
		if (this.m_Up != null)
		{
			// The neighbour's opposite flag takes this cell's new value rather than flipping on
			// its own, so a pair that had drifted apart ends up matching.
			this.m_RouteUp = !this.m_RouteUp;
			this.m_Up.m_RouteDown = this.m_RouteUp;
			this.m_Up.ResetCell();
			this.ResetCell();
		}
	}
	
	[ContextMenu("Toggle Down Link")]
	private void ToggleDownLink()
	{
		if (this.m_Down != null)
		{
			this.m_RouteDown = !this.m_RouteDown;
			this.m_Down.m_RouteUp = this.m_RouteDown;
			this.m_Down.ResetCell();
			this.ResetCell();
		}
	}
	
	[ContextMenu("Toggle Left Link")]
	private void ToggleLeftLink()
	{
		if (this.m_Left != null)
		{
			this.m_RouteLeft = !this.m_RouteLeft;
			this.m_Left.m_RouteRight = this.m_RouteLeft;
			this.m_Left.ResetCell();
			this.ResetCell();
		}
	}
	
	[ContextMenu("Toggle Right Link")]
	private void ToggleRightLink()
	{
		if (this.m_Right != null)
		{
			this.m_RouteRight = !this.m_RouteRight;
			this.m_Right.m_RouteLeft = this.m_RouteRight;
			this.m_Right.ResetCell();
			this.ResetCell();
		}
	}
	
	[ContextMenu("Toggle Route")]
	private void ToggleRoute()
	{
		// Switches between Route and Planet; any other type, Empty included, becomes Route.
		this.m_Type = ((this.m_Type != MapCell.Type.Route) ? MapCell.Type.Route : MapCell.Type.Planet);
		this.ResetCell();
	}
}
