/*
 * Binds one list button to a FileNameitem, showing its name and handing that item to the
 * MIdiManager on click; Setup must run before any click.
 */
using UnityEngine;
using UnityEngine.UI;

public class FileButton : MonoBehaviour {
	public Button componentButton;
	public Text nameText;

	FileNameitem item;
	private MIdiManager scrollList;

	void Start () {
		componentButton.onClick.AddListener(HandleClick);
	}

	public void HandleClick () {
		scrollList.fileButtonClick(item);
	}

	public void Setup (FileNameitem currentItem,MIdiManager currentmanager) {
		item = currentItem;
		nameText.text = item.itemName;
		scrollList = currentmanager;
	}
}
