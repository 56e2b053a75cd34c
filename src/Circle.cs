using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Carousel of cards on a ring in the local X/Z plane. The front is local -Z (toward a camera at
/// negative z). After a drag ends the ring waits RestDelay seconds, turns the nearest card to the
/// front and selects it.
/// </summary>
public class Circle : MonoBehaviour
{
	public ViewItemCard CardPrefab;
	public float Radius = 2f;
	public float RotationSpeed = 0.2f;
	public float RestDelay = 0.5f;

	List<SnapCardPoint> points = new List<SnapCardPoint>();
	// The ring's turn about its up axis, in degrees, as Rotate and the rest have applied it.
	float yaw;

	void Awake()
	{
		if (GlobalPersistent.Instance != null && GlobalPersistent.AppData.Categories != null && GlobalPersistent.AppData.Categories.Count > 0)
			ChangeItemsList(GlobalPersistent.AppData.Categories[0].ItemList);
	}

	public void ChangeItemsList(List<Item> items)
	{
		foreach (var p in points)
			if (p != null)
				Destroy(p.gameObject);
		points.Clear();

		int n = items.Count;
		for (int i = 0; i < n; i++)
		{
			float angle = 360f / n * i;
			double a = angle * System.Math.PI / 180.0;
			SnapCardPoint point = new GameObject("SnapCardPoint " + i).AddComponent<SnapCardPoint>();
			point.transform.SetParent(transform, false);
			point.transform.localPosition = new Vector3((float)System.Math.Sin(a), 0f, -(float)System.Math.Cos(a)) * Radius;
			// Faces outward from the centre.
			point.transform.Rotate(Vector3.up, -angle);

			ViewItemCard card = Instantiate(CardPrefab);
			card.transform.SetParent(point.transform, false);
			card.name = items[i].ItemName;
			card.item = items[i];
			card.Circle = this;
			card.ParentSnapCard = point;
			card.itemsListIndex = i;
			point.Card = card;
			points.Add(point);
		}
		RestartLowDownCounter();
	}

	public void Rotate(PointerEventData e)
	{
		Turn(-e.delta.x * RotationSpeed);
	}

	void Turn(float degrees)
	{
		yaw += degrees;
		transform.Rotate(Vector3.up, degrees);
	}

	public void ResetLowDownCounter()
	{
		StopAllCoroutines();
	}

	public void RestartLowDownCounter()
	{
		StopAllCoroutines();
		StartCoroutine(ComeToRest());
	}

	IEnumerator ComeToRest()
	{
		// One frame first, so new cards have run Start before they are selected.
		yield return null;
		yield return new WaitForSeconds(RestDelay);

		// Card i sits at yaw - 360/n*i from the front; the smallest such angle is the nearest card.
		SnapCardPoint front = null;
		float best = 0f;
		for (int i = 0; i < points.Count; i++)
		{
			float d = (yaw - 360f / points.Count * i) % 360f;
			if (d > 180f) d -= 360f;
			if (d < -180f) d += 360f;
			if (front == null || Mathf.Abs(d) < Mathf.Abs(best))
			{
				front = points[i];
				best = d;
			}
		}
		if (front == null)
			yield break;
		Turn(-best);
		foreach (var p in points)
			if (p != front)
				p.Card.Deselect();
		front.Card.Select();
	}
}
