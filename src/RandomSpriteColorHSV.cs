/*
 * Gives a sprite a random hue with the set saturation and value on Start and each time the
 * component is enabled. Unity calls OnEnable before Start, so the first activation picks a colour
 * twice.
 */
using System;
using UnityEngine;

public class RandomSpriteColorHSV : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public float saturation = 1;//0-1
    public float value = 1;//0-1


    private void Start()
    {
        GenerateColor();
    }

    private void OnEnable()
    {
        GenerateColor();
    }

    private void GenerateColor()
    {
        if (spriteRenderer != null)
        {
            ColorHSV hsv = new ColorHSV(UnityEngine.Random.Range(0f, 360f), saturation, value);
            spriteRenderer.color = hsv.ToColor();
        }
    }
}
