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
		return fadeTo(1f);
	}

	public IEnumerator FadeOut()
	{
		return fadeTo(0f);
	}

	private IEnumerator fadeTo(float target)
	{
		Image image = GetComponent<Image>();
		Color color = image.color;
		float start = color.a;
		float elapsed = 0;
		while (elapsed < FADE_TIME)
		{
			yield return null;
			elapsed += Time.deltaTime;
			color.a = Mathf.Lerp(start, target, elapsed / FADE_TIME);
			image.color = color;
		}
	}
}
