// Stands in for UnityEngine.Transform and UnityEngine.RectTransform: the hierarchy and plain TRS math.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// Position, rotation and scale of an object, relative to its parent.
	/// </summary>
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		private Vector3 localPos;
		private Quaternion localRot = Quaternion.identity;
		private Vector3 localScl = Vector3.one;

		public Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Quaternion localRotation
		{
			get { return localRot; }
			set { localRot = value; }
		}

		public Vector3 localScale
		{
			get { return localScl; }
			set { localScl = value; }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// The child of that name, or the descendant at that path ("a/b").
		/// </summary>
		public Transform Find(string name)
		{
			Transform node = this;
			foreach(string part in name.Split('/'))
			{
				node = node.children.Find(c => c.name == part);
				if(node == null)
					return null;
			}
			return node;
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		/// <summary>
		/// Moves the transform under the parent (null: to the root), keeping its world pose when
		/// worldPositionStays, else its local values. Activation messages follow a change of activeInHierarchy.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if(parent == parentTransform)
				return;
			bool was = gameObject.activeInHierarchy;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			parentTransform?.children.Remove(this);
			parentTransform = parent;
			parent?.children.Add(this);
			if(parent != null && parent.gameObject.isAsset)
				foreach(Transform node in gameObject.GetComponentsInChildren<Transform>(true))
					node.gameObject.isAsset = true;
			if(worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
				localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			Engine.ActiveChanged(gameObject, was);
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			for(Transform node = this; node != null; node = node.parentTransform)
				point = node.localRot * Vector3.Scale(node.localScl, point) + node.localPos;
			return point;
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if(parentTransform != null)
				point = parentTransform.InverseTransformPoint(point);
			point = Quaternion.Inverse(localRot) * (point - localPos);
			return new Vector3(Divide(point.x, localScl.x), Divide(point.y, localScl.y), Divide(point.z, localScl.z));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if(direction != Vector3.zero)
				rotation = Quaternion.LookRotation(direction);
		}

		/// <summary>
		/// Copies the local pose of another transform (used by Instantiate).
		/// </summary>
		internal virtual void CopyFrom(Transform other)
		{
			localPos = other.localPos;
			localRot = other.localRot;
			localScl = other.localScl;
		}
	}

	/// <summary>
	/// A UI transform (every GameObject has one here). Plainly, its anchors and pivot sit at the parent's
	/// centre, so anchoredPosition is the local x and y.
	/// </summary>
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
