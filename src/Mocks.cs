/*
 * Asset holding a fixed list of items that MockManager loads instead.
 */
using System.Collections.Generic;
using UnityEngine;



[CreateAssetMenu(fileName = "MockData", menuName = "Application Data/Mock Data", order = 3)]
public class Mocks : ScriptableObject
{
    public List<Item> ItemList;
}
