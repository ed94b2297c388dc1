/*
 * Drives a car around its waypoints in an endless loop, and removes it with an explosion and 30
 * points once Damage pushes health below zero.
 */
using UnityEngine;

public class JeppCarBehaviour : MonoBehaviour
{
	public Transform[] waypoints;
	public GameObject explosion;
	private int currentIndex = 0;
	
	public float health = 3f;
	public float speed = 3f;
	
	private Vector3 currentWaypoint = Vector3.zero;
	
	// Use this for initialization
	void Start () 
	{
		currentWaypoint = waypoints[0].position;
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.Translate(transform.forward * Time.deltaTime * speed, Space.World);
		
		Vector3 tempTarget = new Vector3(currentWaypoint.x, transform.position.y, currentWaypoint.z);
		
		// Steering uses a 5-degree dead zone and turns at 30 degrees a second toward the waypoint,
		// flattened to the car's height.
		float b = Vector3.Angle(transform.forward, (tempTarget - transform.position).normalized);
		
		if(b > 5f)
		{
			if(Vector3.Angle(transform.right, (tempTarget - transform.position).normalized) < 90)
			{
				transform.RotateAround(transform.position, transform.up, Time.deltaTime * 30);
			}
			else
			{
				transform.RotateAround(transform.position, transform.up, -Time.deltaTime * 30);
			}
		}
		
		if(Vector3.Distance(transform.position, currentWaypoint) < 10f)
		{
			currentIndex++;
			// After the last waypoint the route wraps to index 0, so the car laps forever.
			if(currentIndex >= waypoints.Length)
			{
				currentIndex = 0;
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
}
