/// Provide methods for calculating the intersection of rays
/// with various shapes, such as spheres and planes.
[UnityEngine.AddComponentMenu("Utilities/Intersection")]
public class Intersection : UnityEngine.MonoBehaviour
{
	/// Given a ray defined by an origin and a direction and a sphere defined
	/// by a centre and a radius, calculate the intersection point of the ray
	/// with the sphere.
	/// If the ray hits, true is returned and the point stored in intersectionPoint.
	/// If the ray misses, false is returned and intersectionPoint is set
	/// to UnityEngine.Vector3.zero. 
	public static bool RayWithSphere(UnityEngine.Vector3 rayOrigin, UnityEngine.Vector3 rayDirection,
		UnityEngine.Vector3 sphereCentre, float sphereRadius, out UnityEngine.Vector3 intersectionPoint)
	{
		// At^2 + Bt + C = 0
		float A = UnityEngine.Vector3.Dot(rayDirection, rayDirection);
		// The quadratic terms are built from the origin relative to the sphere's centre, so the
		// roots come out as distances along rayDirection in units of its length.
		UnityEngine.Vector3 relativeOrigin = rayOrigin - sphereCentre;
		float B = 2.0F * UnityEngine.Vector3.Dot(rayDirection, relativeOrigin);
		float C = UnityEngine.Vector3.Dot(relativeOrigin, relativeOrigin) - (sphereRadius * sphereRadius);
		// calculate the discriminant to see if intersections are possible
		float D = (B * B) - (4F * A * C);
		// A negative discriminant means the quadratic has no real roots, so the line never meets
		// the sphere.
		if (D < 0.0F) {
			intersectionPoint = UnityEngine.Vector3.zero;
			return false;
		}
		float DSqrRoot = UnityEngine.Mathf.Sqrt(D);
		float Q;
		// Q takes the sign of -B so that -B and the root are added rather than subtracted,
		// avoiding cancellation between near-equal values. For A=1, B=-6, C=5: D=16, Q=(6+4)/2=5,
		// t1=5/1=5, t2=5/5=1.
		if (B < 0.0F) {
			Q = (-B + DSqrRoot) / 2.0F;
		} else {
			Q = (-B - DSqrRoot) / 2.0F;
		}
		float t1 = Q / A;
		// The second root comes from the product of roots C/A, which equals Q/A times C/Q.
		float t2 = C / Q;
		// make sure t1 and t2 are ordered numercially
		if (t1 > t2) {
			// swap
			float tmp = t1;
			t1 = t2;
			t2 = tmp;
		}
		// we care about the nearest positive result
		if (t2 < 0.0f) {
			// both intersections are in the opposite direction from the ray
			intersectionPoint = UnityEngine.Vector3.zero;
			return false;
		}
		float t;
		// A negative t1 with a non-negative t2 means the origin lies between the two crossings, so
		// only the far one is ahead.
		if (t1 < 0.0f) {
			// only t2 is in the ray direction
			t = t2;
		} else {
			// both intersections were in the ray direction, so pick the nearest one
			t = t1;
		}
		// calculate the position of the intersection point given the distance (t)
		intersectionPoint = rayOrigin + (rayDirection * t);
		return true;
	}
}
