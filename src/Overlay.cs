using UnityEngine;

/// <summary>
/// The paint laid on one surface by GameManager.PaintSpot: the object showing the paint over the
/// surface, and the mask recording the paint type of each of its pixels.
/// </summary>
public class Overlay : ScriptableObject
{
	public GameObject overlayObject;
	public Texture2D maskTexture;
}
