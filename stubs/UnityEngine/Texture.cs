// Stand-in for Unity 4's Texture, Texture2D and TextureFormat (UnityEngine): a Texture2D holds real
// pixels in memory (row by row from the bottom left, as Unity's GetPixels gives them); there is no
// GPU, so Apply does nothing.
using System;

namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5,
		DXT5 = 12
	}

	public class Texture : Object
	{
		public virtual int width
		{
			get { return 0; }
		}

		public virtual int height
		{
			get { return 0; }
		}
	}

	public class Texture2D : Texture
	{
		int w, h;
		Color[] pixels;
		TextureFormat textureFormat;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			name = "";
			w = width;
			h = height;
			textureFormat = format;
			pixels = new Color[width * height];
		}

		public override int width
		{
			get { return w; }
		}

		public override int height
		{
			get { return h; }
		}

		public TextureFormat format
		{
			get { return textureFormat; }
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
			{
				Array.Copy(pixels, (y + j) * w + x, block, j * blockWidth, blockWidth);
			}
			return block;
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors == null || colors.Length < blockWidth * blockHeight)
			{
				throw new ArgumentException("Array size must be at least width*height");
			}
			for (int j = 0; j < blockHeight; j++)
			{
				Array.Copy(colors, j * blockWidth, pixels, (y + j) * w + x, blockWidth);
			}
		}

		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length < w * h)
			{
				throw new ArgumentException("Array size must be at least width*height");
			}
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = colors[i];
			}
		}

		// Unity leaves the pixels undefined after a resize; here they are transparent black.
		public bool Resize(int width, int height)
		{
			w = width;
			h = height;
			pixels = new Color[width * height];
			return true;
		}

		// Uploads to the GPU in Unity; the pixels here are already the texture.
		public void Apply()
		{
		}

		void CheckBlock(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
			{
				throw new ArgumentException("Texture rectangle is out of bounds (" + x + ", " + y + ", " + blockWidth + ", " + blockHeight
					+ ") on " + name + " " + w + "x" + h);
			}
		}
	}
}
