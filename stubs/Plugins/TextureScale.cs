// Replacement for the TextureScale script: a bilinear resample of a texture in place.
using UnityEngine;

public static class TextureScale
{
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		Color[] src = tex.GetPixels();
		int w = tex.width, h = tex.height;
		var dst = new Color[newWidth * newHeight];
		for (int y = 0; y < newHeight; y++)
		{
			float v = Mathf.Max(0, Mathf.Min(h - 1, (y + 0.5f) * h / newHeight - 0.5f));
			int y0 = (int)v, y1 = System.Math.Min(y0 + 1, h - 1);
			for (int x = 0; x < newWidth; x++)
			{
				float u = Mathf.Max(0, Mathf.Min(w - 1, (x + 0.5f) * w / newWidth - 0.5f));
				int x0 = (int)u, x1 = System.Math.Min(x0 + 1, w - 1);
				Color top = Color.Lerp(src[y0 * w + x0], src[y0 * w + x1], u - x0);
				Color bottom = Color.Lerp(src[y1 * w + x0], src[y1 * w + x1], u - x0);
				dst[y * newWidth + x] = Color.Lerp(top, bottom, v - y0);
			}
		}
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(dst);
		tex.Apply();
	}
}
