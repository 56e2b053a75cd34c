/*
 * Holds the image and text that a card fills with its own sprite and title when it spawns a drag
 * ghost.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewItemCardGhost : MonoBehaviour {
	public Image thumb;
	public Text title;
}
