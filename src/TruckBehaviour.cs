/*
 * Drives a truck or jeep along a waypoint route. Reaching the end hides it and sets
 * missionFailure, while Damage that takes health below zero destroys it for 30 points. A passive
 * vehicle waits until BulletNotify wakes it, at once for trucks or after 10 s for jeeps, and
 * vehicles marked missionObject ignore that notice.
 */
using UnityEngine;
using System.Collections;

public class TruckBehaviour : MonoBehaviour
{
	public Transform[] waypoints;
	public GameObject explosion;
	
	public bool isPassive;
	
	public Texture2D healthBarTexture;
	public Texture2D rangeTexture;
	
	public bool isJeep;
	
	private int currentIndex = 0;
	
	public float health = 10f;
	public float speed = 3f;
	public float rotSpeed = 30f;

	public bool missionObject = false;
	
	private Vector3 currentWaypoint = Vector3.zero;
	
	// Use this for initialization
	void Start () 
	{
		// A passive vehicle gets its first waypoint only from BulletNotify.
		if(!isPassive)
			currentWaypoint = waypoints[0].position;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (isPassive || GlobalInfo.MainGameInfo.pauseFlag)
			return;

		transform.Translate(transform.forward * Time.deltaTime * speed, Space.World);
		
		Vector3 tempTarget = new Vector3(currentWaypoint.x, transform.position.y, currentWaypoint.z);
		
		float b = Vector3.Angle(transform.forward, (tempTarget - transform.position).normalized);
		
		if(b > 5f)
		{
			if(Vector3.Angle(transform.right, (tempTarget - transform.position).normalized) < 90)
			{
				transform.RotateAround(transform.position, transform.up, Time.deltaTime * rotSpeed);
			}
			else
			{
				transform.RotateAround(transform.position, transform.up, -Time.deltaTime * rotSpeed);
			}
		}
		
		// Arriving at the last waypoint means the vehicle got away: it is hidden, the mission is
		// marked failed and the script is switched off.
		if(Vector3.Distance(transform.position, currentWaypoint) < 10f)
		{
			currentIndex++;
			if(currentIndex >= waypoints.Length)
			{
				currentIndex = 0;
				
				gameObject.SetActive(false);
				GlobalInfo.MainGameInfo.missionFailure = true;
				this.enabled = false;
				return;
			}
			currentWaypoint = waypoints[currentIndex].position;
		}
	}
	
	public void Damage(float val) // Damage from Bullet
	{
		health -= val;
		
		// Fires once, on the hit that moves health from zero or above to below it.
		if(health < 0f && health + val >= 0f)
		{
			Vector3 pos = new Vector3(transform.position.x, transform.position.y+20, transform.position.z);
			Instantiate(explosion, pos, Quaternion.identity);

			GlobalInfo.MainGameInfo.point += 30;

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
		if(!isJeep)
		{
	        // The truck bar is 40 pixels per health point. The jeep below gets 8 pixels per point
	        // (health/5), a half-size marker and a bar set 20 pixels higher.
	        GUI.DrawTexture (new Rect(vec.x - 15.0f, (Screen.height - vec.y) + 45.0f, 40.0f * (health / 1.0f), 4), healthBarTexture);
			GUI.DrawTexture (new Rect(vec.x - 40.0f, (Screen.height - vec.y) - 40.0f, 80, 80), rangeTexture);
		}
		else
		{
			GUI.DrawTexture (new Rect(vec.x - 15.0f, (Screen.height - vec.y) + 25.0f, 40.0f * (health / 5.0f), 4), healthBarTexture);
			GUI.DrawTexture (new Rect(vec.x - 20.0f, (Screen.height - vec.y) - 20.0f, 40, 40), rangeTexture);
		}
	}

	public void BulletNotify()
	{
		if(!missionObject)
		{
			currentIndex = 0;
			currentWaypoint = waypoints[0].position;
			if(!isJeep)
				isPassive = false;
			else
			{
				StartCoroutine(JeepEnable());
			}
		}
	}

	IEnumerator JeepEnable()
	{
		// Until the 10 s wait ends the jeep stays passive, even though its route has already been
		// reset.
		yield return new WaitForSeconds(10);

		isPassive = false;
	}
}
