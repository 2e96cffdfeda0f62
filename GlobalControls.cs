/*
 * Scene-wide singleton that other code reaches through static properties; it is found lazily by
 * searching the scene on first access. Update handles view and debug hotkeys and announces each
 * toggle through the narrator. The FPS counter and Y-axis inversion persist in PlayerPrefs and are
 * read back on that first lookup. Setting the player notifies the overlay and the status overlay,
 * and quitting clears the cached instance and the time scale.
 */
using UnityEngine;

public class GlobalControls : MonoBehaviour {
	/// <summary>
	/// Cached reference, null until instance is first read and again after quit.
	/// </summary>
	private static GlobalControls s_Instance;
	
	public Narrator m_Narrator;
	public ScoreKeeper m_ScoreKeeper;
	public ChaseCamera m_MainCamera;
	public GameObject m_Overlay;
	public StatusOverlay m_StatusOverlay;
	public Radar m_Radar;
	public GameObject m_FPSCounter;
	public GameObject m_Player;
	public PlayerSquadronController m_PlayerSquadronController;
	public CarrierDockingBay m_CarrierDockingBay;
	public Vector3 m_GlobalDrift;
	
	private bool m_InvertYAxis;
	private bool m_DebugMode;
	private bool m_ThreatEnabled = true;	
	
	public static GlobalControls instance {
		get {
			if (s_Instance == null) {
				s_Instance = GameObject.FindObjectOfType(typeof(GlobalControls)) as GlobalControls;
				if (s_Instance == null) Debug.Log("GlobalControls instance not found.");
				// Runs only when the cache was empty, and s_Instance is already set here, so the
				// instance reads inside ReadPreferences return it directly.
				ReadPreferences();
    		}
        
    		return s_Instance;
    	}
	}
	
	public static bool invertYAxis {
		get {
			return instance.m_InvertYAxis;
		}
	}
	
	public static bool threatEnabled {
		get {
			return instance.m_ThreatEnabled;
		}
	}
	
	public static bool debugMode {
		get {
			return instance.m_DebugMode;
		}
	}
	
	public static Narrator narrator {
		get {
			return instance.m_Narrator;
		}
	}
	
	public static ScoreKeeper scoreKeeper {
		get {
			return instance.m_ScoreKeeper;
		}
	}
	
	public static ChaseCamera mainCamera {
		get {
			return instance.m_MainCamera;
		}
	}
	
	public static StatusOverlay statusOverlay {
		get {
			return instance.m_StatusOverlay;
		}
	}
	
	public static Radar radar {
		get {
			return instance.m_Radar;
		}
	}
	
	public static GameObject player {
		get {
			return instance.m_Player;
		}
		set {
			// A null assignment is ignored, which keeps the previous player and notifies no
			// overlay.
			if (value != null) {
				instance.m_Player = value;
				instance.m_Overlay.BroadcastMessage("OnNewPlayer", instance.m_Player, SendMessageOptions.DontRequireReceiver);
				instance.m_StatusOverlay.OnNewPlayer(instance.m_Player);
			}
		}
	}
	
	public static PlayerSquadronController playerSquadronController {
		get {
			return instance.m_PlayerSquadronController;
		}
		set {
			instance.m_PlayerSquadronController = value;
		}
	}
	
	public static CarrierDockingBay carrierDockingBay {
		get {
			return instance.m_CarrierDockingBay;
		}
		set {
			instance.m_CarrierDockingBay = value;
		}
	}
	
	public static Vector3 globalDrift {
		get {
			return instance.m_GlobalDrift;
		}
		set {
			instance.m_GlobalDrift = value;
		}
	}
	
	private void Update() {
		// Key 1 works only when a main camera is assigned, and the message shows the view after
		// the toggle.
		if (Input.GetKeyDown("1") && m_MainCamera) {
			m_MainCamera.ToggleChaseRearView();
			m_Narrator.AddMessage(m_MainCamera.isChaseModeReversed ? ":View Rear" : ":View Ahead", Narrator.Style.Miscellaneous);
		}
		
		if (Input.GetKeyDown("6")) {
			m_FPSCounter.active = !m_FPSCounter.active;
			m_Narrator.AddMessage(":FPS counter " + (m_FPSCounter.active ? "enabled" : "disabled"), Narrator.Style.Miscellaneous);
			// Stored as 1 or 0; ReadPreferences treats only 1 as enabled.
			PlayerPrefs.SetInt("FPS Counter", m_FPSCounter.active ? 1 : 0);		
		}
		
		if (Input.GetKeyDown("7")) {
			// Unlike the FPS counter and Y-axis settings, debug mode and threat are not written to
			// PlayerPrefs, so a new instance starts with its field defaults.
			m_DebugMode = !m_DebugMode;
			m_Narrator.AddMessage(":Debug mode " + (m_DebugMode ? "enabled" : "disabled"), Narrator.Style.Miscellaneous);
		}
		
		if (Input.GetKeyDown("8")) {
			m_Radar.enabled = !m_Radar.enabled;
			// Both the radar script and its camera are toggled, so hiding the radar also stops it
			// rendering.
			m_Radar.camera.enabled = !m_Radar.camera.enabled;
			m_Narrator.AddMessage(":Radar " + (m_Radar.enabled ? "enabled" : "disabled"), Narrator.Style.Miscellaneous);
		}
		
		if (Input.GetKeyDown("9")) {
			m_ThreatEnabled = !m_ThreatEnabled;
			m_Narrator.AddMessage(":Threat " + (m_ThreatEnabled ? "enabled" : "disabled"), Narrator.Style.Miscellaneous);
		}
		
		if (Input.GetKeyDown("tab")) {
			m_ScoreKeeper.ToggleVisibility();
		}
		
		if (Input.GetKeyDown("f1")) {
			m_InvertYAxis = !m_InvertYAxis;
			m_Narrator.AddMessage(":Y axis " + (m_InvertYAxis ? "inverted" : "normal"), Narrator.Style.Miscellaneous);
			PlayerPrefs.SetInt("Invert Y Axis", m_InvertYAxis ? 1 : 0);
		}
		
		if (Input.GetKeyDown("escape")) {
			Application.LoadLevel("Title");
		}
		
		// After victory, holding either fire button or pressing space or return goes back to the
		// title scene.
		if (scoreKeeper.victory) {
			if (Input.GetButton("Fire1") || Input.GetButton("Fire2") || Input.GetKeyDown("space") || Input.GetKeyDown("return")) {
				Application.LoadLevel("Title");
			}
			
		}
	}
	
	private static void ReadPreferences() {
		// Missing keys default to 0, so both settings start off.
		instance.m_FPSCounter.active = PlayerPrefs.GetInt("FPS Counter", 0) == 1;
		instance.m_InvertYAxis = PlayerPrefs.GetInt("Invert Y Axis", 0) == 1;
	}
		
	private void OnApplicationQuit() { // Reset anything that might break global behaviour
		// Restores normal time flow and drops the cached singleton, so a later lookup searches the
		// scene again.
		Time.timeScale = 1f;
		s_Instance = null;
	}
}
