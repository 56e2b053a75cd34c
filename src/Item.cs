/*
 * Pairs a design item's raw data with its icon and, once LoadAB has run, its loaded bundle and
 * asset.
 */
using UnityEngine;

[System.Serializable]
public class Item{
	public string ItemName;
	public Sprite Icon;
	public ItemAB ItemAB;
    public AssetBundle Bundle;
	public DesignItem RawData;
}
