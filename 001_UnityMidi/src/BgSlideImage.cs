using UnityEngine;

/// <summary>
/// Background image of the song picker.
/// </summary>
public class BgSlideImage : MonoBehaviour
{
}
