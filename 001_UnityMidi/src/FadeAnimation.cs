using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the Image on its object in, or clears it at once.
/// </summary>
public class FadeAnimation : MonoBehaviour
{
	private const float FADE_TIME = 0.5f;

	public IEnumerator FadeIn()
	{
		return FadeSprite.Fade(GetComponent<Image>(), 1f, FADE_TIME);
	}

	public void FadeOutImmediately()
	{
		Image image = GetComponent<Image>();
		Color color = image.color;
		color.a = 0;
		image.color = color;
	}
}
