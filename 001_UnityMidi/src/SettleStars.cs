using System.Collections;
using UnityEngine;

/// <summary>
/// Shows a song's stars for each difficulty: 0 easy, 1 normal, 2 hard.
/// </summary>
public class SettleStars : MonoBehaviour
{
	public GameObject[] easyStars;
	public GameObject[] normalStars;
	public GameObject[] hardStars;

	private const float STAR_INTERVAL = 0.2f;

	// A newer call for a difficulty ends the reveal that an older one started.
	private int[] mRevealIds = new int[3];

	/// <summary>
	/// Hides the row, then reveals the stars one after another.
	/// </summary>
	public void setUp(int difficulty, int stars)
	{
		GameObject[] row = getRow(difficulty);
		int id = ++mRevealIds[difficulty];
		show(row, 0);
		StartCoroutine(reveal(difficulty, id, row, stars));
	}

	public void setUpWithoutAnimation(int difficulty, int stars)
	{
		mRevealIds[difficulty]++;
		show(getRow(difficulty), stars);
	}

	private IEnumerator reveal(int difficulty, int id, GameObject[] row, int stars)
	{
		for (int i = 1; i <= stars && i <= row.Length; i++)
		{
			yield return new WaitForSeconds(STAR_INTERVAL);
			if (mRevealIds[difficulty] != id)
			{
				yield break;
			}
			show(row, i);
		}
	}

	private GameObject[] getRow(int difficulty)
	{
		switch (difficulty)
		{
		case 0: return easyStars;
		case 1: return normalStars;
		default: return hardStars;
		}
	}

	private void show(GameObject[] row, int count)
	{
		for (int i = 0; i < row.Length; i++)
		{
			row[i].SetActive(i < count);
		}
	}
}
