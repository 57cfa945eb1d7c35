using UnityEngine;

/// <summary>
/// A colour as hue (0-360), saturation and value (0-1).
/// </summary>
public struct ColorHSV
{
	public float hue;
	public float saturation;
	public float value;

	public ColorHSV(float hue, float saturation, float value)
	{
		this.hue = hue;
		this.saturation = saturation;
		this.value = value;
	}

	public Color ToColor()
	{
		return Color.HSVToRGB(hue / 360f, saturation, value);
	}
}
