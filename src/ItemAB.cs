/*
 * Asset describing a displayable item: name, icon, prefab, skins and the axis it rotates around.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ItemAB", menuName = "Items/ItemAB", order = 1)]
public class ItemAB : ScriptableObject {

    public string ItemName;
    public Sprite SpriteIcon;
    public GameObject Prefab;
    public Skin[] Skins;
    public Vector3 RotationAxis = Vector3.up;
}
