/*
 * Spawns a ship here facing its first waypoint, with up taken as m_UpVector rotated by the
 * launcher. Each launch gives the ship a PilotInterceptor, adding one if none exists, set to
 * launching with the waypoint and controller. It also passes on the launcher's faction and powers
 * the ship on. Launches come from Start's two-shot schedule when a prefab is set, from OnLaunch
 * messages, and from Update when relaunch is on and the last ship is gone.
 */
using UnityEngine;
using System.Collections;

public class Launcher : MonoBehaviour {
	public LaunchController m_LaunchController;
	public GameObject m_ShipPrefab;
	public Waypoint m_FirstWaypoint;
	public Vector3 m_UpVector;
	public bool m_RelaunchAutomatically;
	public Transform m_CameraStation;
	
	private Camera m_MainCamera;
	private Combatant.Faction m_Faction;
	private GameObject m_LastLaunchedShip;
	private bool m_LaunchedSomethingAlready;
	
	public GameObject lastLaunchedShip {
		get {
			return m_LastLaunchedShip;
		}
	}
	
	private void Start() {
		m_MainCamera = GameObject.FindGameObjectWithTag("MainCamera").camera;
		if (m_ShipPrefab) {
			StartCoroutine("ScheduleLaunch");
		}
	}
	
	private void Update() {
		// Destroyed objects compare equal to null in Unity, so with relaunch on, a replacement
		// spawns once the last ship is destroyed. m_LaunchedSomethingAlready stops this before the
		// first launch.
		if (m_LaunchedSomethingAlready && m_RelaunchAutomatically && m_LastLaunchedShip == null) {
			SendMessage("OnLaunch", m_ShipPrefab);
		}
	}
	
	private void OnMoveOffstage() {
		enabled = false;
	}

	private void OnMoveOnstage() {
		enabled = true;
	}
	
	private IEnumerator ScheduleLaunch() {
		// Two launches, each after a 2 second wait.
		for (int i = 0; i < 2; i++) {
			yield return new WaitForSeconds(2.0f);
			SendMessage("OnLaunch", m_ShipPrefab);
		}
	}
	
	public GameObject OnLaunch(GameObject shipPrefabToLaunch) {
		if (shipPrefabToLaunch) {
			m_LastLaunchedShip = (GameObject) Instantiate(shipPrefabToLaunch, transform.position, Quaternion.LookRotation(m_FirstWaypoint.transform.position - transform.position, transform.rotation * m_UpVector));
			PilotInterceptor pilot = m_LastLaunchedShip.GetComponent(typeof(PilotInterceptor)) as PilotInterceptor;
			if (pilot == null) {
				pilot = m_LastLaunchedShip.AddComponent(typeof(PilotInterceptor)) as PilotInterceptor;
			}
			pilot.action = PilotInterceptor.Action.Launching;
			pilot.waypoint = m_FirstWaypoint;
			pilot.launchController = m_LaunchController;
			Combatant combatant = m_LastLaunchedShip.GetComponent(typeof(Combatant)) as Combatant;
			if (combatant) {
				combatant.BroadcastMessage("OnSetFaction", m_Faction, SendMessageOptions.DontRequireReceiver);
			}
			m_LastLaunchedShip.BroadcastMessage("OnPowerOn");
			m_LaunchedSomethingAlready = true;
		}
		// With a null prefab nothing spawns, and the previous ship, or null, is returned.
		return m_LastLaunchedShip;
	}
	
	private void OnPlaceMainCamera() {
		m_MainCamera.transform.position = m_CameraStation.position;
		ChaseCamera chaseCamera = m_MainCamera.GetComponent(typeof(ChaseCamera)) as ChaseCamera;
		// Needs a ship to have been launched first.
		chaseCamera.target = m_LastLaunchedShip.transform;
		chaseCamera.useTargetUpVector = true;
	}
	
	private void OnSetFaction(Combatant.Faction newFaction) {
		m_Faction = newFaction;
	}
	
	private void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "Dock.psd");
		if (m_FirstWaypoint) {
			Gizmos.color = Color.yellow;
			Gizmos.DrawRay(transform.position, (m_FirstWaypoint.transform.position - transform.position) * 0.95f);
		}
		Gizmos.color = Color.grey;
		Gizmos.DrawRay(transform.position, transform.rotation * m_UpVector * 5.0f);
	}
}
