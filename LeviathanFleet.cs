/*
 * Spawns a ship through Offstage at start, waits m_Delay seconds, then drops it in through a
 * hyperspace tunnel created at this spawn point. InsertShip hands the ship's transform to the
 * tunnel before opening it as an exit, then asks it to close half a second later. The gizmos mark
 * the spawn point with a white forward ray of 10 units and a grey up ray of 2.
 */
using UnityEngine;
using System.Collections;

public class LeviathanFleet : MonoBehaviour
{
	public GameObject m_ShipPrefab;
	public GameObject m_HyperspaceTunnelPrefab;
	public float m_Delay;

	IEnumerator Start ()
	{
		m_Ship = (GameObject) Offstage.InstantiatePrefab (m_ShipPrefab);
		yield return new WaitForSeconds (m_Delay);
		StartCoroutine ("InsertShip");
	}

	void OnDrawGizmos ()
	{
		Gizmos.DrawIcon (transform.position, "Ship Spawn Point.psd");
		Gizmos.color = Color.white;
		Gizmos.DrawRay (transform.position, transform.TransformDirection (Vector3.forward) * 10);
		Gizmos.color = Color.grey;
		Gizmos.DrawRay (transform.position, transform.TransformDirection (Vector3.up) * 2);
	}
	
	void OnDrawGizmosSelected ()
	{
		if (m_ShipPrefab)
		{
			BoundingBoxDisplay.DrawBounds (transform, m_ShipPrefab.transform);
		}
	}
	
	IEnumerator InsertShip ()
	{
		GameObject tunnel;
		LeviathanHyperspace hyperspace;
		
		// Create a hyperspace tunnel to drop the ship out of
		tunnel = (GameObject)
			Instantiate (m_HyperspaceTunnelPrefab, transform.position, transform.rotation);
		hyperspace = (LeviathanHyperspace)tunnel.GetComponent (typeof (LeviathanHyperspace));
		hyperspace.leviathan = m_Ship.transform;
		hyperspace.OpenExitTunnel ();
		
		// Wait for ship to pop out
		yield return new WaitForSeconds (0.5f);
		
		// Close the tunnel
		hyperspace.CloseTunnel ();
	}
	
	private GameObject m_Ship;
}
