using UnityEngine;

public class Offstage : MonoBehaviour
{
	// Each call to PlaceOffstage or InstantiatePrefab adds m_NextOffset to m_CurrentOffset,
	// thus spacing out otherwise-identical copies of what may be the same Objects.
	public Vector3 m_CurrentOffset;
	public Vector3 m_NextOffset;
	
	/// <summary>
	/// Single shared parking spot; the static methods need an Awake to have run first.
	/// </summary>
	static Offstage s_Instance;
	
	private void Awake ()
	{
		// A second instance replaces the first, so later placements use the newer position.
		if (s_Instance != null)
		{
			Debug.Log ("WARNING: More than one instance of Offstage!");
		}
		s_Instance = this;
	}
	
	// When the application is quitting, let go of the parent pointer.  Otherwise, Unity
	// can shut down before all the children's OnDestroy functions have finished.
	private void OnApplicationQuit ()
	{
		s_Instance = null;
	}

	public static GameObject InstantiatePrefab (GameObject prefab)
	{
		// Spawned at the current parking slot so new copies do not overlap earlier ones.
		GameObject go = (GameObject)Instantiate (prefab, s_Instance.transform.position + s_Instance.m_CurrentOffset, Quaternion.identity);
		// Receivers get OnMoveOffstage before parenting and before the offset advances.
		go.BroadcastMessage ("OnMoveOffstage", SendMessageOptions.DontRequireReceiver);
		go.transform.parent = s_Instance.transform;
		s_Instance.NextOffset ();
		return go;
	}

	public static void PlaceOffstage (GameObject objectToHide)
	{
		objectToHide.BroadcastMessage ("OnMoveOffstage", SendMessageOptions.DontRequireReceiver);
		objectToHide.transform.position = s_Instance.transform.position + s_Instance.m_CurrentOffset;
		objectToHide.transform.rotation = Quaternion.identity;
		objectToHide.transform.parent = s_Instance.transform;
		s_Instance.NextOffset ();
	}

	public static void PlaceOnstage (GameObject objectToShow, Vector3 position, Quaternion rotation)
	{
		// Detached first so the world position and rotation set next are not relative to the
		// parking parent.
		objectToShow.transform.parent = null;
		objectToShow.transform.position = position;
		objectToShow.transform.rotation = rotation;
		// Notified last, after the object is already at its onstage pose.
		objectToShow.BroadcastMessage ("OnMoveOnstage", SendMessageOptions.DontRequireReceiver);
	}

	private void NextOffset ()
	{
		m_CurrentOffset += m_NextOffset;
	}

}
