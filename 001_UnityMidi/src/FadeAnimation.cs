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
		Image image = GetComponent<Image>();
		Color color = image.color;
		float start = color.a;
		float elapsed = 0;
		while (elapsed < FADE_TIME)
		{
			yield return null;
			elapsed += Time.deltaTime;
			color.a = Mathf.Lerp(start, 1f, elapsed / FADE_TIME);
			image.color = color;
		}
	}

	public void FadeOutImmediately()
	{
		Image image = GetComponent<Image>();
		Color color = image.color;
		color.a = 0;
		image.color = color;
	}
}
