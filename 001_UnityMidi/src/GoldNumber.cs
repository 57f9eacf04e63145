/*
 * Shows a number of up to three digits as sprite digits: calculate gives the digit count, and
 * setNum uses each digit as an index into mSpritesList for up to three Images, hiding the ones it
 * doesn't need.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoldNumber : MonoBehaviour {

	public List<Sprite> mSpritesList;
	public Image image0;
	public Image image1;
	public Image image2;

	public void setNum(int index){
		switch(calculate(index)){
		case 1:
			// With one digit, the number itself is the sprite index.
			image0.sprite = mSpritesList[index];
			image0.gameObject.SetActive (true);
			image1.gameObject.SetActive (false);
			image2.gameObject.SetActive (false);
			break;
		case 2:
			int firstDigit = index / 10;
			int secondDigit = index % 10;
			image0.sprite = mSpritesList[firstDigit];
			image1.sprite = mSpritesList[secondDigit];
			image0.gameObject.SetActive (true);
			image1.gameObject.SetActive (true);
			image2.gameObject.SetActive (false);
			break;
		case 3:
			// Example: 507 gives hundreds 5, tens 0 and ones 7.
			int hundreds = index / 100;
			int tens = (index % 100) / 10;
			int ones = index % 10;
			image0.sprite = mSpritesList[hundreds];
			image1.sprite = mSpritesList[tens];
			image2.sprite = mSpritesList[ones];
			image0.gameObject.SetActive (true);
			image1.gameObject.SetActive (true);
			image2.gameObject.SetActive (true);
			break;
		}
	}

	private int calculate(int num){
		// 0 to 9 gives 1, 10 to 99 gives 2, and 100 or more gives 3.
		if (num >= 10) {
			if (num >= 100)
				return 3;
			return 2;
		}
		return 1;
	}
}
