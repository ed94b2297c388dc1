/*
 * Static helpers the tests use to reset shared state, load the mission scene and play it through
 * text commands. Time passes only as whole frames run by Program.Frames, at sixty per second, and
 * parallel tests are off because all of this state is static and shared.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's mission scene and plays it through the example's commands.
/// </summary>
static class Game
{
	/// <summary>
	/// Every test calls this first; it clears what an earlier test may leave behind, such as a
	/// changed time scale, a held fire button or a saved MaxLevel.
	/// </summary>
	public static void Start(int mission, bool android = false)
	{
		GlobalInfo.MainGameInfo.currentMission = mission;
		GlobalInfo.MainGameInfo.tutorialFlag = false;
		Time.timeScale = 1.0f;
		Engine.hasQuit = false;
		PlayerPrefs.SetInt("MaxLevel", 0);
		ConsoliAds.Instance.calls.Clear();
		Input.SetButton("Fire1", false);
		Do("axis 0 0");
		MissionScene.Register(android);
		Application.LoadLevel(2);
		Program.Frames(1);
	}

	public static void Do(string command)
	{
		Program.Run(command.Split(' '));
	}

	public static void Seconds(float seconds)
	{
		// Rounds to whole frames: 2.9 seconds gives 174 frames, and 0.005 gives none.
		Program.Frames((int)Math.Round(seconds * 60.0f));
	}

	/// <summary>
	/// Runs frames until the condition holds, for the given seconds at most.
	/// </summary>
	public static bool WaitUntil(Func<bool> condition, float seconds)
	{
		// The condition is checked before every frame and once more at the end, so if it already
		// holds this returns true without running a frame.
		for (int i = 0; i < seconds * 60.0f && !condition(); i++)
		{
			Program.Frames(1);
		}
		return condition();
	}

	public static GameObject Hud(string field)
	{
		return Program.Field<GameObject>(field);
	}

	public static string Label(string field)
	{
		return Program.Field<UILabel>(field).text;
	}

	public static float Bar(string field)
	{
		return Program.Field<UISlider>(field).value;
	}

	public static UIButtonColor.State Button(string field)
	{
		return Hud(field).GetComponent<UIButton>().state;
	}

	public static GameObject Enemy(string name)
	{
		return MissionScene.enemies.SelectMany(level => level).First(enemy => enemy.name == name);
	}

	public static GameObject[] Tagged(string tag)
	{
		return GameObject.FindGameObjectsWithTag(tag);
	}

	/// <summary>
	/// Only spawned copies count: Count("Spark") matches objects named Spark(Clone), not ones named
	/// plain Spark.
	/// </summary>
	public static int Count(string prefab)
	{
		return Engine.objects.Count(o => o.name == prefab + "(Clone)");
	}

	public static void Burst(string target, float seconds)
	{
		Do("aim " + target);
		Do("fire down");
		Seconds(seconds);
		Do("fire up");
	}

	/// <summary>
	/// Selects the missile weapon, then gives a single press and release of fire.
	/// </summary>
	public static void Missile(string target)
	{
		Do("aim " + target);
		Do("click OnMissileButReleased");
		Do("fire down");
		Do("fire up");
	}
}
