using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The stand-in's frame: time scale, input, level loads, quitting and the camera's projection.</summary>
public class LoopRulesTests
{
	public LoopRulesTests()
	{
		Host.Reset(1);
		Probe.s_Log.Clear();
	}

	[Fact]
	public void TimeScaleZeroStopsGameTimeAndFixedStepsButNotUpdate()
	{
		new GameObject("P").AddComponent(typeof(Probe));
		Host.Run(0.5f);
		float stoppedAt = Time.time;
		Time.timeScale = 0;
		Probe.s_Log.Clear();

		Host.Run(0.5f);

		Assert.Equal(stoppedAt, Time.time);
		Assert.Equal(0f, Time.deltaTime);
		Assert.Empty(Probe.Lines("P FixedUpdate"));
		Assert.Equal(30, Probe.Lines("P Update").Count);
	}

	[Fact]
	public void KeyIsDownOnlyInTheFrameItIsPressed()
	{
		Host.Hold("space");
		Host.Press("Fire1");
		Host.Run(Host.frameTime);
		Assert.True(Input.GetKeyDown("space") && Input.GetKey("space") && Input.GetButtonDown("Fire1") && Input.anyKeyDown);
		Host.Run(Host.frameTime);
		Assert.True(Input.GetKey("space"));
		Assert.False(Input.GetKeyDown("space") || Input.GetButton("Fire1") || Input.anyKeyDown);
		Host.Release("space");
		Host.Axis("Yaw", -0.5f);
		Host.Run(Host.frameTime);
		Assert.False(Input.GetKey("space"));
		Assert.Equal(-0.5f, Input.GetAxis("Yaw"));
	}

	[Fact]
	public void LoadLevelReplacesTheSceneAtTheEndOfTheFrame()
	{
		Host.Register("A", delegate { new GameObject("In A").AddComponent(typeof(Probe)); });
		Host.Register("B", delegate { new GameObject("In B").AddComponent(typeof(Probe)); });
		Host.Load("A");
		Host.Run(Host.frameTime);
		StringWriter errors = new StringWriter();
		TextWriter oldError = Console.Error;
		Console.SetError(errors);
		Application.LoadLevel("Nowhere");
		Console.SetError(oldError);
		Assert.Contains("Nowhere", errors.ToString());

		Application.LoadLevel("B");
		Assert.NotNull(Host.Find("In A"));
		Probe.s_Log.Clear();
		Host.Run(Host.frameTime);

		Assert.Null(Host.Find("In A"));
		Assert.NotNull(Host.Find("In B"));
		Assert.Equal(new[] { "In A Update 2", "In A OnDisable", "In B Awake" }, Probe.s_Log.FindAll(delegate(string l) { return !l.Contains("Fixed"); }).ToArray());
	}

	[Fact]
	public void QuitEndsTheRunAfterOnApplicationQuit()
	{
		new GameObject("P").AddComponent(typeof(Probe));
		Application.Quit();
		Host.Run(5);
		Assert.True(Host.quit);
		Assert.Equal(Host.frameTime, Host.clock, 4);
		Assert.Equal("P OnApplicationQuit", Probe.s_Log[Probe.s_Log.Count - 1]);
	}

	[Fact]
	public void WorldToViewportPointIsAPerspectiveProjection()
	{
		Camera camera = (Camera)new GameObject("Camera").AddComponent(typeof(Camera));
		camera.transform.position = new Vector3(1, 2, 3);
		camera.transform.rotation = Quaternion.Euler(0, 90, 0);

		Vector3 ahead = camera.WorldToViewportPoint(new Vector3(11, 2, 3));
		Vector3 top = camera.WorldToViewportPoint(new Vector3(11, 2 + 10 * Mathf.Sin(Mathf.PI / 6) / Mathf.Cos(Mathf.PI / 6), 3));

		Assert.Equal(0.5f, ahead.x, 4);
		Assert.Equal(0.5f, ahead.y, 4);
		Assert.Equal(10f, ahead.z, 4);
		Assert.Equal(1f, top.y, 4);
	}
}
