/*
 * Marks a shown model with the item it was built from.
 */
using UnityEngine;

public class ShowroomItem : MonoBehaviour
{
	public Item Item;
}
