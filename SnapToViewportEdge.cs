/*
 * Places the object at an edge or at the centre of an orthographic camera's view, on each axis
 * separately, both at Start and from the component's context menu.
 */
using UnityEngine;

public class SnapToViewportEdge : MonoBehaviour
{
	public enum SnapHorizontal
	{
		Right = 3,
		Left = 1,
		Centre = 2,
		None = 0,
	}
	
	public enum SnapVertical
	{
		Bottom = 3,
		Top = 1,
		Centre = 2,
		None = 0,
	}
	
	public Camera m_Camera;
	public float m_HorizontalOffset;
	public float m_VerticalOffset;
	public SnapHorizontal m_SnapHorizontal;
	public SnapVertical m_SnapVertical;
	
	void Start ()
	{
		Snap ();
	}
	
	[ContextMenu ("Snap")]
	void Snap ()
	{
		float x = 0;
		float y = 0;
		// Orthographic size is half the view height, so positions are worked out in those units
		// and x is scaled by the aspect at the end. Offsets are fractions of size: with size 5,
		// aspect 1.6, Left and offset 0.2, x is 1 - 5 = -4, which becomes -6.4.
		float size = m_Camera.orthographicSize;
		float horizontal = m_HorizontalOffset * m_Camera.orthographicSize;
		float vertical = m_VerticalOffset * m_Camera.orthographicSize;
		
		switch (m_SnapHorizontal)
		{
		case SnapHorizontal.Left:
			x = horizontal - size;
			break;
		case SnapHorizontal.Centre:
			x = 0;
			break;
		case SnapHorizontal.Right:
			x = size - horizontal;
			break;
		default:
			// None keeps the current local coordinate on that axis.
			// x is taken without the aspect, which is applied below.
			x = transform.localPosition.x / m_Camera.aspect;
			break;
		}

		switch (m_SnapVertical)
		{
		case SnapVertical.Top:
			y = size - vertical;
			break;
		case SnapVertical.Centre:
			y = 0;
			break;
		case SnapVertical.Bottom:
			y = vertical - size;
			break;
		default:
			y = transform.localPosition.y;
			break;
		}
		
		transform.localPosition = new Vector3 (x * m_Camera.aspect, y, transform.localPosition.z);
	}
}
