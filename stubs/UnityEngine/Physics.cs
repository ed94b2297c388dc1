// Stand-in for the Unity engine's camera and physics: rays, box colliders and rigidbodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;

		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;

		public Collider collider;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	/// <summary>
	/// A box around its object's position, aligned with the world axes.
	/// </summary>
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;

		public Vector3 size = new Vector3(1.0f, 1.0f, 1.0f);

		/// <summary>
		/// The bounds use the object's position alone, so this box never turns or scales with its
		/// transform, whereas a Unity BoxCollider follows the object's rotation and scale.
		/// </summary>
		internal Vector3 min
		{
			get { return transform.position + center - size * 0.5f; }
		}

		internal Vector3 max
		{
			get { return transform.position + center + size * 0.5f; }
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity = Vector3.zero;
	}

	/// <summary>
	/// A perspective camera: vertical field of view in degrees, the Screen's aspect.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60.0f;

		public static Camera main
		{
			get
			{
				GameObject go = Engine.objects.Find(o => o.activeInHierarchy && o.CompareTag("MainCamera") && o.GetComponent<Camera>() != null && o.GetComponent<Camera>().enabled);
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		float halfHeight
		{
			get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		}

		float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		/// <summary>
		/// The ray starts at the camera's own position, whereas Unity starts it on the near clip
		/// plane.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 local = new Vector3((position.x / Screen.width * 2.0f - 1.0f) * halfHeight * aspect, (position.y / Screen.height * 2.0f - 1.0f) * halfHeight, 1.0f);
			return new Ray(transform.position, transform.rotation * local);
		}

		/// <summary>
		/// Pixels from the bottom-left corner; z is the depth along the view.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((local.x / (local.z * halfHeight * aspect) + 1.0f) * 0.5f * Screen.width, (local.y / (local.z * halfHeight) + 1.0f) * 0.5f * Screen.height, local.z);
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance);
		}

		/// <summary>
		/// The nearest enabled box within the distance; a box that holds the origin is left out.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float nearest = distance;
			float[] o = { origin.x, origin.y, origin.z };
			float[] d = { dir.x, dir.y, dir.z };
			foreach (BoxCollider box in Boxes())
			{
				Vector3 min = box.min;
				Vector3 max = box.max;
				float[] low = { min.x, min.y, min.z };
				float[] high = { max.x, max.y, max.z };
				float enter = 0.0f;
				float exit = nearest;
				bool inside = true;
				for (int i = 0; i < 3 && enter <= exit; i++)
				{
					inside &= o[i] >= low[i] && o[i] <= high[i];
					if (Math.Abs(d[i]) < 1e-9f)
					{
						exit = o[i] < low[i] || o[i] > high[i] ? -1.0f : exit;
						continue;
					}
					float t1 = (low[i] - o[i]) / d[i];
					float t2 = (high[i] - o[i]) / d[i];
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (!inside && enter <= exit)
				{
					nearest = enter;
					hitInfo.point = origin + dir * enter;
					hitInfo.collider = box;
				}
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> touched = new List<Collider>();
			foreach (BoxCollider box in Boxes())
			{
				Vector3 min = box.min;
				Vector3 max = box.max;
				Vector3 closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
				if (Vector3.Distance(closest, position) <= radius)
				{
					touched.Add(box);
				}
			}
			return touched.ToArray();
		}

		static List<BoxCollider> Boxes()
		{
			List<BoxCollider> boxes = new List<BoxCollider>();
			foreach (GameObject go in Engine.objects)
			{
				BoxCollider box = go.GetComponent<BoxCollider>();
				if (box != null && box.enabled && go.activeInHierarchy)
				{
					boxes.Add(box);
				}
			}
			return boxes;
		}
	}
}
