// Stand-in for Unity 4's immediate-mode GUI (UnityEngine): GUI, GUIStyle, GUIStyleState, GUIContent;
// and for the editor-only Gizmos and the asset memory of Resources. Nothing is drawn: each OnGUI
// call is recorded (kind, rect with the group offsets applied, text or texture, colour) for
// Engine.ScreenText.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;

		public GUIContent()
		{
		}
	}

	public static class GUI
	{
		// One recorded draw.
		internal struct Draw
		{
			public string kind;
			public Rect rect;
			public string content;
			public Color color;
			public int fontSize;
		}

		internal static List<Draw> draws = new List<Draw>();
		static List<Vector2> groups = new List<Vector2>();

		/// <summary>Tints everything drawn after it.</summary>
		public static Color color { get; set; } = Color.white;

		public static void BeginGroup(Rect position)
		{
			Vector2 offset = groups.Count > 0 ? groups[groups.Count - 1] : Vector2.zero;
			groups.Add(new Vector2(offset.x + position.x, offset.y + position.y));
		}

		public static void EndGroup()
		{
			if (groups.Count > 0)
			{
				groups.RemoveAt(groups.Count - 1);
			}
		}

		public static void Label(Rect position, string text)
		{
			Record("Label", position, "\"" + text + "\"", color, 0);
		}

		public static void Label(Rect position, Texture image)
		{
			Record("Label", position, TextureName(image), color, 0);
		}

		public static void Box(Rect position, GUIContent content, GUIStyle style)
		{
			string what = content.image != null ? TextureName(content.image) + " " : "";
			Record("Box", position, what + "\"" + content.text + "\"", color * style.normal.textColor, style.fontSize);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Record("DrawTexture", position, TextureName(image), color, 0);
		}

		static string TextureName(Texture image)
		{
			return image != null ? "texture=" + image.name : "texture=none";
		}

		static void Record(string kind, Rect position, string content, Color tint, int fontSize)
		{
			if (groups.Count > 0)
			{
				Vector2 offset = groups[groups.Count - 1];
				position = new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height);
			}
			draws.Add(new Draw { kind = kind, rect = position, content = content, color = tint, fontSize = fontSize });
		}

		/// <summary>Forgets the last frame's draws; the engine calls it before OnGUI.</summary>
		internal static void BeginFrame()
		{
			draws.Clear();
			groups.Clear();
		}

		/// <summary>Clears the static state of the render, sound and GUI stand-ins.</summary>
		internal static void Reset()
		{
			BeginFrame();
			color = Color.white;
			AudioListener.volume = 1f;
			Screen.showCursor = true;
		}
	}

	// Editor-only in Unity: icons in the scene view. Nothing to do here.
	public static class Gizmos
	{
		public static void DrawIcon(Vector3 center, string name)
		{
		}

		public static void DrawIcon(Vector3 center, string name, bool allowScaling)
		{
		}
	}

	public static class Resources
	{
		// Frees unreferenced assets in Unity; there is no asset memory here, so it does nothing.
		public static void UnloadUnusedAssets()
		{
		}
	}
}
