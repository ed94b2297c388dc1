/*
 * Runs a tank that either drives a waypoint route and stops at each point to fire, or sits and
 * fires while on screen, and finally fights a list of targets. Update switches on currentType, and
 * once the route ends fightingState overrides everything. ShootingBehaviour is a coroutine that
 * launches a ground-to-air missile if the tank is on screen, then after 3 s clears shootFlag and
 * timeCounter so the tank moves again. Damage removes the tank with a wreck and 50 points,
 * BulletNotify switches it to route driving, and OnGUI draws a health bar near the view centre.
 */
using UnityEngine;
using System.Collections;

public class TankBehaviour : MonoBehaviour
{
	public GameObject explosion;
	public Transform[] waypoints;
	public GameObject destroyedTank;

	public GlobalInfo.AIType currentType;

	public GameObject groundToAirMissile;
	public Transform shotPos;
	
	public GameObject[] target;
	
	public GameObject shotExplosion;
	public GameObject groundExplosion;
	
	private int currentIndex = 0;
	/// <summary>
	/// While this is true an Aggresive tank only turns in place toward its waypoint;
	/// ShootingBehaviour clears it.
	/// </summary>
	private bool shootFlag = false;
	
	public Texture2D healthBarTexture;
	public Texture2D rangeTexture;
	
	float health = 100.0f;
	
	private bool fightingState = false;
	private Vector3 currentWaypoint = Vector3.zero;
	private float timeCounter = 0.0f;
	public float shotPeriod = 5.0f;
	public float speed = 3f;
	
	// Use this for initialization
	void Start () 
	{
		// Only Aggresive tanks get a first waypoint; the other types start with shootFlag set.
		if(currentType == GlobalInfo.AIType.Aggresive)
			currentWaypoint = waypoints[0].position;
		else
			shootFlag = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (GlobalInfo.MainGameInfo.pauseFlag)
			return;
		if(fightingState == true)
		{
			bool isTarget = false;
			// Only the first non-null entry is engaged, because the break below stops after it.
			// Nothing happens when all entries are null.
			foreach(GameObject tgt in target)
			{
				if(tgt != null)
					isTarget = true;
			}

			if(!isTarget)
				return;

			foreach(GameObject go in target)
			{
				if(go != null)
				{
					Vector3 lookTarget = go.transform.position;
					
					// Slerp by Time.deltaTime * 50 covers most of the remaining turn each frame,
					// about 0.83 of it at 60 fps.
					transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(lookTarget - transform.position), Time.deltaTime * 50);
					
					timeCounter += Time.deltaTime;
					
					// Fires at the target every 3 seconds for 1 damage; shotPeriod is not used
					// here.
					if(timeCounter >= 3.0f)
					{
						timeCounter = 0.0f;
						Instantiate(shotExplosion, shotPos.position, Quaternion.identity);
						go.SendMessage("Damage", 1f, SendMessageOptions.DontRequireReceiver);
						Instantiate(groundExplosion, lookTarget, Quaternion.identity);
					}
					break;
				}
			}
			return;
		}
		switch(currentType)
		{
			case GlobalInfo.AIType.Aggresive:
				if(shootFlag == true)
				{
					if(Vector3.Angle((currentWaypoint - transform.position).normalized, transform.forward) > 10)
					{
						if(Vector3.Angle(transform.right, (currentWaypoint - transform.position).normalized) > 90)
						{
							// RotateAroundLocal takes radians, hence Deg2Rad for 20 degrees a
							// second. A direction more than 90 degrees from transform.right means
							// the waypoint is on the left.
							transform.RotateAroundLocal(Vector3.up, -Time.deltaTime * 20 * Mathf.Deg2Rad);
						}
						else
						{
							transform.RotateAroundLocal(Vector3.up, Time.deltaTime * 20 * Mathf.Deg2Rad);
						}
					}
					return;
				}
				transform.Translate(transform.forward * Time.deltaTime * speed, Space.World);
				
				Vector3 tempTarget = new Vector3(currentWaypoint.x, transform.position.y, currentWaypoint.z);
				
				float b = Vector3.Angle(transform.forward, (tempTarget - transform.position).normalized);
				
				if(b > 5f)
				{
					if(Vector3.Angle(transform.right, (tempTarget - transform.position).normalized) < 90)
					{
						transform.RotateAround(transform.position, transform.up, Time.deltaTime * 50);
					}
					else
					{
						transform.RotateAround(transform.position, transform.up, -Time.deltaTime * 50);
					}
				}
				
				if(Vector3.Distance(transform.position, currentWaypoint) < 10f)
				{
					// Each arrival stops the tank and starts a firing pause. After the last
					// waypoint the tank switches to fighting its targets for good.
					shootFlag = true;
					currentIndex++;
					if(currentIndex >= waypoints.Length)
					{
						fightingState = true;
						currentType = GlobalInfo.AIType.Waiting;
						currentIndex = 0;
					}
					currentWaypoint = waypoints[currentIndex].position;
					StartCoroutine(ShootingBehaviour());
				}
			break;
			case GlobalInfo.AIType.Idle:
				timeCounter += Time.deltaTime;
				float val = Vector3.Dot(Camera.main.transform.forward, (transform.position - Camera.main.transform.position).normalized);
				// Fires at most once per shotPeriod, and only while the tank is within about 32
				// degrees of the camera's view (dot above 0.85).
				if(timeCounter > shotPeriod && val > 0.85f)
				{
					StartCoroutine(ShootingBehaviour());
					shootFlag = false;
					timeCounter = 0.0f;
				}
			break;
			case GlobalInfo.AIType.Waiting:

				// Turns in place to face the first target on the horizontal plane, with a 5-degree
				// dead zone.
				if(target.Length == 0)
					return;

				Vector3 temTarget = new Vector3(target[0].transform.position.x, transform.position.y, target[0].transform.position.z);
				
				float a = Vector3.Angle(transform.forward, (temTarget - transform.position).normalized);
				
				if(a > 5f)
				{
					if(Vector3.Angle(transform.right, (temTarget - transform.position).normalized) < 90)
					{
						transform.RotateAround(transform.position, transform.up, Time.deltaTime * 50);
					}
					else
					{
						transform.RotateAround(transform.position, transform.up, -Time.deltaTime * 50);
					}
				}
			break;
		}
	}

	IEnumerator ShootingBehaviour()
	{
		float val = Vector3.Dot(Camera.main.transform.forward, (transform.position - Camera.main.transform.position).normalized);
		if(val > 0.85f)
		{
			yield return new WaitForSeconds(1);
		    // Subtracting (0,0,-3) places the missile 3 units along world z from shotPos.
		    Instantiate(groundToAirMissile, shotPos.transform.position - new Vector3(0,0,-3), Quaternion.identity);
		}

		// The tank holds still for 3 s, or 4 s when it fired, before it drives again.
		yield return new WaitForSeconds(3);
		timeCounter = 0.0f;
		shootFlag = false;
	}

	public void Damage(float val) // Damage from Bullet
	{
		health -= val;
		
		// Only the crossing hit triggers this. From 100 health, one 70-damage blast leaves 30 and
		// a second destroys the tank.
		if(health < 0f && health + val >= 0f)
		{
			Instantiate(explosion, transform.position, Quaternion.identity);
			Instantiate(destroyedTank, transform.position, transform.rotation);

			GlobalInfo.MainGameInfo.point += 50;

			Destroy(gameObject);
			Resources.UnloadUnusedAssets();
		}
	}
	
	void OnGUI()
	{
		float val = Vector3.Dot(Camera.main.transform.forward, (transform.position - Camera.main.transform.position).normalized);
		
		if(val < 0.9f || GlobalInfo.MainGameInfo.pauseFlag)
			return;
		
		Vector3 vec = Camera.main.WorldToScreenPoint(this.transform.position);
		// The bar is 40 pixels wide at full health and shrinks in proportion.
		GUI.DrawTexture (new Rect(vec.x - 15.0f, (Screen.height - vec.y) + 45.0f, 40.0f * (health / 100.0f), 4), healthBarTexture);
		GUI.DrawTexture (new Rect(vec.x - 40.0f, (Screen.height - vec.y) - 40.0f, 80, 80), rangeTexture);
	}

	public void BulletNotify()
	{
		// Any type becomes Aggresive and starts the route at its first waypoint at once;
		// fightingState is left as it is.
		currentType = GlobalInfo.AIType.Aggresive;
		currentIndex = 0;
		currentWaypoint = waypoints[currentIndex].position;
		shootFlag = false;
	}
}
