using UnityEngine;
using Xunit;

/// <summary>The stand-in's plain physics: rays, overlaps, contact messages and force modes.</summary>
public class PhysicsRulesTests
{
	public PhysicsRulesTests()
	{
		Host.Reset(1);
		Probe.s_Log.Clear();
	}

	static T Body<T>(string name, Vector3 position) where T : Collider
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		return (T)go.AddComponent(typeof(T));
	}

	[Fact]
	public void RaycastFindsNearestColliderInMaskSkippingInactive()
	{
		BoxCollider box = Body<BoxCollider>("Box", new Vector3(0, 0, 5));
		box.size = new Vector3(2, 2, 2);
		box.transform.rotation = Quaternion.Euler(0, 45, 0);
		box.gameObject.layer = 8;
		SphereCollider sphere = Body<SphereCollider>("Sphere", new Vector3(0, 0, 10));
		sphere.transform.localScale = new Vector3(4, 4, 4);
		RaycastHit hit;

		Assert.True(Physics.Raycast(Vector3.zero, Vector3.forward, out hit, 100, -1));
		Assert.Same(box, hit.collider);
		Assert.Equal(5 - Mathf.Sqrt(2), hit.distance, 3);
		Assert.True(Physics.Raycast(Vector3.zero, Vector3.forward, out hit, 100, ~(1 << 8)));
		Assert.Same(sphere, hit.collider);
		Assert.Equal(8f, hit.distance, 3);
		Assert.Equal(new Vector3(0, 0, -1), hit.normal);
		Assert.False(Physics.Raycast(Vector3.zero, Vector3.forward, out hit, 7.9f, ~(1 << 8)));
		sphere.gameObject.active = false;
		Assert.False(Physics.Raycast(Vector3.zero, Vector3.forward, out hit, 100, ~(1 << 8)));

		Assert.Equal(new Collider[] { box }, Physics.OverlapSphere(new Vector3(0, 0, 3), 0.7f));
	}

	[Fact]
	public void TriggerEnterStayExitReachBothSidesAndTheBodyAbove()
	{
		BoxCollider zone = Body<BoxCollider>("Zone", Vector3.zero);
		zone.isTrigger = true;
		zone.gameObject.AddComponent(typeof(Probe));
		GameObject ship = new GameObject("Ship");
		ship.transform.position = new Vector3(0, 0, -2);
		Rigidbody body = (Rigidbody)ship.AddComponent(typeof(Rigidbody));
		body.velocity = new Vector3(0, 0, 10);
		ship.AddComponent(typeof(Probe));
		SphereCollider hull = Body<SphereCollider>("Hull", new Vector3(0, 0, -2));
		hull.transform.parent = ship.transform;

		Host.Run(0.6f);

		string[] zoneLog = Probe.Lines("Zone OnTrigger").ConvertAll(delegate(string l) { return l.Split(' ')[1]; }).ToArray();
		Assert.Equal("OnTriggerEnter", zoneLog[0]);
		Assert.Equal("OnTriggerExit", zoneLog[zoneLog.Length - 1]);
		Assert.Equal(zoneLog.Length - 2, System.Array.FindAll(zoneLog, delegate(string l) { return l == "OnTriggerStay"; }).Length);
		Assert.Equal(zoneLog.Length, Probe.Lines("Ship OnTrigger").Count);
		Assert.Equal("Ship OnTriggerEnter Zone", Probe.Lines("Ship OnTrigger")[0]);

		body.detectCollisions = false;
		body.velocity = new Vector3(0, 0, -10);
		Probe.s_Log.Clear();
		Host.Run(0.6f);
		Assert.Empty(Probe.Lines("Zone OnTrigger"));
	}

	[Fact]
	public void ForceModesDragAndKinematicBodies()
	{
		Rigidbody[] bodies = new Rigidbody[5];
		for (int i = 0; i < bodies.Length; i++)
		{
			bodies[i] = (Rigidbody)new GameObject("Body " + i).AddComponent(typeof(Rigidbody));
			bodies[i].mass = 2;
		}
		bodies[0].AddForce(new Vector3(10, 0, 0), ForceMode.Force);
		bodies[1].AddForce(new Vector3(10, 0, 0), ForceMode.Acceleration);
		bodies[2].AddForce(new Vector3(10, 0, 0), ForceMode.Impulse);
		bodies[3].AddForce(new Vector3(10, 0, 0), ForceMode.VelocityChange);
		bodies[4].isKinematic = true;
		bodies[4].AddForce(new Vector3(10, 0, 0), ForceMode.VelocityChange);

		Host.Run(2 * Host.frameTime);

		Assert.Equal(0.1f, bodies[0].velocity.x, 4);
		Assert.Equal(0.2f, bodies[1].velocity.x, 4);
		Assert.Equal(5f, bodies[2].velocity.x, 4);
		Assert.Equal(10f, bodies[3].velocity.x, 4);
		Assert.Equal(0.2f, bodies[3].transform.position.x, 4);
		Assert.Equal(Vector3.zero, bodies[4].velocity);

		bodies[3].drag = 10;
		Host.Run(2 * Host.frameTime);
		// Two more fixed steps, each keeping 1 - 10 × 0.02 of the speed.
		Assert.Equal(6.4f, bodies[3].velocity.x, 3);
	}
}
