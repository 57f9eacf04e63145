/*
 * Serializable holder for one file name shown by a list button.
 */
using System;

[Serializable]
public class FileNameitem {
	public string itemName;
}
