/*
 * Spawns fighters frozen at the launch points and parented to the bay, then three seconds later
 * releases them one per second, aims the main chase camera at the player and plays briefing
 * messages. The bay registers itself in GlobalControls; once StartDockingMode has run, a player
 * candidate entering the trigger is powered off, frozen, parented to the bay and victory is shown.
 */
using UnityEngine;
using System.Collections;

public class CarrierDockingBay : MonoBehaviour
{
	public GameObject[] m_FighterPrefabs;
	public Vector3[] m_LaunchPoints;
	public Vector3 m_LaunchVector;
	public Vector3 m_UpVector;
	
	public BoxCollider m_DockingTrigger;
	public Vector3[] m_CapturePath;
	
	bool m_IsInDockingMode;
	
	ArrayList m_Fighters = new ArrayList();
	
	void  Start ()
	{
		GlobalControls.carrierDockingBay = this;
		
		// Prefabs pair with launch points by index; prefabs beyond the number of points are not
		// spawned.
		int i = 0;
		foreach (GameObject g in m_FighterPrefabs) {
			if (i < m_LaunchPoints.Length) {
				GameObject fighter = Instantiate(g, transform.TransformPoint(m_LaunchPoints[i]),
					Quaternion.LookRotation(transform.TransformDirection(m_LaunchVector),
						transform.TransformDirection(m_UpVector))) as GameObject;
				
				// Parked fighters move with the bay and take part in no collisions until launch.
				fighter.rigidbody.isKinematic = true;	
				fighter.rigidbody.detectCollisions = false;
				fighter.transform.parent = transform;
				
				m_Fighters.Add(fighter);
				
				i++;
			} else {
				break;
			}
		}
		
		Invoke("OnLaunchSquadron", 3.0f);
	}
	
	void  OnTriggerEnter ( Collider other  )
	{
		if (m_IsInDockingMode) {
			// Looked up on the root, so any child collider of the player counts.
			PlayerCandidate player = other.transform.root.GetComponent(typeof(PlayerCandidate)) as PlayerCandidate;
			if (player) {
				player.SendMessage("OnPowerOff", SendMessageOptions.DontRequireReceiver);
			
				player.rigidbody.isKinematic = true;	
				player.rigidbody.detectCollisions = false;
				// Parenting the frozen player makes it ride with the carrier.
				player.transform.parent = transform;
				
				GlobalControls.scoreKeeper.ShowVictoryCondition();
			}
		}
	}
	
	void  OnLaunchSquadron ()
	{
		StartCoroutine( "LaunchSquadron" );
	}
	
	void  OnMoveOffstage ()
	{
		enabled = false;
	}
	
	void  OnMoveOnstage ()
	{
		enabled = true;
	}
	
	void  OnDrawGizmosSelected ()
	{
		foreach (Vector3 v in m_LaunchPoints) {
			Vector3 wv = transform.TransformPoint(v);
			
			Gizmos.DrawIcon(wv, "Dock.psd");
			
			Gizmos.color = Color.white;
			Gizmos.DrawRay(wv, transform.TransformDirection(m_LaunchVector)*10);
			
			Gizmos.color = Color.grey;
			Gizmos.DrawRay(wv, transform.TransformDirection(m_UpVector)*2);
		}
		
		int s = m_CapturePath.Length;
		
		for (int i=0; i<s; i++) {
			Vector3 wv = transform.TransformPoint(m_CapturePath[i]);
			
			Gizmos.DrawIcon(wv, "Waypoint.psd");
			// Each waypoint is joined to the next; the last has no outgoing line.
			if (i < s-1) {
				Gizmos.color = Color.green;
				Gizmos.DrawLine(wv, transform.TransformPoint(m_CapturePath[i+1]));
			}
		}
	}
	
	public void StartDockingMode()
	{
		GlobalControls.narrator.AddMessage("Phoenix: squadron, return for docking.");
		m_IsInDockingMode = true;
	}
	
	IEnumerator  LaunchSquadron ()
	{
		GlobalControls.narrator.AddMessage("Phoenix: strike squad reporting, launching fighters.");
		
		foreach (GameObject g in m_Fighters) {
			// Destroyed fighters are skipped, yet the one-second wait still runs for them.
			if (g) {
				g.transform.parent = null;
				g.rigidbody.isKinematic = false;
				g.rigidbody.detectCollisions = true;
				// Physics is restored and the fighter unparented before it is told to power on and
				// launch.
				g.BroadcastMessage("OnPowerOn");
				g.SendMessage("Launch", SendMessageOptions.DontRequireReceiver);
			}
			
			yield return new WaitForSeconds(1.0f);
		}
		
		ChaseCamera camera = GlobalControls.mainCamera;
		
		// GlobalControls.player must be set by this point.
		camera.target = GlobalControls.player.transform;
		camera.targetOffset = new Vector3(0.0f, 1.0f, 0.0f);
		camera.localOffset = new Vector3(0.0f, 1.0f, -1.5f);
		
		// Briefing lines follow four seconds after the camera switch, then two seconds apart.
		yield return new WaitForSeconds(4.0f);
		
		GlobalControls.narrator.AddMessage("Phoenix: all units, focus attacks on leviathan systems.");
		yield return new WaitForSeconds(2.0f);
		GlobalControls.narrator.AddMessage("Phoenix: do not be distracted by fighter support or defenses.");
		yield return new WaitForSeconds(2.0f);
		GlobalControls.narrator.AddMessage("Phoenix: we will highlight weak points on your HUD as we identify them.");
	}
}
