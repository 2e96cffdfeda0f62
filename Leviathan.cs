/*
 * Tracks a large ship's subsystems and counts the critical ones. Once at least one critical
 * subsystem has registered and the count falls to zero, it starts particle emission after a second
 * and broadcasts OnDestroyed five seconds after that. Start passes its faction down to all
 * children.
 */
using UnityEngine;
using System.Collections;

public class Leviathan : MonoBehaviour {
	public Combatant.Faction m_Faction;
	
	private ArrayList m_Subsystems = new ArrayList();
	private int m_NumCriticalSubsystems;
	private bool m_HasCriticalSubsystems;
	
	private void Start() {
		BroadcastMessage("OnSetFaction", m_Faction, SendMessageOptions.DontRequireReceiver);
	}
	
	private void Update() {
		if (m_NumCriticalSubsystems == 0 && m_HasCriticalSubsystems) {
			Invoke("CountdownToExplosion", 1f);
			// Clearing the flag means the countdown starts only once.
			m_HasCriticalSubsystems = false;
		}
	}
	
	public void AddSubsystem(Subsystem subsystem) {
		if (subsystem == null) Debug.Log("Leviathan.AddSubsystem(): tried to add a null reference to m_Subsystems.");
		else {
			m_Subsystems.Add(subsystem);
			if (subsystem.isCritical) {
				m_NumCriticalSubsystems++;
				m_HasCriticalSubsystems = true;
			}
		}
	}
	
	public void RemoveSubsystem(Subsystem subsystem) {
		m_Subsystems.Remove(subsystem);
		if (subsystem.isCritical) {
			m_NumCriticalSubsystems--;
		}
	}
	
	private void CountdownToExplosion() {
		if (particleEmitter) particleEmitter.emit = true;
		Invoke("Explode", 5f);
	}
	
	private void Explode() {
		BroadcastMessage("OnDestroyed", null, SendMessageOptions.DontRequireReceiver);
	}
}
