using UnityEngine;

/// <summary>
/// Shows the design of a clicked or dropped card as a ShowroomItem; the measuring box and the
/// camera follow its bounds and a tap on it opens its info.
/// </summary>
public class Showroom : MonoBehaviour
{
	public AR_RuntimeConfiguration arConfig;
	public MeasuringBox MeasuringBox;
	public UiGesturesPanel GesturesPanel;
	public DesignInfoView DesignInfoView;

	ShowroomItem currentItem;

	void OnEnable()
	{
		ViewItemCard.OnCardClicked += ShowItem;
		ViewItemCard.OnCardDargInReleased += OnCardDropped;
		UiGesturesPanel.OnItemClicked += OnItemClicked;
	}

	void OnDisable()
	{
		ViewItemCard.OnCardClicked -= ShowItem;
		ViewItemCard.OnCardDargInReleased -= OnCardDropped;
		UiGesturesPanel.OnItemClicked -= OnItemClicked;
	}

	void OnCardDropped(Vector2 screenPos, Item item)
	{
		ShowItem(item);
	}

	void ShowItem(Item item)
	{
		if (currentItem != null && currentItem.Item == item)
			return;
		Singleton<DownloadableResourceCacher>.Instance.LoadItemFromCache(item, DisplayItem);
	}

	void DisplayItem(Item item)
	{
		if (item.ItemAB == null || item.ItemAB.Prefab == null)
		{
			Debug.Log("no model");
			GlobalPersistent.DebugMessage("no model", UI_Dialog.DialogType.WARNING);
			return;
		}
		if (currentItem != null)
		{
			if (currentItem.Item.Bundle != null)
				currentItem.Item.Bundle.Unload(true);
			Destroy(currentItem.gameObject);
		}

		GameObject model = Instantiate(item.ItemAB.Prefab);
		model.transform.SetParent(transform, false);
		currentItem = model.AddComponent<ShowroomItem>();
		currentItem.Item = item;

		Collider c = model.GetComponentInChildren<Collider>();
		// The model stands on the floor, where SetTargetBounds puts the rig at half its height.
		if (c != null)
			model.transform.position += Vector3.up * (transform.position.y - c.bounds.min.y);
		Bounds bounds = c != null ? c.bounds : new Bounds(model.transform.position, model.transform.lossyScale);
		MeasuringBox.Refresh(bounds.size, bounds.center);
		GesturesPanel.SetTargetBounds(bounds.size);
	}

	void OnItemClicked()
	{
		if (currentItem != null)
			DesignInfoView.Open(currentItem.Item);
	}

	public void EnableMeasureBox(bool enable)
	{
		MeasuringBox.EnableBox(enable);
	}
}
