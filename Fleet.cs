using UnityEngine;
using System.Collections;

public class Fleet : MonoBehaviour
{
	public GameObject[] m_ReserveShipPrefabs;
	
	public float m_ArraySpacing = 150;
	
	public float m_DelayUntilEntry;

	public Transform m_CameraPosition;
	public int m_ShipIndexToView;
	private Vector3 m_PositionOfShipToView;

	private ArrayList m_ActiveShips = new ArrayList();
	
	delegate void ProcessArrayItem(int index, Vector3 position);

	void Start ()
	{
		CreateShips();
		// Ships are created offstage straight away and only placed in the scene after the delay.
		Invoke("TeleportInShips", m_DelayUntilEntry);
		
		// Set up the initial camera behind a specified ship
		if (m_CameraPosition != null)
		{
			ProcessArray(new ProcessArrayItem(FindPosition));
			
			ChaseCamera camera = GlobalControls.mainCamera;
			
			camera.target = transform;
			
			// First calculate onscreen direction in terms of the new object
			Vector3 lookAtDir = transform.InverseTransformDirection(m_PositionOfShipToView - transform.position);
			camera.targetOffset = lookAtDir;
			
			camera.localOffset = lookAtDir + transform.InverseTransformDirection(m_CameraPosition.position - m_PositionOfShipToView);
		}
	}
	
	private void CreateShips()
	{
		foreach (GameObject prefab in m_ReserveShipPrefabs)
		{
			if (prefab)
			{
				GameObject ship = Offstage.InstantiatePrefab(prefab);
				m_ActiveShips.Add(ship);
			}
			else
			{
				// Null placeholders keep ship indices aligned with the prefab slots.
				m_ActiveShips.Add(null);
			}
		}
	}
	
	private void TeleportInShips()
	{
		ProcessArray (new ProcessArrayItem(InstantiateShip));
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "Fleet Spawn Point.psd");
		Gizmos.color = Color.white;
		Gizmos.DrawRay(transform.position, transform.TransformDirection(Vector3.forward) * 10);
		Gizmos.color = Color.grey;
		Gizmos.DrawRay(transform.position, transform.TransformDirection(Vector3.up) * 2);
	}

	void OnDrawGizmosSelected()
	{
		ProcessArray(new ProcessArrayItem(DrawGizmo));
	}
	
	private void ProcessArray(ProcessArrayItem processArrayItem)
	{
		// How many ships do we have
		int shipCount = m_ReserveShipPrefabs.Length;
	
		// Get an array of the right size to try and contain those ships
		float width = Mathf.Floor(Mathf.Sqrt(shipCount));
		float height = Mathf.Floor(shipCount / width);
		
		// This is so we don't end up with a deformed array
		if (height * width < shipCount)
		{
			height++;
		}

		// This is to generate a centre point around which the array will be created.
		float left = (height - 1) * 0.5f;
		float up = (width - 1) * 0.5f;
		
		// And now create the ships
		int i = 0;
		for (float x = 0; x < width; x++)
		{
			 for (float y = 0; y < height; y++)
			 {
				// Each row bows forward along a half sine, with the middle of a row sitting
				// furthest ahead by up to one spacing.
				float ySinOffset = (height > 1) ? Mathf.Sin(y * Mathf.PI / (height - 1)) : 0;
				Vector3 rel = (new Vector3(y - left, x - up, ySinOffset)) * m_ArraySpacing;				
				Vector3 pos = transform.position + transform.rotation * rel;
				
				processArrayItem(i, pos);
				
				// Counting stops after the last ship, leaving the final row partly filled. With
				// zero prefabs the width is 0, so nothing is called.
				if (++i >= shipCount)
				{	
					break;
				}
			 }
		}
	}
	
	private void InstantiateShip(int index, Vector3 position)
	{
		if (m_ActiveShips[index] != null)
		{
			Offstage.PlaceOnstage((GameObject) m_ActiveShips[index], position, transform.rotation);
		}
	}
	
	private void DrawGizmo(int index, Vector3 position)
	{
		// And mark the ship's initial position
		Gizmos.DrawIcon(position, "Ship Spawn Point.psd");
		
		if (m_CameraPosition != null && index == m_ShipIndexToView)
		{
			Gizmos.color = Color.grey;
			Gizmos.DrawLine(m_CameraPosition.position, position);
		}
	}
	
	private void FindPosition(int index, Vector3 position)
	{
		if (index == m_ShipIndexToView)
		{
			m_PositionOfShipToView = position;
		}
	}
}
