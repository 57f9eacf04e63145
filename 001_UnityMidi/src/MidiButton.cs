/*
 * One file entry in the MIDI browser. Setup stores the file name and the owning MIdiManager, and a
 * click hands the name label back to midiButtonClick.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MidiButton : MonoBehaviour
{
	public Button componentButton;
	public Text nameText;
	private MIdiManager scrollList;
	

	
	void Start () {
		
		this.componentButton.onClick.AddListener (HandleClick);
	}
	
	public void HandleClick () {
		scrollList.midiButtonClick (nameText);
	}
	
	public void Setup (string name, MIdiManager currentmanager) {
		nameText.text = name;
		this.scrollList = currentmanager;
	}
}
