using UnityEngine;

/// <summary>
/// A point on the Circle's ring that holds one card.
/// </summary>
public class SnapCardPoint : MonoBehaviour
{
	public ViewItemCard Card;
}
