/*
 * While alphaColor is set, fades this object's Image by 0.5 alpha per second, then deactivates the
 * object once alpha reaches zero; from full alpha that takes about two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class FilmScript : MonoBehaviour
{
	private GUITexture videoGUItex;
	private bool alphaColor;

	private void Start()
	{
	}

	private void Update()
	{
		if (alphaColor)
		{
			ChangeColor();
		}
	}

	public void StartAlpha()
	{
		alphaColor = true;
	}

	private void ChangeColor()
	{
		Image image = GetComponent<Image>();
		image.color -= new Color(0f, 0f, 0f, Time.deltaTime * 0.5f);
		if (image.color.a <= 0f)
		{
			gameObject.SetActive(false);
		}
	}
}
