// Stand-in for Unity 4's Collider, BoxCollider, SphereCollider and CapsuleCollider (UnityEngine):
// shapes that Physics sees as their world axis-aligned bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// The last world bounds and the local poses up the transform chain they were made from, so
		// that the many queries of a frame measure an unmoved collider only once
		Bounds cachedBounds;
		Pose[] cachedChain;

		struct Pose
		{
			public Transform transform;
			public Vector3 position, scale;
			public Quaternion rotation;
		}

		/// <summary>
		/// The world axis-aligned box of the shape, through the transform chain; empty, as in Unity,
		/// when the collider is disabled or its object inactive.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy)
					return new Bounds();
				if (!ChainUnchanged())
				{
					cachedBounds = WorldBounds(transform.localToWorldMatrix);
					List<Pose> chain = new List<Pose>();
					for (Transform t = transform; !ReferenceEquals(t, null); t = t.parentTransform)
						chain.Add(new Pose { transform = t, position = t.localPosition, rotation = t.localRotation, scale = t.localScale });
					cachedChain = chain.ToArray();
				}
				return cachedBounds;
			}
		}

		bool ChainUnchanged()
		{
			if (cachedChain == null)
				return false;
			int i = 0;
			for (Transform t = transform; !ReferenceEquals(t, null); t = t.parentTransform, i++)
			{
				if (i >= cachedChain.Length || !ReferenceEquals(cachedChain[i].transform, t))
					return false;
				Vector3 p = t.localPosition, s = t.localScale;
				Quaternion r = t.localRotation;
				Pose was = cachedChain[i];
				if (p.x != was.position.x || p.y != was.position.y || p.z != was.position.z || s.x != was.scale.x || s.y != was.scale.y || s.z != was.scale.z
					|| r.x != was.rotation.x || r.y != was.rotation.y || r.z != was.rotation.z || r.w != was.rotation.w)
					return false;
			}
			return i == cachedChain.Length;
		}

		// The shape's setters call it
		internal void ShapeChanged() { cachedChain = null; }

		/// <summary>
		/// The Rigidbody on this object or the nearest parent that has one, or null.
		/// </summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.rigidbody;
					if (body != null)
						return body;
				}
				return null;
			}
		}

		internal virtual Bounds WorldBounds(Matrix4x4 m) { return new Bounds(m.MultiplyPoint3x4(Vector3.zero), Vector3.zero); }

		internal override string State() { return GetType().Name + (enabled ? " on" : " off"); }

		// The largest scale of the matrix, which a radius is multiplied by
		internal static float MaxScale(Matrix4x4 m)
		{
			return Math.Max(m.MultiplyVector(Vector3.right).magnitude, Math.Max(m.MultiplyVector(Vector3.up).magnitude, m.MultiplyVector(Vector3.forward).magnitude));
		}

		// The box around the segment a-b grown by r on every side
		internal static Bounds Around(Vector3 a, Vector3 b, float r)
		{
			Bounds box = new Bounds();
			Vector3 grow = new Vector3(r, r, r);
			box.SetMinMax(new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)) - grow,
				new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)) + grow);
			return box;
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 m_center, m_size = Vector3.one;

		public Vector3 center { get { return m_center; } set { m_center = value; ShapeChanged(); } }
		public Vector3 size { get { return m_size; } set { m_size = value; ShapeChanged(); } }

		internal override Bounds WorldBounds(Matrix4x4 m)
		{
			// Each world extent is the sum of the local half sizes along the turned and scaled axes
			Vector3 h = m_size * 0.5f;
			Vector3 extents = new Vector3(
				Math.Abs(m.m00) * h.x + Math.Abs(m.m01) * h.y + Math.Abs(m.m02) * h.z,
				Math.Abs(m.m10) * h.x + Math.Abs(m.m11) * h.y + Math.Abs(m.m12) * h.z,
				Math.Abs(m.m20) * h.x + Math.Abs(m.m21) * h.y + Math.Abs(m.m22) * h.z);
			return new Bounds(m.MultiplyPoint3x4(m_center), extents * 2f);
		}
	}

	public class SphereCollider : Collider
	{
		Vector3 m_center;
		float m_radius = 0.5f;

		public Vector3 center { get { return m_center; } set { m_center = value; ShapeChanged(); } }
		public float radius { get { return m_radius; } set { m_radius = value; ShapeChanged(); } }

		internal override Bounds WorldBounds(Matrix4x4 m)
		{
			Vector3 c = m.MultiplyPoint3x4(m_center);
			return Around(c, c, m_radius * MaxScale(m));
		}
	}

	public class CapsuleCollider : Collider
	{
		Vector3 m_center;
		float m_radius = 0.5f, m_height = 2f;
		int m_direction = 1;

		public Vector3 center { get { return m_center; } set { m_center = value; ShapeChanged(); } }

		internal override Bounds WorldBounds(Matrix4x4 m)
		{
			// The segment between the end spheres' centres, grown by the radius
			Vector3 axis = m_direction == 0 ? Vector3.right : m_direction == 2 ? Vector3.forward : Vector3.up;
			Vector3 half = axis * Math.Max(0f, m_height * 0.5f - m_radius);
			return Around(m.MultiplyPoint3x4(m_center - half), m.MultiplyPoint3x4(m_center + half), m_radius * MaxScale(m));
		}
	}
}
