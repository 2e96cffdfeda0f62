using UnityEngine;

public class Navigation: MonoBehaviour
{

	public static GameObject[] FindNavigationZones ()
	{
		return GameObject.FindGameObjectsWithTag ("Navigation Zone");
	}

	/// <summary>
	/// Returns a vector pointing from the zone's lengthwise axis toward the caller. Its length is
	/// the distance to that axis. Colliders that are not boxes give zero.
	/// </summary>
	public static Vector3 GetEscapeVectorForNavigationZone (Vector3 myCurrentPosition, Collider navigationZone)
	{
		Vector3 escapeDirection = Vector3.zero;
		
		BoxCollider box = navigationZone as BoxCollider;
		if (box)
		{
			Vector3 zoneCenter = box.transform.position + box.transform.rotation * box.center;
			// Half the box's depth along its rotated local z, used to find the two ends of the
			// axis.
			Vector3 halfLength = box.transform.rotation * Vector3.forward * box.size.z * 0.5f;
			
			// The two end points straddle the zone center.
			Vector3 nearestPoint = Mathfx.NearestPointStrict(zoneCenter + halfLength, zoneCenter - halfLength, myCurrentPosition);
			
			escapeDirection = myCurrentPosition - nearestPoint;
		}
		
		return escapeDirection;
	}

}
