using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the alpha of the Image on its object in or out.
/// </summary>
public class FadeSprite : MonoBehaviour
{
	private const float FADE_TIME = 1f;

	public IEnumerator FadeIn()
	{
		return Fade(GetComponent<Image>(), 1f, FADE_TIME);
	}

	public IEnumerator FadeOut()
	{
		return Fade(GetComponent<Image>(), 0f, FADE_TIME);
	}

	// Moves the image's alpha from where it is to target over time seconds of game time.
	public static IEnumerator Fade(Image image, float target, float time)
	{
		Color color = image.color;
		float start = color.a;
		float elapsed = 0;
		while (elapsed < time)
		{
			yield return null;
			elapsed += Time.deltaTime;
			color.a = Mathf.Lerp(start, target, elapsed / time);
			image.color = color;
		}
	}
}
