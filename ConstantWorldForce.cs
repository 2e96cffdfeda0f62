using UnityEngine;

public class ConstantWorldForce : MonoBehaviour
{
	public Vector3 m_Force;
	
	void FixedUpdate()
	{
		// Just apply the force to the rigidbody
		rigidbody.AddForce(m_Force);
	}
}
