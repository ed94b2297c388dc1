// Stand-in for the Unity engine's Transform: a hierarchy of positions and rotations.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition = Vector3.zero;

		public Quaternion localRotation = Quaternion.identity;

		Transform parentTransform;

		readonly List<Transform> children = new List<Transform>();

		/// <summary>
		/// Setting the parent keeps the world position and rotation.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				SetParent(value);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		internal void SetParent(Transform value)
		{
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = value;
			if (value != null)
			{
				value.children.Add(this);
			}
		}

		public Vector3 position
		{
			// Scale plays no part here: only the parent's rotation turns the local position,
			// whereas Unity also applies the parent's scale.
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0.0f, 0.0f, 1.0f); }
		}

		public Vector3 right
		{
			get { return rotation * new Vector3(1.0f, 0.0f, 0.0f); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : rotation * translation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}

		/// <summary>
		/// Turns about an axis of the local space, by radians.
		/// </summary>
		public void RotateAroundLocal(Vector3 axis, float angle)
		{
			localRotation = localRotation * Quaternion.AngleAxis(angle / Mathf.Deg2Rad, axis);
		}
	}
}
