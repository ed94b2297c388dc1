/*
 * Drives a vehicle along a waypoint route, then parks and fires at a target on a timer until the
 * target is gone. Update either steers toward the current waypoint or, once the last waypoint is
 * passed, counts up to shotPeriod and sends Damage to target. Damage, sent from elsewhere, removes
 * the vehicle and adds points, and BulletNotify restarts the route and wakes a passive vehicle.
 * OnGUI draws a health bar and a marker while the vehicle is near the view centre, and pauseFlag
 * halts both Update and OnGUI.
 */
using UnityEngine;
using System;

public class IronCarBehaviour : MonoBehaviour
{
	public Transform[] waypoints;
	public GameObject explosion;
	
	public bool isPassive;
	public GameObject groundToAirMissile;
	
	public Texture2D healthBarTexture;
	public Texture2D rangeTexture;
	
	public GameObject target;
	
	public GameObject shotFlame;
	public GameObject buildingExplosion;
	
	private int currentIndex = 0;
	private float timeCounter = 0.0f;
	/// <summary>
	/// Set after the last waypoint. From then on Update only fires and never drives again.
	/// </summary>
	private bool isFightFlag = false;
	
	public float health = 3f;
	public float speed = 3f;

	public float shotPeriod = 5.0f;
	
	private Vector3 currentWaypoint = Vector3.zero;
	
	// Use this for initialization
	void Start () 
	{
		currentWaypoint = waypoints[0].position;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (isPassive || GlobalInfo.MainGameInfo.pauseFlag)
			return;
		if(isFightFlag)
		{
			timeCounter += Time.deltaTime;
			if(timeCounter >= shotPeriod)
			{
				if(target != null)
				{
					Instantiate(shotFlame, transform.position + new Vector3(0, 2.5f, 1.5f), Quaternion.identity);
					target.SendMessage("Damage", 0.5f, SendMessageOptions.DontRequireReceiver);
					// The hit effect lands at a random spot up to 3 units from the target in x and
					// z.
					Instantiate(buildingExplosion, target.transform.position + new Vector3(UnityEngine.Random.Range(-3f,3f), 0.5f, UnityEngine.Random.Range(-3f,3f)), Quaternion.identity);
					timeCounter = 0.0f;
				}
				else
				{
					// With the target gone the vehicle stops, and only BulletNotify clearing
					// isPassive makes it drive again.
					isFightFlag = false;
					isPassive = true;
					return;
				}
			}
		}
		else
		{
			transform.Translate(transform.forward * Time.deltaTime * speed, Space.World);

			Vector3 tempTarget = new Vector3(currentWaypoint.x, transform.position.y, currentWaypoint.z);

			// The angle is measured to the waypoint flattened to the vehicle's height, while the
			// arrival check below uses the real waypoint. A 3-degree dead zone keeps it from
			// swinging left and right.
			float b = Vector3.Angle(transform.forward, (tempTarget - transform.position).normalized);

			if(b > 3f)
			{
				// A direction less than 90 degrees from transform.right lies to the right, so it
				// yaws positive at 150 degrees a second; otherwise it yaws negative.
				if(Vector3.Angle(transform.right, (tempTarget - transform.position).normalized) < 90)
				{
					transform.RotateAround(transform.position, transform.up, Time.deltaTime * 150);
				}
				else
				{
					transform.RotateAround(transform.position, transform.up, -Time.deltaTime * 150);
				}
			}

			if(Vector3.Distance(transform.position, currentWaypoint) < 10f)
			{
				currentIndex++;
				if(currentIndex >= waypoints.Length)
				{
					// Mission destination
					isFightFlag = true;
					currentIndex = 0;
				}
				currentWaypoint = waypoints[currentIndex].position;
			}
		}
	}

	public void Damage(float val) // Damage from Bullet
	{
		health -= val;

		// This is true only on the hit that takes health from zero or above to below zero, so the
		// explosion and points happen once. With health 3 and 0.5 per hit, the sixth hit leaves 0
		// and the seventh destroys it.
		if(health < 0f && health + val >= 0f)
		{
			Vector3 pos = new Vector3(transform.position.x, transform.position.y+20, transform.position.z);
			Instantiate(explosion, pos, Quaternion.identity);

			GlobalInfo.MainGameInfo.point += 30;

			Destroy(gameObject);
			Resources.UnloadUnusedAssets();
		}
	}

	public void BulletNotify()
	{
		currentIndex = 0;
		currentWaypoint = waypoints[0].position;
		isPassive = false;
	}

	void OnGUI()
	{
		// A dot of 0.9 or more means the vehicle is within about 26 degrees of the camera's
		// forward axis.
		float val = Vector3.Dot(Camera.main.transform.forward, (transform.position - Camera.main.transform.position).normalized);

		if(val < 0.9f || GlobalInfo.MainGameInfo.pauseFlag)
			return;

		Vector3 vec = Camera.main.WorldToScreenPoint(this.transform.position);
		// GUI y runs down from the top, hence Screen.height - vec.y. The bar width scales as
		// health/20, so 3 health gives 6 pixels.
		GUI.DrawTexture (new Rect(vec.x - 15.0f, (Screen.height - vec.y) + 45.0f, 40.0f * (health / 20.0f), 4), healthBarTexture);
		GUI.DrawTexture (new Rect(vec.x - 40.0f, (Screen.height - vec.y) - 40.0f, 80, 80), rangeTexture);
	}
}
