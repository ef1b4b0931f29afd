/*
 * Converts between Unity Colors and HSV, with hue in degrees and saturation and value as integers
 * from 0 to 255. The public FromHsv wraps the hue and clamps the other two values before the float
 * version builds the RGB color. The extension methods compute H, S and V back from a Color, for
 * offsetting and display.
 */
using System;
using UnityEngine;

namespace UnityEngine
{
	/// <summary>
	/// カラーコードをHSVで扱うための拡張メソッド
	/// </summary>
	public static class ColorHSV
	{
		/// <summary>
		/// HSV値から色を生成
		/// HSVは0～255の数値で指定することを想定
		/// </summary>
		public static Color FromHsv(int h, int s, int v)
		{
			// 色相をループさせる
			while (h >= 360)
				h = h - 360;
			// Wrapping keeps hue within 0..359: 390 becomes 30 and -30 becomes 330, so the float
			// overload never receives 360 or more.
			while (h < 0)
				h = h + 360;

			// 0～255の範囲で指定された彩度と明度を、
			// 0.0～1.0の範囲に変換する
			if (s > 255)
				s = 255;
			if (s < 0)
				s = 0;

			if (v > 255)
				v = 255;
			if (v < 0)
				v = 0;

			// HSVから色を生成
			return FromHsv(h, s / 255.0f, v / 255.0f);
		}

		/// <summary>
		/// HSV値から色を生成
		/// HSVは0～1の数値で指定することを想定
		/// </summary>
		static Color FromHsv(float h, float s, float v)
		{
			// This overload is private, so outside callers reach it only through the int overload,
			// whose wrapping and clamping keep these checks from throwing.
			if (h > 360.0)
				throw new System.ArgumentOutOfRangeException("h", h, "0～360で指定してください。");
			if (h < 0.0)
				throw new System.ArgumentOutOfRangeException("h", h, "0～360で指定してください。");
			if (s > 1.0)
				throw new System.ArgumentOutOfRangeException("s", s, "0.0～1.0で指定してください。");
			if (s < 0.0)
				throw new System.ArgumentOutOfRangeException("s", s, "0.0～1.0で指定してください。");
			if (v > 1.0)
				throw new System.ArgumentOutOfRangeException("v", v, "0.0～1.0で指定してください。");
			if (v < 0.0)
				throw new System.ArgumentOutOfRangeException("v", v, "0.0～1.0で指定してください。");

			Color color = Color.clear;

			if (s == 0)
			{
				// Zero saturation gives a gray: v is rounded to a whole step from 0 to 255 and
				// used for all three channels.
				int t = System.Convert.ToInt16(v * 255);
				color = new Color(t / 255f, t / 255f, t / 255f);
			}
			else
			{
				int i;
				float f, p, q, t;
				float r = 0.0f;
				float g = 0.0f;
				float b = 0.0f;
				// i is the 60-degree sector and f is the position inside it. For h 90, s 1, v 1: i
				// is 1, f is 0.5, p is 0, q is 0.5 and t is 0.5, so case 1 gives RGB (0.5, 1, 0).
				i = (int)(Mathf.Floor(h / 60.0f) % 6);
				f = h / 60.0f - i;
				p = v * (1.0f - s);
				q = v * (1.0f - (f * s));
				t = v * (1.0f - ((1.0f - f) * s));

				switch (i)
				{
					case 0:
						r = v;
						g = t;
						b = p;
						break;
					case 1:
						r = q;
						g = v;
						b = p;
						break;
					case 2:
						r = p;
						g = v;
						b = t;
						break;
					case 3:
						r = p;
						g = q;
						b = v;
						break;
					case 4:
						r = t;
						g = p;
						b = v;
						break;
					case 5:
						r = v;
						g = p;
						b = q;
						break;
					default:
						break;
				}

				color = new Color(r, g, b);
			}

			return color;
		}
	}

	/// <summary>
	/// HSV値を取得するためのカラー拡張メソッド
	/// </summary>
	public static class ColorExtension
	{
		/// <summary>
		/// Hue値を取得する
		/// </summary>
		public static int h(this Color c)
		{
			float max = Mathf.Max(c.r, c.g, c.b);
			float min = Mathf.Min(c.r, c.g, c.b);

			if (max == 0 || max == min)
			{
				return 0;
			}

			float hue = 0;

			// For (1, 0.5, 0), red is the maximum and the hue is 60 * 0.5 / 1 = 30. For (1, 0,
			// 0.5) the formula gives -30, which the check below turns into 330.
			if (max == c.r)
			{
				hue = 60.0f * (c.g - c.b) / (max - min);
			}
			else if (max == c.g)
			{
				hue = 60.0f * (c.b - c.r) / (max - min) + 120.0f;
			}
			else if (max == c.b)
			{
				hue = 60.0f * (c.r - c.g) / (max - min) + 240.0f;
			}

			if (hue < 0)
			{
				hue += 360.0f;
			}

			return (int)Mathf.Round(hue);
		}

		/// <summary>
		/// Saturation（彩度）値を取得する
		/// </summary>
		public static int s(this Color c)
		{
			float max = Mathf.Max(c.r, c.g, c.b);
			float min = Mathf.Min(c.r, c.g, c.b);

			if (max == 0)
			{
				return 0;
			}

			// s and v truncate while h rounds, so a round trip through FromHsv can lose a step;
			// for example, a maximum channel of 0.5 gives v as 127.
			return (int)(255.0f * (max - min) / max);
		}

		/// <summary>
		/// Value（明度）値を取得する
		/// </summary>
		public static int v(this Color c)
		{
			float max = Mathf.Max(c.r, c.g, c.b);
			return (int)(255.0f * max);
		}

		/// <summary>
		/// 色をオフセットさせる
		/// </summary>
		public static Color Offset(this Color c, int offsetH, int offsetS, int offsetV)
		{
			// The offsets go through the int FromHsv, so hue wraps and saturation and value are
			// clamped to 0..255.
			int h = c.h() + offsetH;
			int s = c.s() + offsetS;
			int v = c.v() + offsetV;
			return ColorHSV.FromHsv(h, s, v);
		}

		/// <summary>
		/// RGBとHSVの数値を表示する
		/// </summary>
		public static string ToString2(this Color c)
		{
			return string.Format(
				"R={0}, G={1}, B={2}, " + "H={3}, S={4}, V={5}",
				c.r, c.g, c.b,
				c.h(), c.s(), c.v()
			);
		}
	}
}
