using UnityEngine;

/// <summary>
/// A building that the enemies attack. Like the vehicles it is destroyed once its health drops
/// below zero.
/// </summary>
public class BuildingBehaviour : MonoBehaviour
{
	public float health = 10f;

	public void Damage(float val) // Damage from enemy shots and missiles
	{
		health -= val;

		if(health < 0f)
		{
			Destroy(gameObject);
		}
	}
}
