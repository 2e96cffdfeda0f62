using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The maths every job rests on, as the engine defines it.</summary>
public class MathsTests
{
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " but was " + actual);
	}

	[Fact]
	public void LookRotationPointsForwardWithUpKept()
	{
		Quaternion q = Quaternion.LookRotation(new Vector3(1, 0, 0), Vector3.up);
		Near(new Vector3(1, 0, 0), q * Vector3.forward);
		Near(Vector3.up, q * Vector3.up);
		Near(new Vector3(0, 0, -1), q * Vector3.right);
	}

	[Fact]
	public void EulerTakesDegreesAndEulerAnglesRadians()
	{
		Near(new Vector3(1, 0, 0), Quaternion.Euler(0, 90, 0) * Vector3.forward);
		Near(new Vector3(1, 0, 0), Quaternion.EulerAngles(0, Mathf.PI / 2, 0) * Vector3.forward);
		// z, then x, then y: the roll is applied first.
		Near(new Vector3(1, 0, 0), Quaternion.Euler(90, 90, 90) * Vector3.right);
	}

	[Fact]
	public void AngleIsDegreesAndAngleBetweenRadians()
	{
		Assert.Equal(90f, Vector3.Angle(Vector3.forward, Vector3.right), 3);
		Assert.Equal(Mathf.PI / 2, Vector3.AngleBetween(Vector3.forward, Vector3.right), 4);
	}

	[Fact]
	public void TransformPointRoundTripsUnderRotatedScaledParent()
	{
		Host.Reset(1);
		GameObject parent = new GameObject("parent");
		parent.transform.position = new Vector3(1, 2, 3);
		parent.transform.rotation = Quaternion.Euler(0, 90, 0);
		parent.transform.localScale = new Vector3(2, 2, 2);
		GameObject child = new GameObject("child");
		child.transform.parent = parent.transform;
		child.transform.localPosition = new Vector3(0, 0, 1);
		child.transform.localRotation = Quaternion.Euler(0, 90, 0);

		Near(new Vector3(3, 2, 3), child.transform.position);
		Near(new Vector3(0, 0, -1), child.transform.forward);
		Vector3 p = new Vector3(0.5f, -1, 4);
		Near(p, child.transform.InverseTransformPoint(child.transform.TransformPoint(p)));
		// Parenting kept the child's world scale of 1, so one unit ahead is one world unit.
		Near(new Vector3(0.5f, 0.5f, 0.5f), child.transform.localScale);
		Near(new Vector3(3, 2, 2), child.transform.TransformPoint(Vector3.forward));

		child.transform.parent = null;
		Near(new Vector3(3, 2, 3), child.transform.position);
		Near(Vector3.one, child.transform.localScale);
	}
}
