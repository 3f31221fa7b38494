// Stand-in for Unity 4's renderers (UnityEngine): Renderer, SpriteRenderer, ParticleSystemRenderer,
// MeshRenderer, LineRenderer, TrailRenderer, TextMesh, Sprite and Material. Nothing is drawn: they
// hold the state the game sets, and Engine.ObjectsText / Engine.ScreenText print it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		// The renderer that made this copy: a renderer uses its own copy, as Unity's
		// renderer.material does, so a clone never tints its original or the prefab.
		internal Renderer owner;

		public Material()
		{
			name = "Default-Material";
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		Material[] materialList;

		// The renderer's own materials, copied from shared ones on first use.
		public Material[] materials
		{
			get
			{
				if (materialList == null || materialList.Length == 0)
				{
					materialList = new Material[] { new Material() { owner = this } };
				}
				for (int i = 0; i < materialList.Length; i++)
				{
					if (materialList[i] != null && !ReferenceEquals(materialList[i].owner, this))
					{
						materialList[i] = new Material(materialList[i]) { owner = this };
					}
				}
				return materialList;
			}
			set { materialList = value; }
		}

		public Material material
		{
			get { return materials[0]; }
			set { materialList = new Material[] { value }; }
		}

		public Material sharedMaterial
		{
			get { return materialList != null && materialList.Length > 0 ? materialList[0] : null; }
			set { materialList = new Material[] { value }; }
		}

		internal override string State()
		{
			string s = GetType().Name + (enabled ? " on" : " off");
			string more = Details();
			if (more != null)
			{
				s += " " + more;
			}
			Material m = sharedMaterial;
			if (m != null && m.color != Color.white)
			{
				s += " material=" + m.color;
			}
			if (sortingLayerName != "Default")
			{
				s += " sortingLayer=" + sortingLayerName;
			}
			if (sortingOrder != 0)
			{
				s += " sortingOrder=" + sortingOrder;
			}
			return s;
		}

		internal virtual string Details()
		{
			return null;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		internal override string Details()
		{
			return "color=" + color + (sprite != null ? " sprite=" + sprite.name : "");
		}
	}

	public class LineRenderer : Renderer
	{
		internal Color startColor = Color.white, endColor = Color.white;
		internal List<Vector3> positions = new List<Vector3> { Vector3.zero, Vector3.zero };

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}

		public void SetPosition(int index, Vector3 position)
		{
			while (positions.Count <= index)
			{
				positions.Add(Vector3.zero);
			}
			positions[index] = position;
		}

		internal override string Details()
		{
			return "colors=" + startColor + "-" + endColor;
		}
	}

	public class TrailRenderer : Renderer
	{
		public float startWidth { get; set; } = 1f;
		public float time { get; set; } = 5f;
	}

	// Text drawn in the world; Engine.ScreenText lists it when its object is active and its
	// renderer (if it has one) is on.
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; }
		public Color color { get; set; } = Color.white;

		internal override string State()
		{
			return "TextMesh text=\"" + text + "\"";
		}
	}

	public class Sprite : Object
	{
		internal Texture2D tex;
		internal Rect spriteRect;

		public Texture2D texture
		{
			get { return tex; }
		}

		public Rect rect
		{
			get { return spriteRect; }
		}

		// Sprites are not packed into atlases here, so the rect on the texture is the sprite's rect.
		public Rect textureRect
		{
			get { return spriteRect; }
		}

		/// <summary>A sprite on <paramref name="rect"/> of the texture; pivot is normalized (0.5, 0.5 is the centre).</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			Sprite s = new Sprite();
			s.name = texture != null ? texture.name : "";
			s.tex = texture;
			s.spriteRect = rect;
			return s;
		}
	}
}
