/*
 * Launches waves of enemy ships from its launchers. Every m_ThoughtDelay seconds it checks that
 * ships remain, at most one of its ships is in action and the player is within 300 units. It then
 * sends OnLaunch with the ship prefab to each launcher in turn, m_LaunchDelay seconds apart.
 */
using UnityEngine;
using System.Collections;

public class LaunchController : MonoBehaviour {
	public GameObject m_ShipPrefab;
	public int m_ShipsRemaining = 10;
	public Launcher[] m_Launchers;
	public float m_LaunchDelay = 2.0f;
	public float m_ThoughtDelay = 3.0f;
	
	// Counters not exposed.
	private int m_ShipsStillToBeLaunched;
	private int m_ShipsInAction; // Does not include player
	
	private void Start() {
		StartCoroutine("Think");
	}
	
	private void OnMoveOffstage() {
		enabled = false;
	}

	private void OnMoveOnstage() {
		enabled = true;
	}
	
	private IEnumerator Think() {
		while (true) {
			yield return new WaitForSeconds(m_ThoughtDelay);
			// m_ShipsInAction counts only ships from this controller, and ShipLost lowers it.
			// Offstage the controller is disabled and launches nothing until it is back.
			if (enabled && m_ShipsRemaining > 0 && m_ShipsInAction <= 1) {
				GameObject player = GlobalControls.player;
				if (player != null) {
					if ((transform.position - player.transform.position).magnitude < 300) {
						GlobalControls.narrator.AddMessage("WARNING: Enemy fighters launching", Narrator.Style.Status);
						m_ShipsStillToBeLaunched = m_Launchers.Length;
						StartCoroutine("OnLaunch");
						// Waiting the length of the whole wave keeps Think from starting another
						// wave on top of it.
						yield return new WaitForSeconds(m_Launchers.Length * m_LaunchDelay);
					}
				}
			}
		}
	}
	
	private IEnumerator OnLaunch() {
		for (int i = 0; i < m_Launchers.Length; i++) {
			// A wave stops early once the stock runs out, e.g. 3 ships left with 4 launchers
			// launches 3.
			if (m_ShipsRemaining > 0) {
				m_Launchers[i].SendMessage("OnLaunch", m_ShipPrefab);
				m_ShipsInAction++;
				m_ShipsRemaining--;
				yield return new WaitForSeconds(m_LaunchDelay);
			}
			else {
				yield break;
			}
		}
	}
	
	public void ShipLost() {
		m_ShipsInAction--;
	}
}
