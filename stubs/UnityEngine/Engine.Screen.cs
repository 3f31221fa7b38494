// Stand-in for what the Unity player shows on screen (UnityEngine): the host-facing Engine's text
// view of the last frame's GUI draws and of the world's visible TextMeshes.
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public static partial class Engine
	{
		/// <summary>
		/// The last frame's OnGUI draws, one a line (kind, rect, text or texture, colour, font size),
		/// then the text of every active TextMesh whose renderer is on, then the cursor when hidden
		/// and the listener's volume when not full.
		/// </summary>
		public static string ScreenText()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GUI.Draw d in GUI.draws)
			{
				sb.Append(d.kind).Append(' ').Append(d.rect).Append(' ').Append(d.content).Append(' ').Append(d.color);
				if (d.fontSize > 0)
				{
					sb.Append(" size=").Append(d.fontSize);
				}
				sb.Append('\n');
			}
			foreach (TextMesh t in Active<TextMesh>())
			{
				// Unity draws a TextMesh through its object's MeshRenderer; one without a renderer
				// is shown too, so a bare TextMesh in a scene is not silently hidden.
				Renderer r = t.GetComponent<Renderer>();
				if (r != null && !r.enabled)
				{
					continue;
				}
				sb.Append("Text ").Append(t.gameObject.name).Append(" \"").Append(t.text).Append('"')
					.Append(' ').Append(t.color);
				if (t.fontSize > 0)
				{
					sb.Append(" size=").Append(t.fontSize);
				}
				sb.Append('\n');
			}
			if (!Screen.showCursor)
			{
				sb.Append("Cursor off\n");
			}
			if (AudioListener.volume != 1f)
			{
				sb.Append("AudioListener volume=").Append(RenderText.Number(AudioListener.volume)).Append('\n');
			}
			return sb.ToString();
		}
	}

	// Number formatting of the render stand-ins' text, the same in every culture.
	internal static class RenderText
	{
		internal static string Number(float f)
		{
			return f.ToString("0.##", CultureInfo.InvariantCulture);
		}
	}
}
