// The example's Battle scene.
using UnityEngine;

public static partial class Scenes
{
	static void Battle()
	{
	}
}
