using UnityEngine;

public static class Colorx
{
	/// <summary>
	/// Blends two colours through hue, saturation and value, turning the hue the short way round
	/// the colour wheel; alpha is blended straight. t is clamped to 0..1.
	/// </summary>
	public static Color Slerp(Color from, Color to, float t)
	{
		t = Mathf.Clamp01(t);
		Vector3 a = ToHSV(from), b = ToHSV(to);
		// A grey has no hue of its own: it takes the other colour's, so only value and saturation change.
		if (a.y == 0) a.x = b.x;
		if (b.y == 0) b.x = a.x;
		float hueStep = b.x - a.x;
		if (hueStep > 0.5f) hueStep -= 1f;
		if (hueStep < -0.5f) hueStep += 1f;
		float hue = a.x + hueStep * t;
		hue -= Mathf.FloorToInt(hue);
		Color c = FromHSV(hue, Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
		c.a = Mathf.Lerp(from.a, to.a, t);
		return c;
	}

	static Vector3 ToHSV(Color c)
	{
		float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b));
		float min = Mathf.Min(c.r, Mathf.Min(c.g, c.b));
		float delta = max - min;
		float hue = 0;
		if (delta > 0)
		{
			if (max == c.r) hue = (c.g - c.b) / delta;
			else if (max == c.g) hue = 2f + (c.b - c.r) / delta;
			else hue = 4f + (c.r - c.g) / delta;
			hue /= 6f;
			if (hue < 0) hue += 1f;
		}
		return new Vector3(hue, max > 0 ? delta / max : 0, max);
	}

	static Color FromHSV(float h, float s, float v)
	{
		float sector = h * 6f;
		int i = Mathf.FloorToInt(sector) % 6;
		float f = sector - Mathf.FloorToInt(sector);
		float p = v * (1 - s), q = v * (1 - s * f), u = v * (1 - s * (1 - f));
		switch (i)
		{
			case 0: return new Color(v, u, p);
			case 1: return new Color(q, v, p);
			case 2: return new Color(p, v, u);
			case 3: return new Color(p, q, v);
			case 4: return new Color(u, p, v);
			default: return new Color(v, p, q);
		}
	}
}
