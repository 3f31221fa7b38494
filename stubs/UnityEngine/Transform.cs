// Stand-in for Unity 4's Transform (UnityEngine): the hierarchy and its local and world poses.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				// keeps the world pose, as Unity does
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parentTransform != null ? parentTransform.localToWorldMatrix * m : m;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { return parentTransform != null ? parentTransform.localToWorldMatrix.MultiplyPoint3x4(localPosition) : localPosition; }
			set { localPosition = parentTransform != null ? parentTransform.worldToLocalMatrix.MultiplyPoint3x4(value) : value; }
		}

		public Quaternion rotation
		{
			get { return parentTransform != null ? parentTransform.rotation * localRotation : localRotation; }
			set { localRotation = parentTransform != null ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform != null ? Vector3.Scale(parentTransform.lossyScale, localScale) : localScale; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Unity's setter turns the transform fully in 3D to face value; this one ignores value.z.
		/// </summary>
		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			// turns about z so that right points along value
			set { rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			// As with right, value.z is ignored here, whereas Unity turns up toward the full
			// vector.
			set { rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg - 90f); }
		}

		/// <summary>
		/// Unity lets forward be set; this stub gives it no setter.
		/// </summary>
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform child in t.children)
					if (child.name == part)
					{
						found = child;
						break;
					}
				if (found == null)
					return null;
				t = found;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }
	}
}
