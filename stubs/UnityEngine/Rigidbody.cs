// Stand-in for Unity 4's Rigidbody, RigidbodyConstraints, ForceMode and Collision (UnityEngine):
// a body that Physics.Step moves by gravity and velocity and pushes out of solid colliders.
using System;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public class Rigidbody : Component
	{
		Vector3 m_velocity;
		// Force and Acceleration wait for the next step, as they act over its time
		internal Vector3 pendingAcceleration;
		internal bool sleeping;

		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public RigidbodyConstraints constraints { get; set; }

		public Vector3 velocity
		{
			get { return m_velocity; }
			set
			{
				m_velocity = value;
				if (value != Vector3.zero)
					sleeping = false;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: pendingAcceleration += force / mass; break;
				case ForceMode.Acceleration: pendingAcceleration += force; break;
				case ForceMode.Impulse: m_velocity += force / mass; break;
				case ForceMode.VelocityChange: m_velocity += force; break;
			}
			sleeping = false;
		}

		public void Sleep() { sleeping = true; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }

		// The velocity with the frozen position axes zeroed
		internal Vector3 Constrain(Vector3 v)
		{
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			return v;
		}
	}

	/// <summary>
	/// What OnCollisionEnter/Stay/Exit receive: the other side of the contact.
	/// </summary>
	public class Collision
	{
		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }

		internal Collision(Collider other) { collider = other; }
	}
}
