/*
 * Static color helpers for palettes, random variation, inversion, string storage and channel
 * distance. A palette starts with the input color, tone-adjusted. It then adds hue-rotated copies,
 * each made by converting RGB to HSV, adding the shift, converting back and toning the same way.
 * Brighten and darken blend alpha as well; the other results are built from RGB alone and carry
 * alpha 1.
 */
using UnityEngine;
using System.Globalization;

public static class ColorUtilities
{
	public static Color[] GetAnalogousColors(Color c, float desaturate, float darken)
	{
		// Yields three colors: the base, then the hue at +30° and at -30°.
		return GetPalette(c, desaturate, darken, 30f, -30f);
	}

	public static Color[] GetTriadColors(Color c, float desaturate, float darken)
	{
		return GetPalette(c, desaturate, darken, 120f, 240f);
	}

	public static Color[] GetComplementaryColors(Color c, float desaturate, float darken)
	{
		return GetPalette(c, desaturate, darken, 180f);
	}

	/// <summary>
	/// Index 0 is the base with no hue shift, and entry i+1 uses hueShifts[i], so the array is one
	/// longer than the shifts given.
	/// </summary>
	private static Color[] GetPalette(Color c, float desaturate, float darken, params float[] hueShifts)
	{
		Color[] colors = new Color[hueShifts.Length + 1];
		colors[0] = Tone(c, desaturate, darken);
		for(int i = 0; i < hueShifts.Length; i++)
		{
			colors[i + 1] = Tone(ShiftHue(c, hueShifts[i]), desaturate, darken);
		}
		return colors;
	}

	private static Color Tone(Color c, float desaturate, float darken)
	{
		// Moves each channel toward the channel average by desaturate, then scales by 1-darken:
		// red (1,0,0) with 0.5 and 0.2 has grey 0.333 and gives about (0.533, 0.133, 0.133).
		float grey = (c.r + c.g + c.b) / 3f;
		float keep = 1f - darken;
		return new Color(Mathf.Lerp(c.r, grey, desaturate) * keep, Mathf.Lerp(c.g, grey, desaturate) * keep, Mathf.Lerp(c.b, grey, desaturate) * keep);
	}

	private static Color ShiftHue(Color c, float degrees)
	{
		float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b));
		float delta = max - Mathf.Min(c.r, Mathf.Min(c.g, c.b));

		// Hue is found in sixths of a turn, from -1 to 5, from whichever channel is largest; grey
		// input (delta 0) keeps hue 0 and saturation 0, so any shift leaves it unchanged.
		float hue = 0f;
		if(delta > 0f)
		{
			if(max == c.r)
			{
				hue = (c.g - c.b) / delta;
			}
			else if(max == c.g)
			{
				hue = 2f + (c.b - c.r) / delta;
			}
			else
			{
				hue = 4f + (c.r - c.g) / delta;
			}
		}

		float saturation = max > 0f ? delta / max : 0f;
		// Dividing by 6 turns the hue into whole turns so degrees/360 can be added: red shifted by
		// 120° gives h = 1/3.
		return HSVToColor(hue / 6f + degrees / 360f, saturation, max);
	}

	private static Color HSVToColor(float h, float s, float v)
	{
		// Wraps any h, negative included, into [0,1) before scaling to sectors 0–5: -1/6 becomes
		// 5/6, which is sector 5.
		h = ((h % 1f) + 1f) % 1f * 6f;
		int sector = (int)h;
		float f = h - sector;
		float p = v * (1f - s);
		float q = v * (1f - s * f);
		float t = v * (1f - s * (1f - f));

		// Continuing red +120° with s and v at 1: h*6 = 2 gives sector 2 and f = 0, so p = t = 0
		// and the result is (0,1,0).
		switch(sector)
		{
			case 0: return new Color(v, t, p);
			case 1: return new Color(q, v, p);
			case 2: return new Color(p, v, t);
			case 3: return new Color(p, q, v);
			case 4: return new Color(t, p, v);
			// Sector 5 lands here.
			default: return new Color(v, p, q);
		}
	}

	public static Color VaryColor(Color c, float intensity, bool randomise)
	{
		// With randomise false, one offset is added to all three channels; with true, each channel
		// gets its own draw, and every sum is clamped to [0,1].
		float vr = Random.Range(-intensity, intensity);
		float vg = randomise ? Random.Range(-intensity, intensity) : vr;
		float vb = randomise ? Random.Range(-intensity, intensity) : vr;
		return new Color(Mathf.Clamp01(c.r + vr), Mathf.Clamp01(c.g + vg), Mathf.Clamp01(c.b + vb));
	}

	public static Color BrightenColor(Color c, float amount)
	{
		return Color.Lerp(c, Color.white, amount);
	}

	public static Color DarkenColor(Color c, float amount)
	{
		return Color.Lerp(c, Color.black, amount);
	}

	public static Color GetRandomColor()
	{
		// Any hue, with saturation between 0.7 and 1 and value between 0.8 and 1.
		return HSVToColor(Random.value, Random.Range(0.7f, 1f), Random.Range(0.8f, 1f));
	}

	public static Color GetRandomGreyscaleColor()
	{
		float v = Random.value;
		return new Color(v, v, v);
	}

	public static Color FlipColor(Color c)
	{
		return new Color(1f - c.r, 1f - c.g, 1f - c.b);
	}

	public static bool IsApproximatelyGreyscale(Color c)
	{
		float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b));
		float min = Mathf.Min(c.r, Mathf.Min(c.g, c.b));
		// True when the channel spread is under 0.1: (0.5, 0.55, 0.58) spreads 0.08 and counts as
		// grey.
		return max - min < 0.1f;
	}

	public static string ColorToString(Color c)
	{
		// The invariant culture keeps '.' as the decimal mark, so the ',' separators stay
		// unambiguous for StringToColor; alpha is not written.
		return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", c.r, c.g, c.b);
	}

	public static Color StringToColor(string s)
	{
		// Expects at least three invariant-culture numbers separated by commas, as ColorToString
		// writes them.
		string[] parts = s.Split(',');
		return new Color(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
	}

	public static float DifferenceBetween(Color a, Color b)
	{
		return GetRawDifferenceBetween(a, b);
	}

	public static float GetRawDifferenceBetween(Color a, Color b)
	{
		// Sum of the absolute channel differences, 0 to 3 for in-range colors: black against white
		// gives 3.
		return Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b);
	}
}
