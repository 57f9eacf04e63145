/*
 * Holds the position an image item had when SongImagePicker built it.
 */
using UnityEngine;

public class SongImageItem : MonoBehaviour {
    public int index;
}
