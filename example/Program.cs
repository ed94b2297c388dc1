/*
 * Drives the mission scene from the console: Main registers and loads scene 2 (with the Android
 * controller when --android is given), prints State, then runs one command per line until quit,
 * end of input or an engine quit. Run dispatches on the first word and advances time only through
 * Frames, at a fixed 1/60 s per frame. Bad input raises FormatException, IndexOutOfRangeException
 * or ArgumentException, which Main reports as a line starting with ? and no state. State reads the
 * controller's fields through Field and prints one report per command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does the engine's part for the mission screen: loads the mission scene, reads the player's
/// commands from standard input, one a line, runs the frames and prints the state after each.
/// </summary>
public static class Program
{
	const float FrameSeconds = 1.0f / 60.0f;

	public static void Main(string[] args)
	{
		MissionScene.Register(args.Contains("--android"));
		Application.LoadLevel(2);
		Console.WriteLine(State());
		string line;
		while (!Engine.hasQuit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			try
			{
				// An empty line leaves no words, so words[0] throws IndexOutOfRangeException and
				// the line is reported as bad input.
				Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				Console.WriteLine("? " + line + " (" + e.Message + ")");
				continue;
			}
			Console.WriteLine(State());
		}
	}

	/// <summary>
	/// Carries out one command. Each input command ends with one frame, so that the game sees it.
	/// </summary>
	public static void Run(params string[] words)
	{
		switch (words[0])
		{
		case "set":
			// Writes a static field of GlobalInfo.MainGameInfo, converting the text to the field's
			// type, as in: set currentMission 3.
			FieldInfo field = Found(typeof(GlobalInfo.MainGameInfo).GetField(words[1]), "field " + words[1]);
			field.SetValue(null, Convert.ChangeType(words[2], field.FieldType));
			break;
		case "mission":
			// Accepts 0 to 5, one per enemy list; setting currentMission and reloading scene 2
			// rebuilds the scene for that mission.
			int mission = int.Parse(words[1]);
			if (mission < 0 || mission >= MissionScene.enemies.Length)
			{
				throw new ArgumentException("missions are 0 to " + (MissionScene.enemies.Length - 1));
			}
			GlobalInfo.MainGameInfo.currentMission = mission;
			Application.LoadLevel(2);
			break;
		case "frames":
			Frames(int.Parse(words[1]));
			break;
		case "axis":
			// No frame runs here, so the values take effect only when a later command runs frames.
			Input.SetAxis("Mouse X", float.Parse(words[1]));
			Input.SetAxis("Mouse Y", float.Parse(words[2]));
			break;
		case "fire":
			Input.SetButton("Fire1", words[1] == "down");
			Frames(1);
			break;
		case "tap":
			// A tap takes two frames: one with the button down at the given screen point, and one
			// after release.
			Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0.0f);
			Input.SetMouseButton(0, true);
			Frames(1);
			Input.SetMouseButton(0, false);
			Frames(1);
			break;
		case "key":
			// The key is released without another frame, so the game sees it down for exactly one
			// frame.
			KeyCode key = Enum.Parse<KeyCode>(words[1]);
			Input.SetKey(key, true);
			Frames(1);
			Input.SetKey(key, false);
			break;
		case "click":
			// Calls the named method on GameManager's behaviours, then runs one frame; a missing
			// receiver is logged, not thrown.
			Found(GameObject.Find("GameManager"), "GameManager").SendMessage(words[1], SendMessageOptions.RequireReceiver);
			Frames(1);
			break;
		case "aim":
			Aim(Found(GameObject.Find(words[1]), words[1]));
			break;
		case "gizmos":
			Engine.DrawGizmos();
			break;
		default:
			throw new ArgumentException("unknown command");
		}
	}

	/// <summary>
	/// The value, or a bad-input error when the command names what is not there.
	/// </summary>
	static T Found<T>(T value, string what) where T : class
	{
		if (value == null)
		{
			throw new ArgumentException(what + " is not found");
		}
		return value;
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.hasQuit; i++)
		{
			Engine.Frame(FrameSeconds);
		}
	}

	/// <summary>
	/// Moves the camera rig at its height so that the ray through the screen centre meets the
	/// object, as the player steers there.
	/// </summary>
	public static void Aim(GameObject target)
	{
		Transform camera = Camera.main.transform;
		Vector3 point = target.transform.position + new Vector3(0.0f, 2.0f, 0.0f);
		// Slides along the camera's forward ray while keeping its height. Example: camera at (0,
		// 150, -250) looking along (0, -0.71, 0.71), point (0, 2, 100): (2 - 150) / -0.71 ≈ 209,
		// so seat = (0, 150, -48) and the rig moves by (0, 0, 202). Forward must have a nonzero y.
		Vector3 seat = point - camera.forward * ((point.y - camera.position.y) / camera.forward.y);
		MissionScene.cameraHandler.transform.position += seat - camera.position;
	}

	/// <summary>
	/// The name must be a public field of the controller's runtime type that holds a T.
	/// </summary>
	public static T Field<T>(string name)
	{
		return (T)MissionScene.controller.GetType().GetField(name).GetValue(MissionScene.controller);
	}

	static string Shown(params string[] names)
	{
		// Lists the named objects that are active in the hierarchy, skipping names the controller
		// has no field for.
		return string.Join(" ", names.Where(n => MissionScene.controller.GetType().GetField(n) != null && Field<GameObject>(n).activeInHierarchy));
	}

	public static string State()
	{
		if (Application.loadedLevel != 2)
		{
			return "scene " + Application.loadedLevel + "\nquit " + Engine.hasQuit;
		}
		int mission = GlobalInfo.MainGameInfo.currentMission;
		List<string> lines = new List<string>
		{
			"mission " + mission + ", scene " + Application.loadedLevel,
			Field<UILabel>("time_Label").text + ", points " + Field<UILabel>("point").text + ", missiles " + Field<UILabel>("missileCount").text,
			string.Format("armor {0:F2}, weapon {1}, zoom {2}, night vision {3}", Field<UISlider>("armor").value, GlobalInfo.MainGameInfo.currentWeapon, GlobalInfo.MainGameInfo.camMode, GlobalInfo.MainGameInfo.darkCamMode),
			string.Format("cannon {0:F2}, missile {1:F2}, interceptor {2:F2}", Field<UISlider>("cannon_Sprite").value, Field<UISlider>("missile_Sprite").value, Field<UISlider>("patriot_Sprite").value),
			"paused " + GlobalInfo.MainGameInfo.pauseFlag + ", failed " + GlobalInfo.MainGameInfo.missionFailure,
			"shown: " + Shown("pausePanel", "exitPanel", "failedPanel", "gameOver", "levelClearPanel", "missionBriefPanel", "comingSoonPanel", "missile_But", "overHeat", "brokenWindow",
				"topLeftSprite", "leftSprite", "bottomLeftSprite", "topRightSprite", "rightSprite", "bottomRightSprite"),
			"brief: " + string.Join(" ", Field<GameObject[]>("missionBrief").Where(b => b.activeInHierarchy).Select(b => b.name)),
			"allied force " + (Field<GameObject>("mission2_alliedforce").activeSelf ? "shown" : "hidden") + ", buttons: " + string.Join(" ", new[] { "zoom_But", "missile_But", "rifle_But", "camChangeBut" }.Select(b => b + " " + Field<GameObject>(b).GetComponent<UIButton>().state)),
		};
		if (mission < 6)
		{
			TweenAlpha fade = Field<GameObject[]>("missionLables")[mission].GetComponent<TweenAlpha>();
			lines.Add(string.Format("mission label alpha {0:F2}", fade == null ? 1.0f : fade.value));
			foreach (GameObject enemy in MissionScene.enemies[mission])
			{
				// A destroyed enemy is false as a bool but still has its name, so it prints as
				// gone.
				lines.Add("enemy " + enemy.name + " " + (enemy ? enemy.transform.position.ToString() : "gone"));
			}
		}
		// Missiles are found by tag among active objects only, so the templates under the inactive
		// Prefabs root are not counted.
		IEnumerable<GameObject> missiles = GameObject.FindGameObjectsWithTag("Missile").Concat(GameObject.FindGameObjectsWithTag("EnemyMissile"));
		lines.Add("missiles in flight: " + string.Join(", ", missiles.GroupBy(m => m.GetComponent<MoverMissile>().currentMissile).Select(g => g.Key + " " + g.Count())));
		// Effects are untagged clones, which Instantiate names with (Clone); tagged clones such as
		// missiles are left out.
		lines.Add("effects: " + string.Join(", ", Engine.objects.Where(o => o.name.EndsWith("(Clone)") && o.CompareTag("Untagged")).GroupBy(o => o.name).Select(g => g.Key + " " + g.Count())));
		lines.Add("ads: " + string.Join(", ", ConsoliAds.Instance.calls));
		lines.Add("MaxLevel " + PlayerPrefs.GetInt("MaxLevel") + ", quit " + Engine.hasQuit);
		lines.Add("drawn: " + string.Join("; ", Engine.drawn));
		return string.Join("\n", lines);
	}
}
