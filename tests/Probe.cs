using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A test script that records the engine's calls and the messages it receives.</summary>
public class Probe : MonoBehaviour
{
	public static List<string> s_Log = new List<string>();
	public Probe m_Other;
	public int[] m_Numbers = new int[0];

	void Awake() { s_Log.Add(name + " Awake"); }
	void Start() { s_Log.Add(name + " Start"); }
	void Update() { s_Log.Add(name + " Update " + Time.frameCount); }
	void FixedUpdate() { s_Log.Add(name + " FixedUpdate"); }
	void OnDisable() { s_Log.Add(name + " OnDisable"); }
	void OnApplicationQuit() { s_Log.Add(name + " OnApplicationQuit"); }
	void Ping() { s_Log.Add(name + " Ping"); }
	void Take(int value) { s_Log.Add(name + " Take " + value); }
	void Fail() { throw new System.InvalidOperationException("probe failure"); }
	void OnTriggerEnter(Collider other) { s_Log.Add(name + " OnTriggerEnter " + other.name); }
	void OnTriggerStay(Collider other) { s_Log.Add(name + " OnTriggerStay " + other.name); }
	void OnTriggerExit(Collider other) { s_Log.Add(name + " OnTriggerExit " + other.name); }
	void OnCollisionEnter(Collision c) { s_Log.Add(name + " OnCollisionEnter " + c.collider.name); }
	void OnBulletHit(Bullet bullet) { s_Log.Add(name + " OnBulletHit " + bullet.damage); }
	void OnSuccessfulShot(Collider victim) { s_Log.Add(name + " OnSuccessfulShot " + victim.name); }
	void OnGunFired(Bullet bullet) { s_Log.Add(name + " OnGunFired"); }
	void OnDestroyed() { s_Log.Add(name + " OnDestroyed"); }
	void OnDamage(float damage) { s_Log.Add(name + " OnDamage " + damage.ToString("F2")); }
	void OnShieldRestart() { s_Log.Add(name + " OnShieldRestart"); }
	void OnTimeOut() { s_Log.Add(name + " OnTimeOut"); }

	IEnumerator Steps()
	{
		s_Log.Add(name + " step 0 at " + Time.time.ToString("F2"));
		yield return 0;
		s_Log.Add(name + " step 1 frame " + Time.frameCount);
		yield return new WaitForSeconds(0.5f);
		s_Log.Add(name + " step 2 at " + Time.time.ToString("F2"));
		yield return new WaitForFixedUpdate();
		s_Log.Add(name + " step 3 fixed");
	}

	/// <summary>Only the log lines that start with these words.</summary>
	public static List<string> Lines(string prefix)
	{
		return s_Log.FindAll(delegate(string line) { return line.StartsWith(prefix); });
	}
}
