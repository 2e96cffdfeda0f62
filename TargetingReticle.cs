/*
 * Places a text-mesh reticle over the point the player's nose is aiming at, and hides it while the
 * chase camera is reversed. Each frame the aim distance is the nearer of two values, capped at 80.
 * One is the attacking target, if it is within 5 degrees of forward. The other is a raycast hit.
 * The text shows one glyph when something lies closer than the cap and the other glyph otherwise.
 */
using UnityEngine;

public class TargetingReticle : MonoBehaviour
{
	public Camera m_Camera;
	/// <summary>
	/// Every layer except Ignore Raycast.
	/// </summary>
	public LayerMask m_LayerMask = ~(int)Layer.IgnoreRaycastBit;
	public float m_NearCutOff = 2.0f;
	
	TextMesh m_TextMesh;
	
	void Start()
	{
		m_TextMesh = (TextMesh) GetComponent(typeof(TextMesh));
	}
	
	void Update()
	{
		if (GlobalControls.mainCamera.isChaseModeReversed)
		{
			renderer.enabled = false;
		}
		else
		{
			renderer.enabled = true;
		
			GameObject player = GlobalControls.player;
			
			if (player)
			{
				Combatant playerCombatant = (Combatant) player.GetComponent(typeof(Combatant));
				Combatant target = playerCombatant.attackingTarget;
				
				Vector3 forward = player.transform.rotation * Vector3.forward;
				Vector3 origin = player.transform.position;
				
				float distance = float.PositiveInfinity;
				
				if (target)
				{
					Vector3 offset = target.transform.position - player.transform.position;
					float angle = Vector3.Angle(forward, offset);
					if (angle < 5.0f)
					{
						distance = offset.magnitude;
					}
				}
				
				RaycastHit hit;
				// The ray starts m_NearCutOff ahead, so anything nearer is ignored; the cut-off is
				// added back before comparing with the target distance.
				bool hasHit = Physics.Raycast(origin + forward * m_NearCutOff, forward, out hit, 80.0f, m_LayerMask.value);
				if (hasHit && (m_NearCutOff + hit.distance < distance))
				{
					distance = m_NearCutOff + hit.distance;
				}
				if (distance > 80.0f)
				{
					distance = 80.0f;
				}
				origin += forward * distance;
				
				m_TextMesh.text = (distance < 80.0f)? "B": "A";
				
				// Viewport coordinates run from 0 to 1, so subtracting 0.5 maps the screen centre
				// to x and y of 0, while z keeps the depth.
				transform.position = m_Camera.WorldToViewportPoint(origin) - new Vector3(0.5f, 0.5f, 0);
			}
		}
	}
}
