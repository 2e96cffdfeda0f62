/// Each waypoint stores a reference to its previous and next waypoints.
public class Waypoint : UnityEngine.MonoBehaviour
{
	/// The Waypoint that preceeds this waypoint in a chain of waypoints.
	public Waypoint m_PreviousWaypoint;
	/// The Waypoint that follows this waypoint in a chain of waypoints.
	public Waypoint m_NextWaypoint;
	
	/// The different kinds of waypoint.
	public enum Kind
	{
		/// An ordinary waypoint, such as marking a way through an asteroid
		/// field or canyon.
		Waypoint,
		/// A Dock waypoint
		Dock
	}
	
	/// What kind of waypoint this is.
	public Kind m_Kind;
	
	/// The up direction at this point. This is used to define an up direction
	/// when flying between two waypoints. Craft are not permitted to pitch,
	/// so this direction defines a sort of longitudinal axis for any ship
	/// such as a capship, which may "fly belly up" if turning between nodes.
	public UnityEngine.Vector3 m_UpVector;
	
	/// The Waypoint that preceeds this waypoint in a chain of waypoints.
	/// This is the read-only equivalent of the 'm_PreviousWaypoint' variable.
	public Waypoint previous
	{
		get
		{
			return m_PreviousWaypoint;
		}
	}
	/// The Waypoint that follows this waypoint in a chain of waypoints.
	/// This is the read-only equivalent of the 'm_NextWaypoint' variable.
	public Waypoint next
	{
		get
		{
			return m_NextWaypoint;
		}
	}
	
	/// We set our tag to ensure that we are
	/// always tagged as a waypoint.
	private void Awake()
	{
		// The tag must exist in the project's tag list, or assigning it throws.
		gameObject.tag = "Waypoint";
	}
	
	/// Draw the icon for our waypoint type
	/// and draw arrows indicating the flow of waypoints.
	private void OnDrawGizmos()
	{
		switch (m_Kind) {
		case Kind.Waypoint:
			// draw the spherical icon for a waypoint
			UnityEngine.Gizmos.DrawIcon(
				transform.position,
				"Waypoint.psd"
			);
			break;
		case Kind.Dock:
			// draw the spherical icon for a dock waypoint
			UnityEngine.Gizmos.DrawIcon(
				transform.position,
				"Dock.psd"
			);
			break;
		}
		
		if (m_PreviousWaypoint) {
			// draw a red ray pointing to the previous waypoint
			UnityEngine.Gizmos.color = UnityEngine.Color.red;
			UnityEngine.Gizmos.DrawRay(
				transform.position,
				(m_PreviousWaypoint.transform.position - transform.position) * 0.45f
			);
		}
		
		if (m_NextWaypoint) {
			// draw a green ray pointing at the next waypoint
			UnityEngine.Gizmos.color = UnityEngine.Color.green;
			UnityEngine.Gizmos.DrawRay(
				transform.position,
				(m_NextWaypoint.transform.position - transform.position) * 0.45f
			);
		}
		
		// draw a yellow ray indicating the direction of the up vector
		UnityEngine.Gizmos.color = UnityEngine.Color.yellow;
		// m_UpVector is not normalised, so its length changes the drawn length.
		UnityEngine.Gizmos.DrawRay(
			transform.position,
			m_UpVector * 5.0f
		);
	}
	
	/// Context menu command that inserts a waypoint after this one.
	[UnityEngine.ContextMenu("Insert Waypoint After")]
	public void InsertWaypointAfter()
	{
		// The new waypoint starts at this one's position and parent; the user moves it afterwards.
		UnityEngine.GameObject gameObject = new UnityEngine.GameObject("Waypoint");
		Waypoint waypoint = (gameObject.AddComponent(typeof(Waypoint)) as Waypoint);
		waypoint.transform.parent = transform.parent;
		waypoint.transform.position = transform.position;
		waypoint.m_PreviousWaypoint = this;
		// This must read the old next link before it is overwritten below.
		waypoint.m_NextWaypoint = m_NextWaypoint;
		// The old successor must point back at the new waypoint, or the chain's back links skip
		// it.
		if (m_NextWaypoint) {
			m_NextWaypoint.m_PreviousWaypoint = waypoint;
		}
		// This comes last because the steps above still need the old value.
		m_NextWaypoint = waypoint;
	}
}
