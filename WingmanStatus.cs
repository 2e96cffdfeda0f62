/// A display showing the operational status of a friendly wingman.
public class WingmanStatus : UnityEngine.MonoBehaviour
{
	/// The colour of a shielded wingman.
	private static UnityEngine.Color s_ShieldedColour = new UnityEngine.Color(0.3f, 0.6f, 1.0f);
	/// The colour of an unshielded wingman.
	private static UnityEngine.Color s_NormalColour = new UnityEngine.Color(0.3f, 1.0f, 0.3f);
	/// The colour of a damaged wingman.
	private static UnityEngine.Color s_DamagedColour = new UnityEngine.Color(1.0f, 0.2f, 0.2f);
	/// The colour of the player.
	private static UnityEngine.Color s_PlayerColour = new UnityEngine.Color(1.0f, 0.9f, 0.3f);
	/// The colour of a the status display when flashing.
	private static UnityEngine.Color s_FlashColour = UnityEngine.Color.white;
	/// The colour of the squad member when dead.
	private static UnityEngine.Color s_DeadColour = new UnityEngine.Color(0.3f, 0.3f, 0.3f, 0.5f);
	
	/// The squad member this display is tracking.
	private Combatant m_Wingman;
	/// The colour of the indicator.
	private UnityEngine.Color m_Colour;
	/// The number of times the indicator has been flashed.
	private int m_FlashCount;
	
	/// How long to flash the indicator as a delayed response to damage.
	public float m_FlashDuration = 0.2f;
	/// The strength of the Squad Member beign tracked.
	private float m_Strength;
	/// The maximum strength of the Squad Member being tracked.
	private float m_MaxStrength;
	
	/// The colour of this indicator when it is not shielded.
	public UnityEngine.Color colour
	{
		get
		{
			return m_Colour;
		}
	}
	
	/// The static colour of an 'empty' indicator.
	public static UnityEngine.Color deadColour
	{
		get
		{
			return s_DeadColour;
		}
	}
	
	/// The squad member this display is tracking.
	public Combatant wingman
	{
		get
		{
			return m_Wingman;
		}
		set
		{
			m_Wingman = value;
		}
	}
	
	/// Set the strength of the squad member being tracked.
	public void SetStatus(float strength, float maxStrength)
	{
		// Each call starts another Flash, so overlapping hits keep the flash colour until the last
		// one ends.
		StartCoroutine("Flash");
		m_Strength = strength;
		m_MaxStrength = maxStrength;
		UpdateStatus();
	}
	
	/// Flash the indicator.
	private System.Collections.IEnumerator Flash()
	{
		// increase the number of flashings we are doing
		++m_FlashCount;
		// wait a while
		yield return new UnityEngine.WaitForSeconds(m_FlashDuration);
		// decrease the number of flashings we are doing
		--m_FlashCount;
		// and update status in the usual way if we are done
		if (m_FlashCount == 0) {
			// Only the last outstanding flash restores the normal colour.
			UpdateStatus();
		}
	}
	
	/// Update the status of this indicator.
	private void UpdateStatus()
	{
		if (m_Wingman) {
			Destructible destructible = m_Wingman.destructible;
			// The fraction comes from the Destructible itself, not from the values passed to
			// SetStatus.
			float shieldFraction = (destructible.strength / destructible.maxStrength);
			if (m_FlashCount > 0) {
				// we are in a flash
				m_Colour = s_FlashColour;
			} else if (m_Wingman.name == "Player") {
				// this is the player's ship
				m_Colour = s_PlayerColour;
			} else if(destructible.isShielded) {
				// squad member is sheilded, use the shield colour
				m_Colour = UnityEngine.Color.Lerp(s_DamagedColour, s_ShieldedColour, shieldFraction);
				
			} else if (shieldFraction > 0.0f) {
				// coloured as normal, indicating damage status by saturation
				m_Colour = UnityEngine.Color.Lerp(s_DamagedColour, s_NormalColour, shieldFraction);
			} else {
				// squad member is dead, use the 'dead' colour
				m_Colour = s_DeadColour;
			}
		} else {
			m_Colour = s_DeadColour;
		}
	}
}
