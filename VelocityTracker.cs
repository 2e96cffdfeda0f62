/// Calculate a simple approximation of instantaneous velocity by comparing
/// the spatial difference between the positions of this object over time.
public class VelocityTracker : UnityEngine.MonoBehaviour
{
	/// The velocity of this object: read-only
	public UnityEngine.Vector3 velocity
	{
		get
		{
			return m_PositionDelta;
		}
	}
	
	/// The position of this object during the previous physics frame.
	private UnityEngine.Vector3 m_PreviousPosition;
	/// The change from the previous position to the current position.
	private UnityEngine.Vector3 m_PositionDelta;
	
	/// Register with this GameObject's Combatant component
	/// so that the velocity can be accessed easily.
	private void Start()
	{
		// Without a Combatant the delta is still tracked but nothing is told about this tracker.
		Combatant combatant = (GetComponent(typeof(Combatant)) as Combatant);
		if (combatant) {
			combatant.velocityTracker = this;
		}
		m_PreviousPosition = transform.position;
	}
	
	/// Calculate the position difference over the last physics frame.
	private void FixedUpdate()
	{
		// This is a displacement per fixed step, not per second, since it is never divided by the
		// step time.
		m_PositionDelta = transform.position - m_PreviousPosition;
		m_PreviousPosition = transform.position;
	}
}
