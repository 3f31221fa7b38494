using System;
using UnityEngine;

//====================================================================
// Build
//
// What the editor's scene and prefab files hold, made in code: the small
// helpers every scene and the GameData asset use to put objects together.
//====================================================================
public static class Build
{
	public const int PIXEL_TO_UNIT = GameManager.PIXEL_TO_UNIT;

	/// <summary>
	/// A new object at a world position, on a layer (a name of the project settings, or null), with the given components.
	/// </summary>
	public static GameObject Obj(string name, Vector3 position, string layer, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.position = position;
		if (layer != null)
			go.layer = LayerMask.NameToLayer(layer);
		return go;
	}

	/// <summary>
	/// A child object at a local position.
	/// </summary>
	public static GameObject Child(GameObject parent, string name, Vector3 localPosition, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.layer = parent.layer;
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	public static BoxCollider Box(GameObject go, float width, float height, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(width, height, 1f);
		box.isTrigger = trigger;
		return box;
	}

	public static SphereCollider Sphere(GameObject go, float radius, bool trigger)
	{
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.radius = radius;
		sphere.isTrigger = trigger;
		return sphere;
	}

	public static Rigidbody Body(GameObject go, bool kinematic, bool gravity)
	{
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.isKinematic = kinematic;
		body.useGravity = gravity;
		body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		return body;
	}

	/// <summary>
	/// A plain square texture of one colour: the placeholder of every piece of art.
	/// </summary>
	public static Texture2D Texture(string name, int width, int height, Color color)
	{
		Texture2D tex = new Texture2D(width, height);
		tex.name = name;
		Color[] pixels = new Color[width * height];
		for (int i = 0; i < pixels.Length; i++)
			pixels[i] = color;
		tex.SetPixels(0, 0, width, height, pixels);
		tex.Apply();
		return tex;
	}

	/// <summary>
	/// A blank sprite of width x height world units, at 32 pixels a unit.
	/// </summary>
	public static Sprite Sprite(string name, float width, float height)
	{
		int w = Math.Max(1, (int)(width * PIXEL_TO_UNIT)), h = Math.Max(1, (int)(height * PIXEL_TO_UNIT));
		Sprite sprite = UnityEngine.Sprite.Create(Texture(name, w, h, Color.white), new Rect(0, 0, w, h), Vector2.one * 0.5f, PIXEL_TO_UNIT);
		sprite.name = name;
		return sprite;
	}

	public static SpriteRenderer SpriteOf(GameObject go, float width, float height)
	{
		SpriteRenderer r = go.AddComponent<SpriteRenderer>();
		r.sprite = Sprite(go.name, width, height);
		return r;
	}

	/// <summary>
	/// A solid block of the level: a blank sprite with a box collider of its size, tagged Basic, Grid, Wood, NoPaint, Deadly or Bouncy.
	/// </summary>
	public static GameObject Block(string name, float x, float y, float width, float height, string tag, string layer)
	{
		GameObject go = Obj(name, new Vector3(x, y, 0f), layer);
		go.tag = tag;
		SpriteOf(go, width, height);
		Box(go, width, height, false);
		return go;
	}

	public static AnimationClip Clip(string name, float length, bool loop, params AnimationEvent[] events)
	{
		return new AnimationClip(name, length, loop, events);
	}

	public static AnimationEvent Event(float time, string function, string parameter = null)
	{
		return new AnimationEvent(time, function, parameter);
	}

	/// <summary>
	/// An Animator holding the clips of its states.
	/// </summary>
	public static Animator Anim(GameObject go, string defaultState, params AnimationClip[] clips)
	{
		Animator anim = go.AddComponent<Animator>();
		anim.defaultState = defaultState ?? "";
		anim.clips.AddRange(clips);
		return anim;
	}

	/// <summary>
	/// A silent clip with a length.
	/// </summary>
	public static AudioClip Sound(string name, float seconds)
	{
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	public static ParticleSystem Particles(GameObject go, float duration, float lifetime)
	{
		go.AddComponent<ParticleSystemRenderer>();
		ParticleSystem p = go.AddComponent<ParticleSystem>();
		p.duration = duration;
		p.startLifetime = lifetime;
		return p;
	}
}
