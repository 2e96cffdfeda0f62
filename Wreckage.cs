/// Script attached to ship prefabs and responsible for leading them in death.
public class Wreckage : UnityEngine.MonoBehaviour
{
	/// Set the projected velocity for the wreckage.
	/// This acts on each rigidbody in the wreckage.
	public UnityEngine.Vector3 velocity
	{
		set
		{
			// Only direct children are visited, and only those with a rigidbody get the change.
			// VelocityChange ignores each part's mass.
			foreach (UnityEngine.Transform onePart in transform) {
				if (onePart.rigidbody) {
					onePart.rigidbody.AddForce(value, UnityEngine.ForceMode.VelocityChange);
				}
			}
		}
	}
	
	/// Once each component part of the wreckage has been set up correctly,
	/// we need to set off the explosion charges that hold them together.
	private System.Collections.IEnumerator Start()
	{
		yield return new UnityEngine.WaitForSeconds(m_DetachDelay);
		foreach (UnityEngine.Transform onePart in transform) {
			UnityEngine.Joint joint = (UnityEngine.Joint)onePart.GetComponent(typeof(UnityEngine.Joint));
			// About half of the joints are removed, each after a random delay under one second, so
			// parts break off at staggered times.
			if (joint && UnityEngine.Random.value < 0.5f) {
				UnityEngine.Object.Destroy(joint, UnityEngine.Random.value);
			}
		}
		// This runs after the joint removals are scheduled, and children keep their world
		// positions as they become roots.
		transform.DetachChildren();
	}
	
	/// How long to wait before the parts of the wreckage are broken apart.
	public float m_DetachDelay = 0.1f;
	
	/// The principle part of the wreckage is the Gameobject the script is attached to.
	/// This method returns that part's transform.
	public UnityEngine.Transform principlePart
	{
		get
		{
			return m_PrinciplePart;
		}
	}
	/// This is the principle part of the wreckage.
	public UnityEngine.Transform m_PrinciplePart;	
}
