/*
 * Groups items under a named, coloured icon.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemCategory {
	public string CategoryName;
	public Sprite Icon;
	public Color ColorIcon;
	public List<Item> ItemList;

	/// <summary>
	/// Creating the list here means code can add items right away without checking for null.
	/// </summary>
	public ItemCategory () {
		ItemList = new List<Item> ();
	}
}
