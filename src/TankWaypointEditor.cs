using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws a red radius-1 sphere at each child transform in the Scene view.
/// </summary>
public class TankWaypointEditor : MonoBehaviour 
{
	List<Vector3> wayPoints = new List<Vector3>();
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void OnDrawGizmos()
	{
		wayPoints.Clear();
		
		foreach(Transform t in transform)
		{
			wayPoints.Add(t.position);
			
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(t.position, 1);
		}
	}
}
