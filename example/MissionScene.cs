/*
 * Builds the mission scene: Register records Build as the builder of scene 2 and an empty one for
 * scene 1. Build first creates the shared textures and the inactive Prefabs root that the helper
 * methods read, so those helpers only work once Build has begun. It collects every object the game
 * script needs in a dictionary keyed by that script's field names, and lays out six inactive
 * mission roots with their enemies. Last, it adds EventHandler or EventHandlerAndroid to
 * GameManager and copies each entry into the matching public field by reflection. The controller,
 * camera rig and enemy lists stay in static fields for Program.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The mission scene (scene 2), built in code as the scene file would hold it: the ground, the
/// camera rig, the GameManager and its HUD, six mission levels, the allied force, the mission
/// targets and the prefabs, with every field the scripts read wired. Textures and materials are
/// blank; effects, sounds and explosions are empty objects.
/// </summary>
public static class MissionScene
{
	/// <summary>
	/// True to run the mission screen with EventHandlerAndroid instead of EventHandler.
	/// </summary>
	public static bool android;

	/// <summary>
	/// Either EventHandler or EventHandlerAndroid, held as MonoBehaviour; Program reads its fields
	/// by reflection on the runtime type.
	/// </summary>
	public static MonoBehaviour controller;

	/// <summary>
	/// Root of the camera rig; Main Camera sits at its origin, so moving this object moves the
	/// camera by the same offset.
	/// </summary>
	public static GameObject cameraHandler;

	/// <summary>
	/// The enemies each level was built with, destroyed ones included.
	/// </summary>
	public static readonly List<GameObject>[] enemies = new List<GameObject>[6];

	/// <summary>
	/// prefabs is switched off right away, so templates below it never run; buildings is an active
	/// root for target buildings outside any mission level.
	/// </summary>
	static GameObject prefabs, buildings;

	/// <summary>
	/// Shared by every unit's health bar and range display.
	/// </summary>
	static Texture2D healthBar, range;

	/// <summary>
	/// Must run before scene 2 loads; android is read when Build picks the controller type.
	/// </summary>
	public static void Register(bool useAndroid)
	{
		android = useAndroid;
		Engine.RegisterScene(1, () => { });
		Engine.RegisterScene(2, Build);
	}

	/// <summary>
	/// The textures and the prefabs and buildings roots come first because the helpers read them,
	/// and the controller comes last. AddComponent runs Awake at once on an active object, so the
	/// controller's Awake runs before the loop at the end fills its fields.
	/// </summary>
	static void Build()
	{
		healthBar = new Texture2D { name = "healthBar" };
		range = new Texture2D { name = "range" };
		prefabs = Make("Prefabs", null, Vector3.zero);
		// Being inactive, the templates here get no Awake and are skipped by Find and
		// FindGameObjectsWithTag, so missile templates never count as in flight.
		prefabs.SetActive(false);
		buildings = Make("Buildings", null, Vector3.zero);

		GameObject ground = Make("Ground", null, Vector3.zero);
		// A 3000 by 10 by 3000 box centred 5 below the origin, whose top face is the plane y = 0.
		Box(ground, new Vector3(3000.0f, 10.0f, 3000.0f)).center = new Vector3(0.0f, -5.0f, 0.0f);

		cameraHandler = Make("CameraHandler", null, new Vector3(0.0f, 150.0f, -250.0f));
		GameObject mainCamera = Make("Main Camera", cameraHandler.transform, Vector3.zero, "MainCamera");
		// Looks 45 degrees down towards +z; from the rig at (0, 150, -250), the centre ray meets
		// the ground at z = -250 + 150 = -100.
		mainCamera.transform.localRotation = Quaternion.LookRotation(new Vector3(0.0f, -1.0f, 1.0f));
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<RadarSystem>();
		mainCamera.AddComponent<GlowEffect>().enabled = false;
		mainCamera.AddComponent<UltraRedRayCamera>().mat = new Material { name = "UltraRed" };
		GameObject shotAngle = Make("ShotAngle", mainCamera.transform, Vector3.zero);

		// Not a controller field: every tank gets this template as its ground-to-air missile. Its
		// target tag is empty, while the Patriot template seeks the EnemyMissile tag.
		GameObject enemyMissile = Missile("EnemyMissile", MoverMissile.MissileInfo.Enemy, "EnemyMissile", "");
		// Keys are public field names of the controller; the loop at the end of Build assigns each
		// value to the field of that name and drops keys that match none. Each value's type must
		// suit its field, since FieldInfo.SetValue throws ArgumentException otherwise.
		Dictionary<string, object> fields = new Dictionary<string, object>
		{
			{ "player_airToGroundMissile", Missile("PlayerMissile", MoverMissile.MissileInfo.Tomahock, "Missile", "") },
			{ "patriotMissile", Missile("PatriotMissile", MoverMissile.MissileInfo.Patriot, "Missile", "EnemyMissile") },
			{ "sparkPrefab", Make("Spark", prefabs.transform, Vector3.zero) },
			{ "bombedSite", Make("Crater", prefabs.transform, Vector3.zero) },
			{ "shotAngle", shotAngle.transform },
			{ "cameraHandler", cameraHandler },
			{ "enemyTarget", new Texture2D { name = "enemyTarget" } },
		};

		GameObject gameManager = Make("GameManager", null, Vector3.zero);
		gameManager.AddComponent<AudioSource>();
		GameObject touchHandler = Make("TouchHandler", null, Vector3.zero);
		fields["touchHandler"] = touchHandler;
		fields["touchController"] = touchHandler.AddComponent<TouchController>();
		// Empty objects; only wind starts active.
		foreach (string sound in new[] { "wind", "levelFailSound", "levelClearSound", "playerMissileShotSound", "cannonShotSound", "hitSound" })
		{
			fields[sound] = Make(sound, null, Vector3.zero);
			((GameObject)fields[sound]).SetActive(sound == "wind");
		}
		fields["mainDroneSound"] = Make("mainDroneSound", null, Vector3.zero);
		((GameObject)fields["mainDroneSound"]).AddComponent<AudioSource>();

		// The HUD sits far above the field, out of the world's rays, as NGUI's root does.
		GameObject uiRoot = Make("UI Root", null, new Vector3(0.0f, 10000.0f, 0.0f));
		GameObject mainPanel = Make("uiMainPanel", uiRoot.transform, Vector3.zero);
		GameObject childPanel = Make("uiChildPanel", uiRoot.transform, Vector3.zero);
		fields["uiMainPanel"] = mainPanel;
		fields["uiChildPanel"] = childPanel;
		// Buttons are stored as their GameObject, while the sliders and labels below are stored as
		// the component itself.
		foreach (string button in new[] { "zoom_But", "missile_But", "rifle_But", "camChangeBut" })
		{
			fields[button] = Hud<UIButton>(button, mainPanel, true).gameObject;
			Box((GameObject)fields[button], Vector3.zero);
		}
		foreach (string slider in new[] { "missile_Sprite", "patriot_Sprite", "cannon_Sprite", "armor" })
		{
			fields[slider] = Hud<UISlider>(slider, childPanel, true);
		}
		foreach (string label in new[] { "missileCount", "point", "time_Label" })
		{
			fields[label] = Hud<UILabel>(label, childPanel, true);
		}
		foreach (string sprite in new[] { "cannon_Aim", "missile_Aim" })
		{
			fields[sprite] = Hud<UISprite>(sprite, childPanel, true).gameObject;
		}
		foreach (string shown in new[] { "cannon_Lock", "missile_Normal_Lock", "missile_Green_Lock", "fire_Anim", "overHeat", "brokenWindow", "tvAnim",
			"topLeftSprite", "leftSprite", "bottomLeftSprite", "topRightSprite", "rightSprite", "bottomRightSprite" })
		{
			fields[shown] = Hud<UISprite>(shown, childPanel, false).gameObject;
		}
		foreach (string panel in new[] { "pausePanel", "levelClearPanel", "exitPanel", "failedPanel", "missionBriefPanel", "comingSoonPanel" })
		{
			fields[panel] = Make(panel, uiRoot.transform, Vector3.zero);
			((GameObject)fields[panel]).SetActive(false);
		}
		// The game-over banner stays out of the panels that GameOver hides.
		fields["gameOver"] = Hud<UISprite>("gameOver", uiRoot, false).gameObject;
		// The pause buttons sit under pausePanel, so they stay inactive until that panel is shown.
		foreach (string button in new[] { "resumeBut", "exitBut" })
		{
			fields[button] = Hud<UIButton>(button, (GameObject)fields["pausePanel"], true).gameObject;
			Box((GameObject)fields[button], Vector3.zero);
		}
		Make("Help", uiRoot.transform, Vector3.zero).AddComponent<Help>();

		GameObject alliedForce = Make("AlliedForce", null, Vector3.zero);
		alliedForce.SetActive(false);
		GameObject[] allies = new GameObject[3];
		for (int i = 0; i < allies.Length; i++)
		{
			// Waiting allies without a route or targets, 15 apart: i = 0, 1, 2 gives x = -75, -60,
			// -45, all at z = 100.
			allies[i] = Tank("AlliedTank" + (i + 1), alliedForce, new Vector3(-75.0f + 15.0f * i, 0.0f, 100.0f), GlobalInfo.AIType.Waiting, null, new GameObject[0], enemyMissile);
			// Replaces the Tank tag that Tank set.
			allies[i].tag = "AlliedTank";
		}
		fields["mission2_alliedforce"] = alliedForce;
		// Two buildings at x = 60 and 80, z = 100, under the Buildings root rather than a level;
		// they are mission 6's temporary buildings and the targets of Tank6 and its
		// reinforcements.
		GameObject[] targets = { Building("Building1", new Vector3(60.0f, 0.0f, 100.0f)), Building("Building2", new Vector3(80.0f, 0.0f, 100.0f)) };
		foreach (GameObject building in targets)
		{
			// Under the active Buildings root, their Awake has already run before this disables
			// them.
			building.GetComponent<BuildingBehaviour>().enabled = false;
		}
		fields["mission6_tempBuildings"] = targets;
		fields["mission5_Target"] = Make("mission5_Target", null, new Vector3(0.0f, 0.0f, 150.0f));
		fields["mission6_Target"] = Make("mission6_Target", null, new Vector3(70.0f, 0.0f, 100.0f));
		((GameObject)fields["mission5_Target"]).SetActive(false);
		((GameObject)fields["mission6_Target"]).SetActive(false);

		// Each mission i (0 to 5) gets an inactive root, a hidden label, a brief under the
		// inactive brief panel and a new enemy list, so a rebuild never mixes old enemies into the
		// lists.
		GameObject[] levels = new GameObject[6];
		GameObject[] labels = new GameObject[6];
		GameObject[] briefs = new GameObject[6];
		for (int i = 0; i < levels.Length; i++)
		{
			levels[i] = Make("Mission" + (i + 1), null, Vector3.zero);
			levels[i].SetActive(false);
			labels[i] = Hud<UILabel>("MissionLabel" + (i + 1), childPanel, false).gameObject;
			briefs[i] = Make("MissionBrief" + (i + 1), ((GameObject)fields["missionBriefPanel"]).transform, Vector3.zero);
			enemies[i] = new List<GameObject>();
		}
		fields["missionLevels"] = levels;
		fields["missionLables"] = labels;
		fields["missionBrief"] = briefs;

		// Mission 1, cannon only: a driving truck and a jeep that waits for the first shot.
		Truck("Truck1", levels[0], new Vector3(-30.0f, 0.0f, -100.0f), Route("Route1", new Vector3(-30.0f, 0.0f, 100.0f), new Vector3(-30.0f, 0.0f, 300.0f)), false);
		// isJeep true also makes the jeep passive, because Truck copies it into isPassive.
		Truck("Jeep1", levels[0], new Vector3(40.0f, 0.0f, -80.0f), Route("JeepRoute1", new Vector3(40.0f, 0.0f, 100.0f)), true);
		// Mission 2: an aggressive tank that drives to the allied force and fights it, a waiting
		// tank facing it, and a truck that escapes unless stopped.
		Tank("Tank2", levels[1], new Vector3(-60.0f, 0.0f, 0.0f), GlobalInfo.AIType.Aggresive,
			Route("Route2", new Vector3(-60.0f, 0.0f, 30.0f), new Vector3(-60.0f, 0.0f, 70.0f)), allies, enemyMissile);
		// Both mission 2 tanks take the three allies as their targets.
		Tank("WaitingTank2", levels[1], new Vector3(-100.0f, 0.0f, 60.0f), GlobalInfo.AIType.Waiting, Route("WaitRoute2", new Vector3(-100.0f, 0.0f, 80.0f)), allies, enemyMissile);
		Truck("Truck2", levels[1], new Vector3(30.0f, 0.0f, -60.0f), Route("TruckRoute2", new Vector3(30.0f, 0.0f, 0.0f), new Vector3(30.0f, 0.0f, 60.0f)), false);
		// Mission 3: an idle tank in view, an iron car that shells a building, a looping jeep car
		// and a mission object.
		Tank("IdleTank3", levels[2], new Vector3(0.0f, 0.0f, -60.0f), GlobalInfo.AIType.Idle, Route("IdleRoute3", new Vector3(0.0f, 0.0f, 0.0f)), new GameObject[0], enemyMissile);
		// The outpost goes under the Buildings root, not levels[2], so it is active from the start
		// whatever mission is shown.
		GameObject outpost = Building("Outpost3", new Vector3(100.0f, 0.0f, 60.0f));
		outpost.GetComponent<BuildingBehaviour>().health = 1.0f;
		IronCar("IronCar3", levels[2], new Vector3(100.0f, 0.0f, -20.0f), Route("IronRoute3", new Vector3(100.0f, 0.0f, 20.0f)), outpost);
		// Built with Unit directly, so only the collider, the Soldier tag and the behaviour come
		// with it; the rest is set below.
		GameObject jeepCar = Unit<JeppCarBehaviour>("JeepCar3", levels[2], new Vector3(-80.0f, 0.0f, -60.0f), "Soldier");
		jeepCar.GetComponent<JeppCarBehaviour>().waypoints = Route("LoopRoute3", new Vector3(-80.0f, 0.0f, -20.0f), new Vector3(-40.0f, 0.0f, -40.0f), new Vector3(-80.0f, 0.0f, -80.0f));
		jeepCar.GetComponent<JeppCarBehaviour>().explosion = Effect("Explosion");
		// Truck leaves isPassive false here, since isJeep is false; the lines below then change
		// it.
		TruckBehaviour convoy = Truck("Convoy3", levels[2], new Vector3(40.0f, 0.0f, 0.0f), Route("ConvoyRoute3", new Vector3(40.0f, 0.0f, 200.0f)), false);
		convoy.missionObject = true;
		convoy.isPassive = true;
		// Missions 4 and 5: a tank and a truck each.
		Tank("Tank4", levels[3], new Vector3(-20.0f, 0.0f, -40.0f), GlobalInfo.AIType.Aggresive, Route("Route4", new Vector3(-20.0f, 0.0f, 0.0f)), allies, enemyMissile);
		Truck("Truck4", levels[3], new Vector3(20.0f, 0.0f, -60.0f), Route("TruckRoute4", new Vector3(20.0f, 0.0f, 200.0f), new Vector3(20.0f, 0.0f, 400.0f)), false);
		Tank("Tank5", levels[4], new Vector3(0.0f, 0.0f, 120.0f), GlobalInfo.AIType.Idle, Route("Route5", new Vector3(0.0f, 0.0f, 100.0f)), new GameObject[0], enemyMissile);
		Truck("Jeep5", levels[4], new Vector3(40.0f, 0.0f, 140.0f), Route("JeepRoute5", new Vector3(40.0f, 0.0f, 300.0f)), true);
		// Mission 6: a tank that attacks the buildings, and two reinforcements sent in later.
		Tank("Tank6", levels[5], new Vector3(70.0f, 0.0f, 20.0f), GlobalInfo.AIType.Aggresive, Route("Route6", new Vector3(70.0f, 0.0f, 60.0f)), targets, enemyMissile);
		// Waiting tanks at x = 50 and 90, z = -40, each with its own one-point route; they start
		// inactive inside the level.
		GameObject[] reinforcements = new GameObject[2];
		for (int i = 0; i < reinforcements.Length; i++)
		{
			reinforcements[i] = Tank("Reinforcement6" + (i + 1), levels[5], new Vector3(50.0f + 40.0f * i, 0.0f, -40.0f), GlobalInfo.AIType.Waiting,
				Route("ReinforcementRoute6" + (i + 1), new Vector3(50.0f + 40.0f * i, 0.0f, 60.0f)), targets, enemyMissile);
			reinforcements[i].SetActive(false);
		}
		fields["mission6_reinforcement"] = reinforcements;
		// Only direct children of each level root are enemies, so routes and buildings are left
		// out while the inactive reinforcements are kept.
		for (int i = 0; i < levels.Length; i++)
		{
			foreach (Transform enemy in levels[i].transform)
			{
				enemies[i].Add(enemy.gameObject);
			}
		}

		controller = android ? gameManager.AddComponent<EventHandlerAndroid>() : gameManager.AddComponent<EventHandler>();
		foreach (KeyValuePair<string, object> field in fields)
		{
			// Looked up on the runtime type, so either controller's public fields are found; a
			// null lookup skips the entry.
			FieldInfo info = controller.GetType().GetField(field.Key);
			if (info != null)
			{
				info.SetValue(controller, field.Value);
			}
		}
	}

	/// <summary>
	/// The parent is set first, so position is local to it; with no parent it is the world
	/// position.
	/// </summary>
	static GameObject Make(string name, Transform parent, Vector3 position, string tag = "Untagged")
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.parent = parent;
		go.transform.localPosition = position;
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 size)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}

	/// <summary>
	/// The active state is set before the component is added, so a hidden element's behaviour gets
	/// no Awake while it stays hidden; callers take .gameObject where the field wants the object.
	/// </summary>
	static T Hud<T>(string name, GameObject panel, bool shown) where T : Component
	{
		GameObject go = Make(name, panel.transform, Vector3.zero);
		go.SetActive(shown);
		return go.AddComponent<T>();
	}

	static GameObject Effect(string name)
	{
		return Make(name, prefabs.transform, Vector3.zero);
	}

	/// <summary>
	/// A homing missile template under Prefabs, with a Rigidbody, its own Trail child and its own
	/// effect templates.
	/// </summary>
	static GameObject Missile(string name, MoverMissile.MissileInfo kind, string tag, string targettag)
	{
		GameObject go = Make(name, prefabs.transform, Vector3.zero, tag);
		go.AddComponent<Rigidbody>();
		MoverMissile missile = go.AddComponent<MoverMissile>();
		missile.currentMissile = kind;
		missile.Seeker = true;
		missile.targettag = targettag;
		missile.trail = Make("Trail", go.transform, Vector3.zero);
		missile.explosion = Effect("MissileExplosion");
		missile.patriotExplosion = Effect("PatriotExplosion");
		missile.skid = Effect("Skid");
		missile.range = new Texture2D { name = "missileRange" };
		return go;
	}

	/// <summary>
	/// A route: a TankWaypointEditor whose children are the waypoints.
	/// </summary>
	static Transform[] Route(string name, params Vector3[] points)
	{
		// The route root sits at the world origin, so each waypoint's local position is its world
		// position. Route1 with two points gives Route1_1 and Route1_2, and only their transforms
		// are returned.
		GameObject route = Make(name, null, Vector3.zero);
		route.AddComponent<TankWaypointEditor>();
		Transform[] waypoints = new Transform[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			waypoints[i] = Make(name + "_" + (i + 1), route.transform, points[i]).transform;
		}
		return waypoints;
	}

	/// <summary>
	/// A 6 by 4 by 8 collider raised by 2 puts its base at the unit's y. The behaviour comes after
	/// the collider, and under an inactive level its Awake waits until the level is shown.
	/// </summary>
	static GameObject Unit<T>(string name, GameObject level, Vector3 position, string tag) where T : MonoBehaviour
	{
		GameObject go = Make(name, level.transform, position, tag);
		Box(go, new Vector3(6.0f, 4.0f, 8.0f)).center = new Vector3(0.0f, 2.0f, 0.0f);
		go.AddComponent<T>();
		return go;
	}

	/// <summary>
	/// Each tank gets its own effect templates and a shot point 3 up and 4 ahead; the two textures
	/// are shared.
	/// </summary>
	static GameObject Tank(string name, GameObject level, Vector3 position, GlobalInfo.AIType type, Transform[] waypoints, GameObject[] target, GameObject enemyMissile)
	{
		GameObject go = Unit<TankBehaviour>(name, level, position, "Tank");
		TankBehaviour tank = go.GetComponent<TankBehaviour>();
		tank.currentType = type;
		tank.waypoints = waypoints;
		tank.target = target;
		tank.groundToAirMissile = enemyMissile;
		tank.shotPos = Make("ShotPos", go.transform, new Vector3(0.0f, 3.0f, 4.0f)).transform;
		tank.explosion = Effect("Explosion");
		tank.destroyedTank = Effect("Wreck");
		tank.shotExplosion = Effect("ShotFlame");
		tank.groundExplosion = Effect("GroundExplosion");
		tank.healthBarTexture = healthBar;
		tank.rangeTexture = range;
		return go;
	}

	/// <summary>
	/// Returns the behaviour so callers can adjust it; isPassive follows isJeep unless a caller
	/// changes it.
	/// </summary>
	static TruckBehaviour Truck(string name, GameObject level, Vector3 position, Transform[] waypoints, bool isJeep)
	{
		TruckBehaviour truck = Unit<TruckBehaviour>(name, level, position, "Soldier").GetComponent<TruckBehaviour>();
		truck.waypoints = waypoints;
		truck.isJeep = isJeep;
		truck.isPassive = isJeep;
		truck.explosion = Effect("Explosion");
		truck.healthBarTexture = healthBar;
		truck.rangeTexture = range;
		return truck;
	}

	static void IronCar(string name, GameObject level, Vector3 position, Transform[] waypoints, GameObject target)
	{
		IronCarBehaviour car = Unit<IronCarBehaviour>(name, level, position, "Soldier").GetComponent<IronCarBehaviour>();
		car.waypoints = waypoints;
		car.target = target;
		car.explosion = Effect("Explosion");
		car.shotFlame = Effect("ShotFlame");
		car.buildingExplosion = Effect("BuildingExplosion");
		car.healthBarTexture = healthBar;
		car.rangeTexture = range;
	}

	static GameObject Building(string name, Vector3 position)
	{
		return Unit<BuildingBehaviour>(name, buildings, position, "Building");
	}
}
