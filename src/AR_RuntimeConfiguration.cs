/*
 * Shared asset that carries the item chosen for AR. ToAr records the item and sets the flag, then
 * loads the scene named "AR", leaving these values on the asset for that scene to read.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


[CreateAssetMenu(fileName = "AR_Conf", menuName = "Application Data/Ar Runtime Congiguration", order = 4)]
public class AR_RuntimeConfiguration : ScriptableObject
{
	public bool StartWithItem = false;
	public Item StartingItem;
	[Range(0.5f,20f)]
	[Tooltip("Distance from user to item in front when AR Scene is loaded")]
	public float DistanceAhead = 3f;

	public void ToAr(Item item)
	{
		StartingItem = item;
		StartWithItem = true;
		SceneManager.LoadScene("AR");
	}
}
