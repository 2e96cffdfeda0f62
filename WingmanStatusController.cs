/// Given a ship, control the squad status display.
public class WingmanStatusController : UnityEngine.MonoBehaviour
{
	/// The displays to control.
	public WingmanStatus[] m_Displays;
	
	/// Add a new wingman to the display.
	public WingmanStatus AddWingman(Combatant wingman)
	{
		WingmanStatus display = null;
		for (int index = 0; index < m_Displays.Length; ++index) {
			// Unity's overloaded equality makes a destroyed Combatant compare equal to null, so
			// its slot is reused.
			if (m_Displays[index].wingman == null) {
				// found an empty one so use that
				display = m_Displays[index];
				display.wingman = wingman;
				break;
			}
		}
		// This is null when every display already has a wingman.
		return display;
	}
	
	/// The colour of the indicator for the squad member indicated by index.
	public UnityEngine.Color ColourForWingman(int index)
	{
		// The index is not checked, so an out-of-range value throws.
		return m_Displays[index].colour;
	}
}
