/*
 * Runs one mission of the drone game. Start resets the shared GlobalInfo.MainGameInfo state, picks
 * the time limit from currentMission and starts LevelStart, which shows that mission's label and
 * enemy group. Update then runs every frame in a set order: missile caps, failure and clear
 * checks, pause cleanup, patriot taps, camera pan and zoom, rifle fire with overheating,
 * countdown, gauges, shake and button states. The public On… methods are UI callbacks for weapons,
 * zoom, glow and the pause, exit, failure and clear panels. Most of them, and most of Update, do
 * nothing while pauseFlag is set.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Reads and writes the static GlobalInfo.MainGameInfo throughout, so the other scripts that read
/// those flags see changes in the same frame.
/// </summary>
public class EventHandler : MonoBehaviour
{
	//Missile
	public float missile_Reloading_Time = 3.0f;

	/// <summary>
	/// True from a missile launch until MissileLaunchAction has waited out the reload;
	/// OnShotReleased ignores missile releases while it is set.
	/// </summary>
	private bool missile_Launched_Flag = false;

	//Patriot
	public float patriot_Reloading_Time = 3.0f;

	/// <summary>
	/// Set when a patriot is fired and cleared by PatriotLaunchAction, so taps in between launch
	/// nothing.
	/// </summary>
	private bool patriot_Launch_Flag = false;

	//Cannon
	public float rifle_reloading_Time = 5.0f;

	/// <summary>
	/// True while the rifle is firing; Update raycasts and heats the gun only while it is set.
	/// </summary>
	private bool rifle_Shot_Flag = false;

	/// <summary>
	/// Turned on by NoiseEffect after a hit and off by Update once timeCounter reaches one second.
	/// </summary>
	private bool camVibrationFlag = false;

	/// <summary>
	/// Current shake distance along the camera's local Z; OnDamage sets it to cameraInterpolation
	/// and Update shrinks it each frame.
	/// </summary>
	private float tempVibVal = 0.0f;

	/// <summary>
	/// Seconds elapsed in the current shake; Update also uses it as the fraction by which the
	/// amplitude is cut each frame.
	/// </summary>
	private float timeCounter = 0.0f;

	/// <summary>
	/// Starting shake amplitude, copied into tempVibVal on every hit.
	/// </summary>
	private float cameraInterpolation = 100.0f;

	/// <summary>
	/// Seconds since the last rifle impact was spawned; a new raycast happens once it reaches 0.15.
	/// Starting at 0.1 puts the first impact about 0.05 seconds after the trigger is first held.
	/// </summary>
	private float rifle_bullet_time = 0.1f;

	/// <summary>
	/// Flips on every shaking frame so the camera is pushed forward and back in turn.
	/// </summary>
	private bool inverseFlag = false;

	/// <summary>
	/// Seconds of fire so far; divided by rifle_reloading_Time it gives the heat gauge, and going
	/// past that time triggers overheating.
	/// </summary>
	private float rifle_Shooting_Time = 0.0f;

	/// <summary>
	/// Seconds spent cooling since overheating, used to drain the gauge.
	/// </summary>
	private float rifle_InverseShooting_Time = 0.0f;

	/// <summary>
	/// True from overheating until RifleReloadingAction finishes; OnShotPressed will not start fire
	/// while it is set.
	/// </summary>
	private bool rifleWaitingFlag = false;

	//Public variables
	public GameObject wind;

	public GameObject mainDroneSound;

	public GameObject levelFailSound;

	public GameObject levelClearSound;

	public UILabel missileCount;

	/// <summary>
	/// Source of the pan axes and the Fire1 button that Update turns into camera motion and shots.
	/// </summary>
	public TouchController touchController;

	public GameObject player_airToGroundMissile;

	public GameObject fire_Anim;

	public GameObject sparkPrefab;

	public GameObject bombedSite;

	public GameObject overHeat;

	public GameObject zoom_But;

	public GameObject missile_But;

	public GameObject rifle_But;

	public GameObject missile_Aim;

	public UISlider missile_Sprite;

	public UISlider patriot_Sprite;

	public UISlider cannon_Sprite;

	/// <summary>
	/// Shows health as a fraction of the 300 starting health.
	/// </summary>
	public UISlider armor;

	public UILabel point;

	public UILabel time_Label;

	public GameObject cannon_Lock;

	public GameObject cannon_Aim;

	public GameObject missile_Normal_Lock;

	public GameObject missile_Green_Lock;

	public GameObject brokenWindow;

	public GameObject tvAnim;

	public GameObject camChangeBut;

	//level infomation
	public GameObject[] missionLables;

	/// <summary>
	/// One object per mission whose children are the enemies: FindEnemy points at them,
	/// OnShotPressed alerts them, and Update counts the mission as cleared once the current one has
	/// no children left.
	/// </summary>
	public GameObject[] missionLevels;

	/// <summary>
	/// Indexed with currentMission after Update has already advanced it, so OnClearNextPressed
	/// shows the next mission's brief.
	/// </summary>
	public GameObject[] missionBrief;

	GameObject target;

	/// <summary>
	/// Ensures GameOver starts once, since the failure condition stays true on later frames.
	/// </summary>
	bool gameOverFlag = false;

	//mission6 temp
	public GameObject gameOver;

	public GameObject mission2_alliedforce;

	public GameObject mission5_Target;

	public GameObject mission6_Target;

	/// <summary>
	/// Buildings whose BuildingBehaviour is enabled when mission index 5 starts.
	/// </summary>
	public GameObject[] mission6_tempBuildings;

	public GameObject patriotMissile;

	public GameObject playerMissileShotSound;

	public GameObject cannonShotSound;

	/// <summary>
	/// Activated and alerted by Mission6 150 seconds into mission index 5.
	/// </summary>
	public GameObject[] mission6_reinforcement;

	//mission6 temp

	public GameObject hitSound;

	/// <summary>
	/// Its forward direction orients every player missile and patriot spawned here.
	/// </summary>
	public Transform shotAngle;

	public GameObject resumeBut;

	public GameObject exitBut;

	public GameObject pausePanel;

	public GameObject levelClearPanel;

	public GameObject exitPanel;

	public GameObject failedPanel;

	public GameObject missionBriefPanel;

	public GameObject comingSoonPanel;

	/// <summary>
	/// Rig that carries the camera; Update turns it, pans it and clamps it to the play area.
	/// </summary>
	public GameObject cameraHandler;

	public GameObject uiMainPanel;

	public GameObject uiChildPanel;

	public GameObject touchHandler;

	public Texture2D enemyTarget;

	/// <summary>
	/// Edge indicators; FindEnemy activates one of these six for each enemy outside the view cone,
	/// chosen by the enemy's side and height.
	/// </summary>
	public GameObject topLeftSprite,leftSprite,bottomLeftSprite;

	public GameObject topRightSprite,rightSprite,bottomRightSprite;

	/// <summary>
	/// Play time in seconds, advanced only while unpaused.
	/// </summary>
	float time=0f;
	/// <summary>
	/// Last forward and sideways pan inputs; when the input drops to zero they decay toward zero so
	/// the camera glides to a stop.
	/// </summary>
	float prevSpd=0;
	float prevStr = 0;

	/// <summary>
	/// Set by a press inside the middle band of the screen; a release counts as a patriot tap only
	/// after it.
	/// </summary>
	bool patriotPressFlag = false;
	/// <summary>
	/// Screen position of that press, compared with the release to tell a tap from a drag.
	/// </summary>
	Vector3 patriotPressPos = Vector3.zero;
	/// <summary>
	/// Whether the current mission's enemies have already been sent BulletNotify.
	/// </summary>
	bool missionSignal = false;
	/// <summary>
	/// Missiles fired this mission, checked against the per-mission cap in Update.
	/// </summary>
	int missileLaunchedCount = 0;
	float guiTime = 0f;
	/// <summary>
	/// Mission length in seconds from Start; Update fails the mission when the countdown reaches
	/// zero.
	/// </summary>
	float timeLimit = 0f;

	/// <summary>
	/// Resets shared state when the scene loads, before any Update runs, so values left by a
	/// previous mission, pause or game over do not carry over.
	/// </summary>
	void Start( )
	{
		// Requests 60 frames per second; the pan and shake in Update move a fixed distance per
		// frame, so their speed follows the frame rate.
		Application.targetFrameRate = 60;
		GlobalInfo.MainGameInfo.point = 0;
		GlobalInfo.MainGameInfo.currentWeapon = GlobalInfo.WeaponMode.Rifle;
		GlobalInfo.MainGameInfo.levelUpFlag = false;
		GlobalInfo.MainGameInfo.camMode = false;
		GlobalInfo.MainGameInfo.darkCamMode = false;
		GlobalInfo.MainGameInfo.pauseFlag = false;
		target = new GameObject ("Target");
		GlobalInfo.MainGameInfo.health = 300.0f;
		GlobalInfo.MainGameInfo.missionFailure = false;
		GlobalInfo.MainGameInfo.gameTimeCounter = 0.0f;
		// Time scale survives scene loads, so this clears a zero left by a pause or exit prompt.
		Time.timeScale = 1.0f;

		if (GlobalInfo.MainGameInfo.soundFlag) {
			AudioListener.volume = 1.0f;
		} else {
			AudioListener.volume = 0.0f;
		}

		// Wind is shown only for mission indices 0 to 2.
		if (GlobalInfo.MainGameInfo.currentMission > 2) {
			wind.SetActive (false);
		} else {
			wind.SetActive (true);
		}

		if (GlobalInfo.MainGameInfo.musicFlag) {
			GetComponent<AudioSource> ().enabled = true;
		} else {
			GetComponent<AudioSource> ().enabled = false;
		}

		// Time limit per mission index. Any other index leaves timeLimit at 0, which Update reads
		// as time already up.
		switch (GlobalInfo.MainGameInfo.currentMission)
		{
		case 0:		//mission 1
			timeLimit = 60f;
			break;
			
		case 1:		//mission 2
			timeLimit = 150f;
			break;
			
		case 2:		//mission 3
			timeLimit = 200f;
			break;
			
		case 3:		//mission4
			timeLimit = 240f;
			break;
			
		case 4:		//mission5
			timeLimit = 300f;
			break;
			
		case 5:		//mission6
			// Mission index 5 enables the behaviour on each of its extra target buildings.
			foreach(GameObject targetBuilding in mission6_tempBuildings)
			{
				targetBuilding.GetComponent<BuildingBehaviour>().enabled = true;
			}
			timeLimit = 400f;
			break;
			
		default:
			
			break;
		}

		// LevelStart runs up to its first yield right away, so the HUD is set before the first
		// Update.
		StartCoroutine (LevelStart());
	}

	/// <summary>
	/// Sets the HUD and mission objects for currentMission, then one frame later attaches a fresh
	/// fade to the mission label.
	/// </summary>
	IEnumerator LevelStart()
	{
		missionSignal = false;
		missileLaunchedCount = 0;

		// Start always selects the rifle just before this, so in practice the cannon lock is shown
		// and the missile lock hidden.
		if(GlobalInfo.MainGameInfo.currentWeapon == GlobalInfo.WeaponMode.Missile)
		{
			missile_Normal_Lock.SetActive(true);
			
			cannon_Lock.SetActive(false);
		}
		else if(GlobalInfo.MainGameInfo.currentWeapon == GlobalInfo.WeaponMode.Rifle)
		{
			missile_Normal_Lock.SetActive(false);
			
			cannon_Lock.SetActive(true);
		}

		brokenWindow.SetActive (false);

		GlobalInfo.MainGameInfo.health = 300.0f;

		// Gauge starts full: 300 / 300 gives 1.
		armor.value = GlobalInfo.MainGameInfo.health / 300.0f;

		GlobalInfo.MainGameInfo.missionFailure = false;

		if (GlobalInfo.MainGameInfo.currentMission == 0) 	//mission1
		{
			// Mission index 0 has no missiles: the button and its gauge are hidden.
			missile_But.SetActive(false);
			
			missile_Sprite.gameObject.SetActive(false);
		}

		if (GlobalInfo.MainGameInfo.currentMission == 1)
		{
			mission2_alliedforce.SetActive(true);
		}

		if (GlobalInfo.MainGameInfo.currentMission == 4)	//mission5
		{
			mission5_Target.SetActive(true);
		}

		//level 6
		if (GlobalInfo.MainGameInfo.currentMission == 5)
		{
			// Mission index 5 also starts the timed reinforcement wave.
			mission6_Target.SetActive(true);

			StartCoroutine(Mission6());
		}
		//level 6


		foreach (GameObject label in missionLables)
		{
			// Only the current mission's label stays visible.
			label.SetActive(false);
		}

		missionLables [GlobalInfo.MainGameInfo.currentMission].SetActive (true);

		// A leftover tween is removed first. Destroy takes effect at the end of the frame, so the
		// new tween is added after the yield; otherwise GetComponent could still return the old
		// one.
		if(missionLables [GlobalInfo.MainGameInfo.currentMission].GetComponent<TweenAlpha>() != null)
		{
			Destroy(missionLables [GlobalInfo.MainGameInfo.currentMission].GetComponent<TweenAlpha>());
		}
		yield return new WaitForEndOfFrame ();
		// Fades the label from opaque to transparent over 7 seconds.
		missionLables [GlobalInfo.MainGameInfo.currentMission].AddComponent<TweenAlpha> ();
		missionLables [GlobalInfo.MainGameInfo.currentMission].GetComponent<TweenAlpha> ().from = 1.0f;
		missionLables [GlobalInfo.MainGameInfo.currentMission].GetComponent<TweenAlpha> ().to = 0.0f;
		missionLables [GlobalInfo.MainGameInfo.currentMission].GetComponent<TweenAlpha> ().duration = 7.0f;

		// Activating the enemy group starts the mission; Update clears it once this object has no
		// children.
		missionLevels [GlobalInfo.MainGameInfo.currentMission].SetActive (true);

		ConsoliAds.Instance.LogScreen ("DroneAttack_"+GlobalInfo.MainGameInfo.currentMission);
	}

	IEnumerator Mission6()
	{
		// WaitForSeconds uses scaled time, so pauses that set the time scale to 0 hold the wave
		// back.
		yield return new WaitForSeconds (150.0f);

		foreach (GameObject reinforcement in mission6_reinforcement)
		{
			reinforcement.SetActive(true);

			reinforcement.SendMessage("BulletNotify",SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Order matters here: the failure and clear checks set pauseFlag before the input, camera and
	/// rifle sections read it in the same frame.
	/// </summary>
	void Update ()
	{
		// Reload times and missile caps are reapplied every frame. The cap takes effect one launch
		// late: in index 1 the 11th launch starts its reload with the finite 15 seconds, so one
		// more launch is accepted after it, that reload never ends and the counter reads 0 / 12.
		switch (GlobalInfo.MainGameInfo.currentMission)
		{
			case 1:		//mission 2
				missile_Reloading_Time = 15.0f;
				patriot_Reloading_Time = 1.0f;
				if(missileLaunchedCount >= 11)
				{
					missile_But.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;

					missile_Reloading_Time = Mathf.Infinity;
				}
				missileCount.text = (12-missileLaunchedCount).ToString() + " / 12";
				break;
				
			case 2:		//mission 3
				missile_Reloading_Time = 14.0f;
				patriot_Reloading_Time = 1.5f;
				if(missileLaunchedCount >= 9)
				{
					missile_But.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
					
					missile_Reloading_Time = Mathf.Infinity;
				}
				missileCount.text = (10-missileLaunchedCount).ToString() + " / 10";
				break;
				
			case 3:		//mission4
				missile_Reloading_Time = 13.0f;
				patriot_Reloading_Time = 1.5f;
				if(missileLaunchedCount >= 9)
				{
					missile_But.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
					
					missile_Reloading_Time = Mathf.Infinity;
				}
				missileCount.text = (10-missileLaunchedCount).ToString() + " / 10";
				break;
				
			case 4:		//mission5
				missile_Reloading_Time = 12.0f;
				patriot_Reloading_Time = 1.5f;
				if(missileLaunchedCount >= 13)
				{
					missile_But.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
					
					missile_Reloading_Time = Mathf.Infinity;
				}
				missileCount.text = (14-missileLaunchedCount).ToString() + " / 14";
				break;
				
			case 5:		//mission6
				missile_Reloading_Time = 7.0f;
				patriot_Reloading_Time = 1.0f;
				if(missileLaunchedCount >= 24)
				{
					missile_But.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
					
					missile_Reloading_Time = Mathf.Infinity;
				}
				missileCount.text = (25-missileLaunchedCount).ToString() + " / 25";
				break;
				
			default:
				
				break;
		}

		// The Home key skips the rest of this frame's work.
		if (Input.GetKeyDown (KeyCode.Home)) {
			return;
		}

		// Runs in every mission, not only when the allied force is active, so this object must
		// keep more than two children for any mission to go on.
		if (mission2_alliedforce.transform.childCount <= 2) {
			
			GlobalInfo.MainGameInfo.missionFailure = true;
		}

		// Health at or below zero or the failure flag ends the game; pauseFlag freezes input from
		// this frame on.
		if (GlobalInfo.MainGameInfo.health <= 0.0f || GlobalInfo.MainGameInfo.missionFailure) {

			GlobalInfo.MainGameInfo.pauseFlag = true;

			if(gameOverFlag == false)
				StartCoroutine (GameOver ());

			gameOverFlag = true;
		}

		// Keeps the index within 0 to 6, where 6 means every mission has been cleared.
		GlobalInfo.MainGameInfo.currentMission = Mathf.Clamp (GlobalInfo.MainGameInfo.currentMission, 0, 6);
		
		// An empty enemy group clears the mission. ClearAction sets pauseFlag before its first
		// yield, so FindEnemy and OnShotPressed, which index missionLevels with the new and
		// possibly 6 value, are skipped.
		if(GlobalInfo.MainGameInfo.currentMission < 6 && missionLevels [GlobalInfo.MainGameInfo.currentMission].transform.childCount == 0)
		{
			GlobalInfo.MainGameInfo.currentMission++;
			
			OnMissionClear();
		}

		// While paused, any rifle fire and its effects are stopped every frame.
		if (GlobalInfo.MainGameInfo.pauseFlag) {
			camChangeBut.GetComponent<BoxCollider>().enabled = false;

			cannonShotSound.SetActive(false);

			// An overheated gun keeps its full heat so RifleReloadingAction can finish the
			// cooldown; otherwise heat goes back to 0.
			if(rifle_Shooting_Time >= rifle_reloading_Time)
			{

			}
			else
			{
				rifle_Shooting_Time = 0.0f;
			}

			cannon_Aim.GetComponent<UISprite>().color = new Color(1.0f,1.0f,1.0f,1.0f);
			
			rifle_Shot_Flag = false;
			
			if(fire_Anim.GetComponent<UISpriteAnimation> () != null)
			{
				Destroy (fire_Anim.GetComponent<UISpriteAnimation> ());
			}
			
			fire_Anim.SetActive(false);

			if(cannon_Aim.GetComponent<UISpriteAnimation> () != null)
			{
				Destroy (cannon_Aim.GetComponent<UISpriteAnimation> ());
			}
		}

		if(GlobalInfo.MainGameInfo.pauseFlag == false)
		{
			camChangeBut.GetComponent<BoxCollider>().enabled = true;

			FindEnemy();

			// A press inside the middle 60% of the screen width may start a patriot tap, e.g.
			// between 256 and 1024 pixels on a 1280-wide screen.
			if (Input.GetMouseButtonDown (0))
			{
				Vector3 pressPos = Input.mousePosition;
		
				if(pressPos.x > Screen.width * 0.2f && pressPos.x < Screen.width * 0.8f)
				{
					patriotPressFlag = true;
		
					patriotPressPos = pressPos;
				}
			}
			
			if (Input.GetMouseButtonUp (0) && patriotPressFlag)
			{
				Vector3 releasePos = Input.mousePosition;
				
				// Counts as a tap only if the release is in the same band and less than 7 pixels
				// from the press.
				if(releasePos.x > Screen.width * 0.2f && releasePos.x < Screen.width * 0.8f && Vector3.Distance(patriotPressPos, releasePos) < 7.0f)
				{
					//patriot
					//ray set
					GameObject[] enemyMissiles = GameObject.FindGameObjectsWithTag("EnemyMissile");

					// With no enemy missile present this returns from Update itself, skipping the
					// camera, rifle, timer and HUD steps for this frame.
					if(enemyMissiles.Length == 0)
					{
						return;
					}

					// Fires only once the previous patriot's reload is over.
					if(patriot_Launch_Flag == false)
					{

						// Spawn point is 120 units along world −X and 30 to 40 units along world
						// −Z from the camera.
						Vector3 patriotMissilePos = new Vector3(-120.0f, 0.0f, Random.Range(-40.0f, -30.0f));

						Instantiate(patriotMissile, Camera.main.transform.position + patriotMissilePos, Quaternion.LookRotation(shotAngle.forward));
						
						patriot_Sprite.value = 0.0f;

						patriot_Launch_Flag = true;

						StartCoroutine(PatriotLaunchAction());

						playerMissileShotSound.SetActive(true);

					}
				}
				
				patriotPressPos = Vector3.zero;
			}
		}

		//camera work
		//rotate left and right
		if (rifleWaitingFlag) {
			
			// Cooldown time drains the heat gauge further down.
			rifle_InverseShooting_Time += Time.deltaTime;
		}

		// Pan input is read even when paused but applied only when not.
		float axisX = touchController.GetAxis("Mouse X");
		float axisY = touchController.GetAxis("Mouse Y");
		
		if(GlobalInfo.MainGameInfo.pauseFlag == false)
		{
			// The rig turns about its own vertical axis at 1.5 degrees per second while play goes
			// on.
			cameraHandler.transform.RotateAround(cameraHandler.transform.position, Vector3.up, Time.deltaTime * 1.5f);

			if(GlobalInfo.MainGameInfo.camMode)
			{
				// Zoomed in, the pan moves 3 units per input unit per frame; with no input the
				// last speed decays by a Time.deltaTime share per frame.
				if(axisY == 0.0f)
				{
					prevSpd = Mathf.Lerp(prevSpd,axisY,Time.deltaTime);

					cameraHandler.transform.Translate(new Vector3(0.0f, 0.0f,prevSpd * 3.0f),Space.Self);
				}
				else
				{
					prevSpd = axisY;

					cameraHandler.transform.Translate(new Vector3(0.0f, 0.0f, axisY * 3.0f),Space.Self);
				}

				if(axisX == 0.0f)
				{
					prevStr = Mathf.Lerp(prevStr,axisX,Time.deltaTime);

					cameraHandler.transform.Translate(new Vector3(prevStr * 3.0f, 0.0f,0.0f),Space.Self);
				}
				else
				{
					prevStr = axisX;

					cameraHandler.transform.Translate(new Vector3(axisX * 3.0f, 0.0f, 0.0f),Space.Self);
				}
			}
			else
			{
				// Unzoomed the pan is faster and stops sooner: at 60 fps a speed of 1 decays to
				// about 0.967 in one frame and still moves about 4.8 units.
				if(axisY == 0.0f)
				{
					prevSpd = Mathf.Lerp(prevSpd,axisY,Time.deltaTime * 2.0f);

					cameraHandler.transform.Translate(new Vector3(0.0f, 0.0f,prevSpd * 5.0f),Space.Self);
				}
				else
				{
					prevSpd = axisY;

					cameraHandler.transform.Translate(new Vector3(0.0f, 0.0f, axisY * 5.0f),Space.Self);
				}

				if(axisX == 0.0f)
				{
					prevStr = Mathf.Lerp(prevStr,axisX,Time.deltaTime * 2.0f);

					cameraHandler.transform.Translate(new Vector3(prevStr * 5.0f, 0.0f,0.0f),Space.Self);
				}
				else
				{
					prevStr = axisX;

					cameraHandler.transform.Translate(new Vector3(axisX * 5.0f, 0.0f, 0.0f),Space.Self);
				}
			}

			// Keeps the rig in the map: X within −740 to 630, Z within −650 to 650; height is left
			// as is.
			float tempX = cameraHandler.transform.position.x;

			float tempZ = cameraHandler.transform.position.z;

			tempX = Mathf.Clamp(tempX,-740f,630f);

			tempZ = Mathf.Clamp(tempZ,-650f,650f);

			cameraHandler.transform.position = new Vector3(tempX,cameraHandler.transform.position.y,tempZ);
			
			// Press of Fire1 starts shooting; release fires a missile or stops the rifle.
			if (touchController.GetButtonDown ("Fire1"))
			{
				OnShotPressed ();
			}

			if (touchController.GetButtonUp ("Fire1"))
			{
				OnShotReleased();
			}

			if (touchController.GetButton ("Fire1"))
			{
				
			}
		}

		// Zoom eases in: each frame closes a Time.deltaTime × 10 share of the gap, e.g. at 60 fps
		// from 35 toward 15 the first frame gives about 31.7. The patriot weapon matches no branch
		// and keeps the current field of view.
		if (GlobalInfo.MainGameInfo.camMode)
		{
			if (GlobalInfo.MainGameInfo.currentWeapon == GlobalInfo.WeaponMode.Missile) 
			{
				Camera.main.fieldOfView = Mathf.Lerp (Camera.main.fieldOfView, 20.0f, Time.deltaTime * 10.0f);
			} 
			else if (GlobalInfo.MainGameInfo.currentWeapon == GlobalInfo.WeaponMode.Rifle)
			{
				Camera.main.fieldOfView = Mathf.Lerp (Camera.main.fieldOfView, 15.0f, Time.deltaTime * 10.0f);
			}
		}
		else
		{
			if(GlobalInfo.MainGameInfo.currentWeapon == GlobalInfo.WeaponMode.Missile)
			{
				Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView,40.0f,Time.deltaTime * 10.0f);
			}
			else if(GlobalInfo.MainGameInfo.currentWeapon == GlobalInfo.WeaponMode.Rifle)
			{
				Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView,35.0f,Time.deltaTime * 10.0f);
			}
		}
		//camera work

		//rifle
		if(rifleWaitingFlag == false)
		{
			// While not overheated the gauge shows heat rising as rifle_Shooting_Time /
			// rifle_reloading_Time.
			rifle_InverseShooting_Time = 0.0f;
			
			cannon_Sprite.GetComponent<UISlider>().value = rifle_Shooting_Time / rifle_reloading_Time;
		}
		else
		{
			cannonShotSound.SetActive(false);
			
			// While cooling it drains from 1 to 0: 2 seconds into a 5-second cooldown it shows (5
			// − 2) / 5 = 0.6.
			cannon_Sprite.GetComponent<UISlider>().value = (rifle_reloading_Time - rifle_InverseShooting_Time) / rifle_reloading_Time;
		}

		// Continuous fire runs each frame while the trigger is held and play goes on.
		if (rifle_Shot_Flag && GlobalInfo.MainGameInfo.pauseFlag == false) {

			rifle_bullet_time += Time.deltaTime;

			Color aimColor = cannon_Aim.GetComponent<UISprite>().color;

			// Green and blue fall by 0.1 per second, turning the aim redder the longer the gun
			// fires.
			Color newColor = new Color(aimColor.r, Mathf.Clamp(aimColor.g - Time.deltaTime * 0.1f, 0.0f, 1.0f), Mathf.Clamp(aimColor.b - Time.deltaTime * 0.1f, 0.0f, 1.0f), aimColor.a);

			cannon_Aim.GetComponent<UISprite>().color = newColor;

			// At most one impact per 0.15 seconds. The timer resets only when the ray hits, so
			// after a miss the ray is cast again every frame.
			if(rifle_bullet_time >= 0.15f)
			{

				//ray set
				Ray ray = Camera.main.ScreenPointToRay (new Vector3 (Screen.width * 0.5f, Screen.height * 0.5f, 0.0f));
								
				RaycastHit hit;

				if (Physics.Raycast (ray, out hit, Mathf.Infinity))
				{
					Instantiate(sparkPrefab,hit.point,Quaternion.identity);

					Instantiate(bombedSite,hit.point + new Vector3(0.0f, 1.0f, 0.0f),Quaternion.identity);
			
					rifle_bullet_time = 0.0f;			
				}

				// A missed ray leaves hit.collider null, so no damage is sent. Soldiers take 50
				// per impact, tanks 0.05.
				if (hit.collider != null && hit.collider.CompareTag ("Soldier"))
				{
					hit.collider.gameObject.SendMessage("Damage", 50.0f, SendMessageOptions.DontRequireReceiver);
				}
				else if (hit.collider != null && hit.collider.CompareTag ("Tank"))
				{
					hit.collider.gameObject.SendMessage("Damage", 0.05f, SendMessageOptions.DontRequireReceiver);
				}
			}

			// Heat builds while firing; after more than rifle_reloading_Time seconds of it the gun
			// overheats, stops and begins its cooldown.
			rifle_Shooting_Time += Time.deltaTime;

			if(rifle_Shooting_Time > rifle_reloading_Time)
			{
				rifle_Shot_Flag = false;

				rifleWaitingFlag = true;

				if(fire_Anim.GetComponent<UISpriteAnimation> () != null)
				{
					Destroy (fire_Anim.GetComponent<UISpriteAnimation> ());
				}
				
				fire_Anim.SetActive(false);

				cannon_Aim.GetComponent<UISprite>().color = new Color(1.0f,1.0f,1.0f,1.0f);

				if(cannon_Aim.GetComponent<UISpriteAnimation> () != null)
				{
					Destroy (cannon_Aim.GetComponent<UISpriteAnimation> ());
				}

				StartCoroutine(RifleReloadingAction());
			}
		}
		//rifle

		if (GlobalInfo.MainGameInfo.pauseFlag == false) {

			// The mission clock only runs while unpaused.
			time += Time.deltaTime;
			
			GlobalInfo.MainGameInfo.gameTimeCounter += Time.deltaTime;
		}

		int hour = (int)(time / 3600.0f);
		
		int minute = (int)(time / 60.0f);
		
		int second = (int)(time % 60.0f);
		
		string hourText = string.Empty;
		
		string minuteText = string.Empty;
		
		string secondText = string.Empty;
		
		if (hour < 10)
		{
			hourText = "0" + hour.ToString();
		}
		else
		{
			hourText = hour.ToString();
		}
		
		if (minute < 10) {
			minuteText = "0" + minute.ToString ();
		} else {
			minuteText = minute.ToString ();
		}

		if (second < 10) {
			secondText = "0" + second.ToString ();
		} else {
			secondText = second.ToString ();
		}

		// Shows whole seconds left. The cast truncates, so with a 60-second limit and 59.2 seconds
		// played it shows 0 and the next check fails the mission.
		time_Label.text = "Time:" + ((int)(timeLimit - GlobalInfo.MainGameInfo.gameTimeCounter)).ToString ();
		
		if((int)(timeLimit - GlobalInfo.MainGameInfo.gameTimeCounter) <= 0)
		{
			
			GlobalInfo.MainGameInfo.missionFailure = true;
		}

		// Missile gauge grows by Time.deltaTime / reload each frame, e.g. half full 7.5 seconds
		// into a 15-second reload. An infinite reload adds 0, so the gauge stays put; the clamp
		// keeps it at most 1.
		float temp = missile_Sprite.value;

		temp += Time.deltaTime * (1.0f / missile_Reloading_Time);

		missile_Sprite.value = temp;

		missile_Sprite.value = Mathf.Clamp (missile_Sprite.value, 0.0f, 1.0f);

		// The patriot gauge fills the same way from patriot_Reloading_Time.
		temp = patriot_Sprite.value;
		
		temp += Time.deltaTime * (1.0f / patriot_Reloading_Time);
		
		patriot_Sprite.value = temp;
		
		patriot_Sprite.value = Mathf.Clamp (patriot_Sprite.value, 0.0f, 1.0f);

		//VIBRATION
		if (camVibrationFlag)
		{
			// The camera moves forward and back by the current amplitude on alternate frames.
			inverseFlag = !inverseFlag;
			
			if(inverseFlag)
			{
				Camera.main.transform.localPosition += new Vector3(0.0f,0.0f,tempVibVal);
			}
			else
			{
				Camera.main.transform.localPosition += new Vector3(0.0f,0.0f,-tempVibVal);
			}
			
			// Multiplies the amplitude by (1 − timeCounter): barely shrinking at first, halving
			// each frame at half a second, and stopping once a full second has passed.
			tempVibVal -= tempVibVal * timeCounter;
			
			timeCounter += Time.deltaTime;
			
			if(timeCounter >= 1.0f)
			{
				timeCounter = 0.0f;
				
				camVibrationFlag = false;
			}
		}
		else
		{
			// Between shakes the camera eases back to the rig's origin.
			Camera.main.transform.localPosition = Vector3.Slerp(Camera.main.transform.localPosition,Vector3.zero,Time.deltaTime * 10.0f);
		}
		//VIBRATION

		point.text = GlobalInfo.MainGameInfo.point.ToString ();

		if(GlobalInfo.MainGameInfo.darkCamMode)
		{
			camChangeBut.GetComponent<UIButton> ().state = UIButtonColor.State.Pressed;
		}
		else
		{
			camChangeBut.GetComponent<UIButton> ().state = UIButtonColor.State.Normal;
		}

		if (!GlobalInfo.MainGameInfo.camMode)
		{
			zoom_But.GetComponent<UIButton>().state = UIButtonColor.State.Normal;
		}
		else
		{
			zoom_But.GetComponent<UIButton>().state = UIButtonColor.State.Pressed;
		}

		// Button highlights follow the chosen weapon, and the missile button shows disabled once
		// its reload is infinite. Choosing the missile also stops rifle fire.
		if(GlobalInfo.MainGameInfo.currentWeapon == GlobalInfo.WeaponMode.Missile)
		{
			rifle_Shot_Flag = false;

			missile_But.GetComponent<UIButton>().state = missile_Reloading_Time == Mathf.Infinity ? UIButtonColor.State.Disabled : UIButtonColor.State.Pressed;

			rifle_But.GetComponent<UIButton>().state = UIButtonColor.State.Normal;
		}
		else if(GlobalInfo.MainGameInfo.currentWeapon == GlobalInfo.WeaponMode.Rifle)
		{
			missile_But.GetComponent<UIButton>().state = missile_Reloading_Time == Mathf.Infinity ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal;

			rifle_But.GetComponent<UIButton>().state = UIButtonColor.State.Pressed;
		}
	}

	/// <summary>
	/// Cooldown after overheating: the overheat warning fades over 3 seconds, and after
	/// rifle_reloading_Time seconds it is hidden and the rifle is usable again with zero heat.
	/// </summary>
	IEnumerator RifleReloadingAction()
	{
		if(overHeat.GetComponent<TweenAlpha>() != null)
		{
			Destroy(overHeat.GetComponent<TweenAlpha>());
		}
		
		// Waits a frame so the destroyed tween is gone before a new one is added and looked up.
		yield return new WaitForEndOfFrame();

		overHeat.SetActive (true);

		overHeat.AddComponent<TweenAlpha> ();

		overHeat.GetComponent<TweenAlpha> ().from = 1.0f;

		overHeat.GetComponent<TweenAlpha> ().to = 0.0f;

		overHeat.GetComponent<TweenAlpha> ().duration = 3.0f;

		yield return new WaitForSeconds (rifle_reloading_Time);

		overHeat.SetActive (false);

		rifleWaitingFlag = false;

		rifle_Shooting_Time = 0.0f;
	}

	#region EventHandler
	public void OnShotPressed()
	{
		if (GlobalInfo.MainGameInfo.pauseFlag)
		{
			return;
		}

		// The first shot of a mission alerts every enemy in it once; LevelStart and ClearAction
		// reset the flag.
		if (missionSignal == false) {

			
			foreach(Transform tempTarget in missionLevels [GlobalInfo.MainGameInfo.currentMission].transform)
			{
				tempTarget.SendMessage("BulletNotify",SendMessageOptions.DontRequireReceiver);
			}

			missionSignal = true;
		}
		
		// The rifle starts firing only when not cooling down; the flash and aim animations added
		// here are removed when firing stops.
		if (GlobalInfo.MainGameInfo.currentWeapon == GlobalInfo.WeaponMode.Rifle && rifleWaitingFlag == false)
		{
			cannonShotSound.SetActive(true);
			
			fire_Anim.SetActive (true);
			
			fire_Anim.AddComponent ("UISpriteAnimation");
			
			fire_Anim.GetComponent<UISpriteAnimation>().namePrefix = "Fire_Anim_";
			
			rifle_Shot_Flag = true;

			cannon_Aim.AddComponent ("UISpriteAnimation");

			cannon_Aim.GetComponent<UISpriteAnimation>().namePrefix = "O_";
		}
	}

	/// <summary>
	/// On release a missile launches where the centre ray hits something, and the cannon stops
	/// wherever it points.
	/// </summary>
	public void OnShotReleased()
	{
		if (GlobalInfo.MainGameInfo.pauseFlag)
		{
			return;
		}

		// Ray through the screen centre, where the aim sits. A miss only matters for the missile;
		// the rifle branch runs either way.
		Ray ray = Camera.main.ScreenPointToRay (new Vector3 (Screen.width * 0.5f, Screen.height * 0.5f, 0.0f));
		
		RaycastHit hit;
	
		if (Physics.Raycast (ray, out hit, Mathf.Infinity) || GlobalInfo.MainGameInfo.currentWeapon == GlobalInfo.WeaponMode.Rifle)
		{
			switch (GlobalInfo.MainGameInfo.currentWeapon)
			{
			case GlobalInfo.WeaponMode.Missile:
				// Ignored while a missile is reloading.
				if (missile_Launched_Flag == false)
				{
					missileLaunchedCount++;

					Vector3 missilePos = new Vector3(-120.0f, 0.0f, Random.Range(-40.0f, -30.0f));

					Instantiate(player_airToGroundMissile, Camera.main.transform.position + missilePos, Quaternion.LookRotation(shotAngle.forward));
					
					missile_Sprite.value = 0.0f;

					missile_Launched_Flag = true;

					// If any tank is within 50 units of the aim point, the aim switches sprite and
					// shrinks from 1.5 to 1 scale in 0.5 seconds; the first tank found is enough.
					Collider[] colliders = Physics.OverlapSphere(hit.point, 50.0f);

					foreach(Collider col in colliders)
					{
						if(col.gameObject.CompareTag("Tank"))
						{
							missile_Aim.GetComponent<UISprite>().spriteName = "jo_G";

							missile_Aim.AddComponent<TweenScale>();

							missile_Aim.GetComponent<TweenScale>().from = new Vector3(1.5f,1.5f,1.5f);

							missile_Aim.GetComponent<TweenScale>().to = new Vector3(1.0f,1.0f,1.0f);

							missile_Aim.GetComponent<TweenScale>().duration = 0.5f;

							break;
						}
					}

					// Lifts the reload lock and restores the aim after missile_Reloading_Time.
					StartCoroutine(MissileLaunchAction());

					playerMissileShotSound.SetActive(true);
				}

				break;
				
			case GlobalInfo.WeaponMode.Rifle:

				// Release stops rifle fire; heat at the limit is kept for the cooldown, otherwise
				// it resets to 0.
				cannonShotSound.SetActive(false);

				if(rifle_Shooting_Time >= rifle_reloading_Time)
				{
					
				}
				else
				{
					rifle_Shooting_Time = 0.0f;
				}
				
				cannon_Aim.GetComponent<UISprite>().color = new Color(1.0f,1.0f,1.0f,1.0f);
				
				rifle_Shot_Flag = false;
				
				if(fire_Anim.GetComponent<UISpriteAnimation> () != null)
				{
					Destroy (fire_Anim.GetComponent<UISpriteAnimation> ());
				}
				
				fire_Anim.SetActive(false);
				
				Destroy (cannon_Aim.GetComponent<UISpriteAnimation> ());

				break;
				
			// Patriots are fired by screen taps in Update, not by Fire1.
			case GlobalInfo.WeaponMode.Patriot:

				break;
				
			default:
				
				break;
			}
		}
	}

	/// <summary>
	/// Toggles zoom; Update reads camMode for field of view and pan speed.
	/// </summary>
	public void OnZoomReleased()
	{
		if (GlobalInfo.MainGameInfo.pauseFlag)
		{
			return;
		}

		GlobalInfo.MainGameInfo.camMode = !GlobalInfo.MainGameInfo.camMode;
	}

	/// <summary>
	/// Flips the main camera's glow effect and darkCamMode together; Update mirrors darkCamMode on
	/// the button.
	/// </summary>
	public void OnCamChangeReleased()
	{
		if (GlobalInfo.MainGameInfo.pauseFlag)
		{
			return;
		}

		Camera.main.GetComponent<GlowEffect> ().enabled = !Camera.main.GetComponent<GlowEffect> ().enabled;

		GlobalInfo.MainGameInfo.darkCamMode = !GlobalInfo.MainGameInfo.darkCamMode;
	}
	
	/// <summary>
	/// Switches to the missile, first stopping rifle fire and clearing its heat so the flash and
	/// aim animations stop.
	/// </summary>
	public void OnMissileButReleased()
	{
		if (GlobalInfo.MainGameInfo.pauseFlag)
		{
			return;
		}

		if(fire_Anim.GetComponent<UISpriteAnimation> () != null)
		{
			Destroy (fire_Anim.GetComponent<UISpriteAnimation> ());
		}
		
		fire_Anim.SetActive(false);

		if(cannon_Aim.GetComponent<UISpriteAnimation> () != null)
		{
			Destroy (cannon_Aim.GetComponent<UISpriteAnimation> ());
		}

		cannonShotSound.SetActive (false);

		rifle_Shooting_Time = 0.0f;
		
		cannon_Aim.GetComponent<UISprite>().color = new Color(1.0f,1.0f,1.0f,1.0f);
		
		rifle_Shot_Flag = false;

		GlobalInfo.MainGameInfo.currentWeapon = GlobalInfo.WeaponMode.Missile;
		
		missile_Normal_Lock.SetActive(true);
		
		cannon_Lock.SetActive(false);
	}
	
	/// <summary>
	/// Selects the patriot and hides both lock overlays. Update's button and zoom logic only
	/// handles missile and rifle, so those keep their last state.
	/// </summary>
	public void OnPatriotButReleased()
	{
		if (GlobalInfo.MainGameInfo.pauseFlag)
		{
			return;
		}
		
		GlobalInfo.MainGameInfo.currentWeapon = GlobalInfo.WeaponMode.Patriot;

		missile_Normal_Lock.SetActive(false);
	
		cannon_Lock.SetActive(false);
	}
	
	/// <summary>
	/// Selects the rifle and shows its lock overlay.
	/// </summary>
	public void OnRifleButReleased()
	{
		if (GlobalInfo.MainGameInfo.pauseFlag)
		{
			return;
		}

		GlobalInfo.MainGameInfo.currentWeapon = GlobalInfo.WeaponMode.Rifle;
		
		missile_Normal_Lock.SetActive(false);
		
		cannon_Lock.SetActive(true);
	}

	IEnumerator MissileLaunchAction ()
	{
		// The wait length is read at launch, so later changes to missile_Reloading_Time do not
		// affect a reload in progress.
		yield return new WaitForSeconds (missile_Reloading_Time);

		missile_Launched_Flag = false;

		playerMissileShotSound.SetActive (false);

		missile_Aim.GetComponent<UISprite>().spriteName = "jo";

		if (missile_Aim.GetComponent<TweenScale>() != null)
		{
			Destroy(missile_Aim.GetComponent<TweenScale>());
		}
	}

	/// <summary>
	/// Reopens patriot fire after the reload time.
	/// </summary>
	IEnumerator PatriotLaunchAction()
	{
		yield return new WaitForSeconds (patriot_Reloading_Time);
		
		patriot_Launch_Flag = false;

		playerMissileShotSound.SetActive (false);
	}

	/// <summary>
	/// Lowers health by val; armor shows what remains, e.g. 300 − 75 leaves 225 / 300 = 0.75.
	/// Update ends the game once health is at or below zero.
	/// </summary>
	public void OnDamage(float val)
	{
		GlobalInfo.MainGameInfo.health -= val;
		
		brokenWindow.SetActive (true);

		armor.value = GlobalInfo.MainGameInfo.health / 300.0f;

		// Starts the shake at full amplitude; NoiseEffect switches it on after the static.
		tempVibVal = cameraInterpolation;

		StartCoroutine (NoiseEffect());
	}

	/// <summary>
	/// Shows a looping static animation at 24 frames per second for 0.2 seconds, then hides it and
	/// starts the camera shake.
	/// </summary>
	IEnumerator NoiseEffect()
	{
		tvAnim.SetActive (true);

		if (tvAnim.GetComponent<UISpriteAnimation> () != null)
		{
			Destroy (tvAnim.GetComponent<UISpriteAnimation> ());
		}
		
		// Waits a frame so the old animation is destroyed before the new one is added and set up.
		yield return new WaitForEndOfFrame ();

		tvAnim.AddComponent<UISpriteAnimation> ();

		tvAnim.GetComponent<UISpriteAnimation> ().framesPerSecond = 24;

		tvAnim.GetComponent<UISpriteAnimation> ().namePrefix = "TV_";

		tvAnim.GetComponent<UISpriteAnimation> ().loop = true;

		yield return new WaitForSeconds (0.2f);

		camVibrationFlag = true;

		tvAnim.SetActive (false);
		
		yield return new WaitForSeconds (1.0f);
	}

	/// <summary>
	/// Silences play, hides the HUD and input, fades in the game-over image over 3 seconds, then
	/// swaps it for the failure panel and requests an ad.
	/// </summary>
	IEnumerator GameOver()
	{
		levelFailSound.SetActive (true);

		mainDroneSound.GetComponent<AudioSource>().volume = 0.0f;

		GetComponent<AudioSource> ().volume = 0.0f;

		Camera.main.GetComponent<RadarSystem> ().enabled = false;

		uiMainPanel.SetActive (false);

		uiChildPanel.SetActive (false);

		touchHandler.SetActive (false);

		// The pause buttons stop responding while the end screens show.
		resumeBut.GetComponent<BoxCollider> ().enabled = false;
		
		exitBut.GetComponent<BoxCollider> ().enabled = false;

		gameOver.SetActive (true);

		gameOver.AddComponent<TweenAlpha> ();

		gameOver.GetComponent<TweenAlpha> ().from = 0.0f;

		gameOver.GetComponent<TweenAlpha> ().to = 1.0f;

		gameOver.GetComponent<TweenAlpha> ().duration = 3.0f;

		yield return new WaitForSeconds (3.0f);

		gameOver.SetActive (false);

		failedPanel.SetActive (true);

		ConsoliAds.Instance.ShowAd (3);
	}

	/// <summary>
	/// Pauses: hides the HUD and input, mutes the music sources, stops time and sets pauseFlag.
	/// </summary>
	public void OnEscapeState()
	{
		ConsoliAds.Instance.ShowAd (2);

		Camera.main.GetComponent<RadarSystem> ().enabled = false;

		uiMainPanel.SetActive (false);
		
		uiChildPanel.SetActive (false);
		
		touchHandler.SetActive (false);
		
		resumeBut.GetComponent<BoxCollider> ().enabled = false;
		
		exitBut.GetComponent<BoxCollider> ().enabled = false;

		GetComponent<AudioSource> ().volume = 0.0f;
	
		mainDroneSound.GetComponent<AudioSource>().volume = 0.0f;

		Time.timeScale = 0.0f;

		GlobalInfo.MainGameInfo.pauseFlag = true;

		// WaitForEndOfFrame still completes with a zero time scale, unlike WaitForSeconds, so the
		// pause panel appears.
		StartCoroutine (PauseAction ());
	}

	IEnumerator PauseAction()
	{
		yield return new WaitForEndOfFrame ();

		pausePanel.SetActive (true);
	}

	/// <summary>
	/// Reverses OnEscapeState and reapplies the sound setting to the listener.
	/// </summary>
	public void OnEscapeResume()
	{
		GetComponent<AudioSource> ().volume = 1.0f;
		
		mainDroneSound.GetComponent<AudioSource>().volume = 1.0f;

		Camera.main.GetComponent<RadarSystem> ().enabled = true;
		
		uiMainPanel.SetActive (true);
		
		uiChildPanel.SetActive (true);
		
		touchHandler.SetActive (true);

		exitBut.GetComponent<BoxCollider> ().enabled = true;
		
		resumeBut.GetComponent<BoxCollider> ().enabled = true;

		Time.timeScale = 1.0f;

		GlobalInfo.MainGameInfo.pauseFlag = false;

		if (GlobalInfo.MainGameInfo.soundFlag) {
			AudioListener.volume = 1.0f;
		} else {
			AudioListener.volume = 0.0f;
		}
		
		pausePanel.SetActive (false);
	}

	/// <summary>
	/// Saves progress and reloads scene 2. After a clear, currentMission has moved on and
	/// levelUpFlag is set, so it is stepped back: clearing index 2 leaves 3, which is saved as
	/// MaxLevel, and the replay runs index 2 again.
	/// </summary>
	public void OnReplay()
	{
		// GetInt returns 0 for a missing key, so the first save always happens.
		int temp = PlayerPrefs.GetInt ("MaxLevel");

		if (temp <= GlobalInfo.MainGameInfo.currentMission)
		{
			PlayerPrefs.SetInt ("MaxLevel",GlobalInfo.MainGameInfo.currentMission);
		}

		Time.timeScale = 1.0f;

		if (GlobalInfo.MainGameInfo.levelUpFlag == false) {
			Application.LoadLevel (2);
		} else {
			GlobalInfo.MainGameInfo.currentMission = GlobalInfo.MainGameInfo.currentMission - 1;
			
			Application.LoadLevel (2);
		}
	}

	/// <summary>
	/// Saves progress, restores time and loads scene 1; the mission index stays as it is.
	/// </summary>
	public void OnMainMenu()
	{
		int temp = PlayerPrefs.GetInt ("MaxLevel");
		
		if (temp <= GlobalInfo.MainGameInfo.currentMission)
		{
			PlayerPrefs.SetInt ("MaxLevel",GlobalInfo.MainGameInfo.currentMission);
		}


		Time.timeScale = 1.0f;

		GlobalInfo.MainGameInfo.levelUpFlag = false;

		Application.LoadLevel (1);
	}
	#endregion EventHandler

	#region MissionClear
	/// <summary>
	/// Called by Update when the enemy group is empty; mutes the music, plays the clear sound and
	/// leaves the panels to ClearAction.
	/// </summary>
	void OnMissionClear()
	{
		ConsoliAds.Instance.ShowAd (3);

		StartCoroutine (ClearAction());

		GetComponent<AudioSource>().volume = 0.0f;

		mainDroneSound.GetComponent<AudioSource>().volume = 0.0f;

		levelClearSound.SetActive(true);
	}

	/// <summary>
	/// Pauses and hides the HUD, then after one second shows the clear panel and sets levelUpFlag,
	/// which OnReplay relies on.
	/// </summary>
	IEnumerator ClearAction()
	{
		GlobalInfo.MainGameInfo.pauseFlag = true;
		
		Camera.main.GetComponent<RadarSystem> ().enabled = false;

		uiMainPanel.SetActive (false);
		
		uiChildPanel.SetActive (false);
		
		touchHandler.SetActive (false);

		yield return new WaitForSeconds(1.0f);

		levelClearPanel.SetActive(false);

		resumeBut.GetComponent<BoxCollider> ().enabled = false;
		
		exitBut.GetComponent<BoxCollider> ().enabled = false;

		GlobalInfo.MainGameInfo.levelUpFlag = true;

		levelClearPanel.SetActive(true);

		missionSignal = false;
	}

	public void OnClearNextPressed()
	{
		levelClearPanel.SetActive (false);

		// currentMission is already the next index: 0 to 5 show that mission's brief, 6 means all
		// are done and the coming-soon panel opens.
		if (GlobalInfo.MainGameInfo.currentMission <= 5) 
		{
			foreach (GameObject brief in missionBrief)
			{
				brief.SetActive(false);
			}

			missionBrief [GlobalInfo.MainGameInfo.currentMission].SetActive (true);

			missionBriefPanel.SetActive(true);
		}
		else if(GlobalInfo.MainGameInfo.currentMission == 6)
		{
			missionBriefPanel.SetActive(false);

			levelClearPanel.SetActive(false);

			comingSoonPanel.SetActive(true);
		}
	}

	/// <summary>
	/// Returns from the coming-soon panel to the clear panel.
	/// </summary>
	public void OnComingSoonBackPressed()
	{
		comingSoonPanel.SetActive (false);

		levelClearPanel.SetActive(true);
	}

	/// <summary>
	/// Restores audio, HUD and time, then loads scene 2, whose Start runs the next mission.
	/// </summary>
	public void OnClearPlayPressed()
	{
		GetComponent<AudioSource>().volume = 1.0f;

		mainDroneSound.GetComponent<AudioSource>().volume = 1.0f;

		Camera.main.GetComponent<RadarSystem> ().enabled = true;

		uiMainPanel.SetActive (true);
		
		uiChildPanel.SetActive (true);
		
		touchHandler.SetActive (true);

		resumeBut.GetComponent<BoxCollider> ().enabled = true;
		
		exitBut.GetComponent<BoxCollider> ().enabled = true;

		GlobalInfo.MainGameInfo.levelUpFlag = false;

		Time.timeScale = 1.0f;
		
		GlobalInfo.MainGameInfo.pauseFlag = false;

		if (GlobalInfo.MainGameInfo.soundFlag) {
			AudioListener.volume = 1.0f;
		} else {
			AudioListener.volume = 0.0f;
		}

		missionBriefPanel.SetActive (false);
		
		Application.LoadLevel (2);
	}

	/// <summary>
	/// Returns from the brief to the clear panel.
	/// </summary>
	public void OnClearBackPressed()
	{
		levelClearPanel.SetActive(true);

		missionBriefPanel.SetActive(false);
	}
	#endregion MissionClear

	#region ExitGame
	/// <summary>
	/// Opens the exit prompt with the game paused and the listener silent.
	/// </summary>
	public void OnExitGame()
	{
		Camera.main.GetComponent<RadarSystem> ().enabled = false;

		uiMainPanel.SetActive (false);
		
		uiChildPanel.SetActive (false);
		
		touchHandler.SetActive (false);

		GlobalInfo.MainGameInfo.pauseFlag = true;

		Time.timeScale = 0.0f;

		AudioListener.volume = 0.0f;

		resumeBut.GetComponent<BoxCollider> ().enabled = false;
		
		exitBut.GetComponent<BoxCollider> ().enabled = false;

		exitPanel.SetActive (true);
	}

	/// <summary>
	/// Saves progress the same way as OnReplay, then quits.
	/// </summary>
	public void OnYesExitGame()
	{
		int temp = PlayerPrefs.GetInt ("MaxLevel");
		
		if (temp <= GlobalInfo.MainGameInfo.currentMission)
		{
			PlayerPrefs.SetInt ("MaxLevel",GlobalInfo.MainGameInfo.currentMission);
		}

		Application.Quit ();
	}

	/// <summary>
	/// Closes the prompt and resumes play with the sound setting reapplied.
	/// </summary>
	public void OnNoExitGame()
	{
		Camera.main.GetComponent<RadarSystem> ().enabled = true;
		
		uiMainPanel.SetActive (true);
		
		uiChildPanel.SetActive (true);
		
		touchHandler.SetActive (true);

		GlobalInfo.MainGameInfo.pauseFlag = false;
		
		Time.timeScale = 1.0f;

		if (GlobalInfo.MainGameInfo.soundFlag) {
			AudioListener.volume = 1.0f;
		} else {
			AudioListener.volume = 0.0f;
		}

		resumeBut.GetComponent<BoxCollider> ().enabled = true;
		
		exitBut.GetComponent<BoxCollider> ().enabled = true;

		exitPanel.SetActive (false);
	}
	#endregion ExitGame

	/// <summary>
	/// For each enemy in the current group that is outside the camera's view cone, lights the edge
	/// indicator on its side.
	/// </summary>
	void FindEnemy()
	{
		foreach(Transform enemy in missionLevels [GlobalInfo.MainGameInfo.currentMission].transform)
		{
			Vector3 dir = Camera.main.transform.forward;
			
			Vector3 toEnemy = enemy.position - Camera.main.transform.position;
			
			float dot = Vector3.Dot (dir, toEnemy.normalized);
			
			// A dot product above 0.85 means within about 32 degrees of the view direction, which
			// counts as on screen.
			if (dot > 0.85f || GlobalInfo.MainGameInfo.pauseFlag)
			{
				continue;
			}
			
			
			// Side and height are measured from the rig, not the camera: under 90 degrees from the
			// camera's right is right; under 75 degrees from its up is top, over 110 bottom,
			// otherwise the middle.
			Vector3 dstPosition = enemy.position - cameraHandler.transform.position;
			
			Vector3 dstDirection = dstPosition.normalized;
			
			if(Vector3.Angle(Camera.main.transform.right, dstDirection) < 90.0f)
			{
				if(Vector3.Angle(Camera.main.transform.up, dstDirection) < 75.0f)
				{
					topRightSprite.SetActive(true);
				}
				else if(Vector3.Angle(Camera.main.transform.up, dstDirection) > 110.0f)
				{
					bottomRightSprite.SetActive(true);
				}
				else
				{
					rightSprite.SetActive(true);
				}
			}
			else
			{
				if(Vector3.Angle(Camera.main.transform.up, dstDirection) < 75.0f)
				{
					topLeftSprite.SetActive(true);
				}
				else if(Vector3.Angle(Camera.main.transform.up, dstDirection) > 110.0f)
				{
					bottomLeftSprite.SetActive(true);
				}
				else
				{
					leftSprite.SetActive(true);
				}
			}
		}
	}

}
