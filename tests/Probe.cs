using System.Collections.Generic;
using UnityEngine;

/// <summary>A test script that records the messages it receives.</summary>
public class Probe : MonoBehaviour
{
	public static List<string> s_Log = new List<string>();

	void OnBulletHit(Bullet bullet) { s_Log.Add(name + " OnBulletHit " + bullet.damage); }
	void OnSuccessfulShot(Collider victim) { s_Log.Add(name + " OnSuccessfulShot " + victim.name); }
	void OnGunFired(Bullet bullet) { s_Log.Add(name + " OnGunFired"); }
	void OnDestroyed() { s_Log.Add(name + " OnDestroyed"); }
	void OnDamage(float damage) { s_Log.Add(name + " OnDamage " + damage.ToString("F2")); }
	void OnShieldRestart() { s_Log.Add(name + " OnShieldRestart"); }

	/// <summary>Only the log lines that start with these words.</summary>
	public static List<string> Lines(string prefix)
	{
		return s_Log.FindAll(delegate(string line) { return line.StartsWith(prefix); });
	}
}
