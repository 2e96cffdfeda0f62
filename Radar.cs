/*
 * Draws a radar overlay with immediate-mode GL after the radar camera renders. Each combatant
 * registered with AddTarget gets a tile marker at its projected screen position when it lies
 * inside the radar circle and ahead of the radar centre. Otherwise it gets a pointer on the
 * circle's rim. Visible subsystems within 100 units get markers if they have no group or their
 * group is unlocked. The last-hit objective gets a flashing marker or pointer. All graphics are
 * cells of one texture atlas, m_TilesWide by m_TilesHigh. FlashTimer toggles a shared flag every
 * 0.1 s that drives both flashes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Radar : MonoBehaviour
{
	public Transform m_RadarCentre;
	public Camera m_MainCamera;
	public Material m_MarkerMaterial;
	public Material m_PointerMaterial;
    public int m_TilesWide = 1;
    public int m_TilesHigh = 1;
	
	/// <summary>
	/// Radius of the radar circle in marker space, where the screen's height spans -0.5 to 0.5;
	/// squared marker lengths are compared with its square.
	/// </summary>
	private const float kRadius = 0.4825f;

    /// <summary>
    /// Fraction of the atlas width and height covered by one tile, set in Start.
    /// </summary>
    private float m_TileWidth;
    private float m_TileHeight;
    private List<Combatant> m_Targets = new List<Combatant>();
	private Combatant m_Target;
    private Combatant m_LastHitTarget;
    private Transform m_LastHitObjective;
	private bool m_TargetMarkerFlash = false;
	private Matrix4x4 m_ProjectionMatrix;
	private float m_AspectRatio;

	public Combatant target { get { return m_Target; } set { m_Target = value; } }
    public Combatant lastHitTarget { get { return m_LastHitTarget; } set { m_LastHitTarget = value; } }
    public Transform lastHitObjective { get { return m_LastHitObjective; } set { m_LastHitObjective = value; } }

	private void Start()
	{
		// The aspect ratio and projection are set before the first render, since GetMarkerPosition
		// and OnPostRender rely on them.
		RecalculateProjection();

	    // calculate the UV coordinates of the tile
        m_TileWidth = 1.0f / m_TilesWide;
        m_TileHeight = 1.0f / m_TilesHigh;

		StartCoroutine("FlashTimer");
	}

	private void Update()
	{
	    GameObject player = GlobalControls.player;
		// The radar camera is switched off while the player is dead or the main camera follows
		// something else, which also stops OnPostRender.
		camera.enabled = player != null && GlobalControls.mainCamera.target == player.transform;
	}
	
	// we have to do rendering in OnPostRender, since it's a full-screen camera and we want it on top of everything else

	private void OnPostRender()
	{
	    GameObject player = GlobalControls.player;
        if (player == null)
        {    
            return;
        }
        
	    // Scales x by 2/aspect and y by 2, so marker space from -aspect/2..aspect/2 and -0.5..0.5
	    // fills the clip range -1..1.
	    GL.LoadProjectionMatrix(m_ProjectionMatrix);

        foreach (Combatant combatant in m_Targets)
	    {
	        // don't want to display ourselves
            if (combatant && combatant.gameObject != player)
            {
                // Tile 5 marks the locked target; others use 0 for friendly and 4 for any other
                // faction.
                int tile = 5;
                if (combatant != m_Target)
                {
                    tile = combatant.faction == Combatant.Faction.Friendly ? 0 : 4;
                }

                // Direction in the radar centre's local axes; positive z means ahead of it.
                Vector3 direction = m_RadarCentre.InverseTransformDirection(combatant.transform.position - m_RadarCentre.position);
                Vector3 directionNormalized = direction.normalized;

                Color color;
                // The flag is off half the time, so the last-hit target blinks on and off every
                // 0.1 s.
                if (m_TargetMarkerFlash && combatant == m_LastHitTarget)
                {
                    // flashing
                    color = Color.clear;
                }
                else if (combatant.attackingTarget != null && combatant.attackingTarget.gameObject == player)
                {
                    // attack
                    color = new Color(1.0f, 0.3f, 0.3f);
                }
                else
                {
                    // normal
                    color = Color.white;
                }

                m_MarkerMaterial.SetPass(0);
                Vector3 markerPosition = GetMarkerPosition(combatant.transform);

                // In debug mode a small quad for tile 8 plus the AI state index is drawn just
                // below the marker.
                if (GlobalControls.debugMode && directionNormalized.z > 0.0f)
                {
                    GL.Color(Color.white);
                    GL.Begin(GL.QUADS);
                    DrawQuad(8 + combatant.m_DebugAIStateIndex, markerPosition + new Vector3(0.0f, -0.035f, 0.0f), 0.015f);
                    GL.End();
                }

                // Example: on a 16:9 screen a ship at viewport x 0.9 gives a marker x of 0.4 *
                // 1.778 ≈ 0.711, beyond 0.4825, so it gets a pointer instead.
                if (markerPosition.sqrMagnitude < (kRadius * kRadius) && directionNormalized.z > 0.0f)
                {
                    GL.Color(color);
                    GL.Begin(GL.QUADS);
                    DrawQuad(tile, markerPosition, 0.03f);
                    GL.End();
                }
                else
                {
                    // enemy ship is outside the radar -- draw an enemy pointer
                    tile = combatant.faction == Combatant.Faction.Friendly ? 0 : 4;

                    m_PointerMaterial.SetPass(0);
                    GL.Begin(GL.QUADS);
                    DrawPointer(tile, directionNormalized, color);
                    GL.End();
                }
			}
		}
		
		Subsystem[] subsystems = Subsystem.GetSubsystemsInRangeOfPoint(m_RadarCentre.position, 100.0f);
		foreach (Subsystem subsystem in subsystems)
		{
			// A subsystem qualifies if it has no group or its group is unlocked.
			if (subsystem.group == null || (subsystem.group != null && subsystem.group.isUnlocked) )
			{
				if (subsystem.isVisibleOnRadar)
				{
		            // draw everything else -- subsystems
                    Vector3 subsystemDirection = m_RadarCentre.InverseTransformDirection(subsystem.transform.position - m_RadarCentre.position);
		            Vector3 subsystemDirectionNormalized = subsystemDirection.normalized;
		            
		            Vector3 subsystemMarkerPosition = GetMarkerPosition(subsystem.transform);
		            if (subsystemMarkerPosition.sqrMagnitude < (kRadius * kRadius) && subsystemDirectionNormalized.z > 0.0f)
		            {
				        // draw marker
				        m_MarkerMaterial.SetPass(0);
				        GL.Begin(GL.QUADS);
				        GL.Color(Color.white);
				        DrawQuad(6, subsystemMarkerPosition, 0.03f);
				        GL.End();	            
		            }
				}
			}
		}
		
		// flashing objective pointer
		if (m_LastHitObjective != null && m_TargetMarkerFlash)
		{
		    Vector3 objectiveDirection = m_RadarCentre.InverseTransformDirection(m_LastHitObjective.position - m_RadarCentre.position);
		    Vector3 objectiveDirectionNormalized = objectiveDirection.normalized;
		    
		    Vector3 objectiveMarkerPosition = GetMarkerPosition(m_LastHitObjective);
		    // Unlike combatants, an objective outside the circle gets a pointer whether it is
		    // ahead or behind; tile 10 is its pointer graphic.
		    if (objectiveMarkerPosition.sqrMagnitude >= (kRadius * kRadius))
		    {
		        // we want to draw a pointer
		        m_PointerMaterial.SetPass(0);
		        GL.Begin(GL.QUADS);
		        DrawPointer(10, objectiveDirectionNormalized, Color.white);
		        GL.End();
		    }
		    else
		    {
		        // marker
		        if (objectiveDirectionNormalized.z > 0.0f)
		        {
			        // draw marker
			        m_MarkerMaterial.SetPass(0);
			        GL.Begin(GL.QUADS);
			        GL.Color(Color.white);
			        DrawQuad(6, objectiveMarkerPosition, 0.03f);
			        GL.End();
				}
			}
		}
	}

    private void OnApplicationPause()
    {
        // Refreshes aspect ratio and projection whenever the application pauses or resumes.
        RecalculateProjection();
    }

	private void OnDrawGizmos()
    {
        if (m_Target)
        {
            Gizmos.DrawIcon(m_Target.transform.position, "Target Lock.psd");
        }
    }

	IEnumerator FlashTimer()
	{
		// Runs for the component's lifetime, giving a 0.2 s on/off cycle.
		while (true)
		{
			m_TargetMarkerFlash = !m_TargetMarkerFlash;
			yield return new WaitForSeconds(0.1f);
		}
	}


    public void AddTarget(Combatant target)
    {
        m_Targets.Add(target);
    }

    public void RemoveTarget(Combatant target)
    {
        m_Targets.Remove(target);
    }
	
	/// <summary>
	/// Emits one quad centred on position with half-width size and one atlas tile as its texture;
	/// callers wrap it in GL.Begin(GL.QUADS) and GL.End.
	/// </summary>
	private void DrawQuad(int tileIndex, Vector3 position, float size)
	{
	    // calculate the UV coordinates of the tile
	    float minU = (tileIndex % m_TilesWide) * m_TileWidth;
	    // Tiles are numbered row by row: with m_TilesWide = 4, tile 5 is column 1 of row 1, so
	    // minU = 0.25 and minV = one tile height.
	    float minV = (tileIndex / m_TilesWide) * m_TileHeight;
	    
		GL.TexCoord2(minU, minV);
		GL.Vertex3(position.x - size, position.y - size, position.z);

		GL.TexCoord2(minU, minV + m_TileHeight);
		GL.Vertex3(position.x - size, position.y + size, position.z);

		GL.TexCoord2(minU + m_TileWidth, minV + m_TileHeight);
		GL.Vertex3(position.x + size, position.y + size, position.z);

		GL.TexCoord2(minU + m_TileWidth, minV);
		GL.Vertex3(position.x + size, position.y - size, position.z);
	}

	private void DrawPointer(int tileIndex, Vector3 vector, Color colour)
	{
	    // calculate the UV coordinates of the tile
	    float minU = (tileIndex % m_TilesWide) * m_TileWidth;
	    float minV = (tileIndex / m_TilesWide) * m_TileHeight;

		const float borderRadius = kRadius;

		// Alpha fades as the target moves behind: z ≥ 0 gives cos(0) * 4 - 3 = 1, halved to 0.5; z
		// = -0.5 gives about 0.255; z = -1 gives cos(1) * 4 - 3 ≈ -0.84, clamped to 0.
		colour.a = Mathf.Clamp01(Mathf.Cos(Mathf.Clamp01(-vector.z)) * 4.0f - 3.0f) * 0.5f;
		GL.Color(colour);

		// Only the screen-plane components decide where on the rim the pointer sits.
		Vector3 flatvector = new Vector3(vector.x, vector.y, 0.0f);

		Vector3 vectornormalized = flatvector.normalized;
		// Sits just inside the rim, at 0.9955 of the radius.
		Vector3 center = vectornormalized * borderRadius * 0.9955f;
		Vector3 sideDirection = vectornormalized * 0.0085f;
		// wingDirection is sideDirection turned 90 degrees, so the quad is 4 * 0.0085 long along
		// the radial direction and 2 * 0.0085 wide across it.
		Vector3 wingDirection = new Vector3(-sideDirection.y, sideDirection.x);
		Vector3 wing0Position = -sideDirection * 2 - wingDirection;
		Vector3 wing1Position = sideDirection * 2 - wingDirection;
		Vector3 wing2Position = sideDirection * 2 + wingDirection;
		Vector3 wing3Position = -sideDirection * 2 + wingDirection;
		Vector3 vert0Position = center + wing0Position;
		Vector3 vert1Position = center + wing1Position;
		Vector3 vert2Position = center + wing2Position;
		Vector3 vert3Position = center + wing3Position;

		GL.TexCoord2(minU, minV);
		GL.Vertex3(vert3Position.x, vert3Position.y, vert3Position.z);

		GL.TexCoord2(minU, minV + m_TileHeight);
		GL.Vertex3(vert2Position.x, vert2Position.y, vert2Position.z);

		GL.TexCoord2(minU + m_TileWidth, minV + m_TileHeight);
		GL.Vertex3(vert1Position.x, vert1Position.y, vert1Position.z);

		GL.TexCoord2(minU + m_TileWidth, minV);
		GL.Vertex3(vert0Position.x, vert0Position.y, vert0Position.z);
	}

	private Vector3 GetMarkerPosition(Transform target)
	{
		Vector3 viewportPoint = m_MainCamera.WorldToViewportPoint(target.position);
		// Viewport coordinates run 0 to 1; subtracting 0.5 centres them and multiplying x by the
		// aspect keeps units square, so the screen centre maps to (0, 0).
		Vector3 markerPosition = new Vector3((viewportPoint.x - 0.5f) * m_AspectRatio, viewportPoint.y - 0.5f, 0.0f);
		return markerPosition;
	}

	private void RecalculateProjection()
	{
		m_AspectRatio = (float)Screen.width / (float)Screen.height;
		m_ProjectionMatrix = Matrix4x4.Scale(new Vector3(1.0f / m_AspectRatio * 2.0f, 2.0f, 1.0f));
	}
}
