// Stand-in for UnityEngine.Transform: a parent/child hierarchy of local position, rotation and scale,
// with the world values, directions and conversions computed through the parents.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// World values are recomputed through the parent chain on every read, with nothing cached.
	/// Setting parent keeps the world values and refreshes World, while SetParentLocal attaches
	/// without either.
	/// </summary>
	public sealed class Transform : Component
	{
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = Quaternion.Normalize(value); } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		internal Vector3 lossyScale
		{
			get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		// Setting the parent keeps the world position, rotation and scale, as Unity does.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (value == parentTransform) return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				World.Refresh(gameObject);
			}
		}

		internal void SetParentLocal(Transform p)
		{
			parentTransform = p;
			if (p != null) p.children.Add(this);
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }

		public Transform FindChild(string name)
		{
			foreach (Transform child in children)
			{
				if (child.name == name) return child;
			}
			return null;
		}

		/// <summary>
		/// Only direct children are searched, by exact name, whereas Unity's Find also takes a path
		/// such as "a/b" through descendants.
		/// </summary>
		public Transform Find(string name) { return FindChild(name); }

		internal IEnumerable<Transform> SelfAndDescendants()
		{
			yield return this;
			foreach (Transform child in children.ToArray())
			{
				foreach (Transform t in child.SelfAndDescendants()) yield return t;
			}
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPos + localRot * Vector3.Scale(localScl, p);
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentTransform != null) p = parentTransform.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRot) * (p - localPos);
			return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public Matrix4x4 localToWorldMatrix { get { return new Matrix4x4(position, rotation, lossyScale); } }

		public void LookAt(Transform target) { LookAt(target.position); }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(dir, Vector3.up);
		}
	}
}
