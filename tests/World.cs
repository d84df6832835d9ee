using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Starts each test on a fresh engine with the example's scenes, as the program itself starts.</summary>
public abstract class World
{
	protected World ()
	{
		Engine.Reset ();
		Engine.Output = null;
		Scenes.Start ();
		Engine.Frame ();
	}

	/// <summary>Loads a level through GameMain and runs its first frames; its tutorial, if any, stays open.</summary>
	protected static void Level (int world, int level)
	{
		GameMain.Instance.gotoLevel (world, level);
		Engine.Run (0.1f);
	}

	/// <summary>Loads a level whose tutorial was already seen, and lets enemies settle.</summary>
	protected static void PlainLevel (int world, int level)
	{
		foreach ( string t in Enum.GetNames (typeof(TutorialGUIHandler.TutorialType)) )
			PlayerPrefs.SetInt ("Tutorial" + t, 1);
		Level (world, level);
		Engine.Run (1.2f);
	}

	/// <summary>One phase of a touch, then a frame.</summary>
	protected static void Touch (TouchPhase phase, float x, float y)
	{
		Engine.Touch (phase, new Vector2 (x, y));
		Engine.Frame ();
	}

	protected static T Find<T> (string name) where T : Component
	{
		return Engine.Objects.First (g => g.name == name).GetComponent<T> ();
	}

	protected static bool Active (string name) { return Find<Transform> (name).gameObject.activeSelf; }

	protected static bool Enabled (string name) { return Find<Button> (name)._Enabled; }

	protected static T[] All<T> () where T : Object
	{
		return Object.FindObjectsOfType (typeof(T)).Cast<T> ().ToArray ();
	}

	/// <summary>Screen point of a world position seen through the main camera.</summary>
	protected static Vector3 Screen (Vector3 world)
	{
		return Camera.main.WorldToScreenPoint (world);
	}

	protected static void Tap (GameObject go)
	{
		Button b = go.GetComponent<Button> ();
		Camera cam = (Camera)Scenes.Get (b, "_camera") ?? Camera.main;
		Vector3 p = cam.WorldToScreenPoint (go.transform.position);
		Scenes.Tap (p.x, p.y);
	}

	protected static void Tap (string name) { Tap (Engine.Objects.First (g => g.name == name && g.activeInHierarchy)); }
}
