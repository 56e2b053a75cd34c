/*
 * Keeps the placed items under this object and tracks the current selection. A card dragged in
 * from ViewItemCard gets a ghost box, sized from the item's box dimensions, that follows raycasts
 * on MovingOnLayer. On release the item's prefab is instantiated, given a Rigidbody and an
 * AR_Item, and put where the ghost was; if the bundle is not yet loaded, the cache is asked first.
 * Selection lives in the static SelectedItem and is announced through two static events, and
 * GetItemBelow supplies the parent for stacked items.
 */
using UnityEngine;

public class AR_Scene : MonoBehaviour
{
	public delegate void ActiveSceneItemEventHandler(AR_Item sceneItem);
	public static event ActiveSceneItemEventHandler OnItemInSceneChanged;
	public static event ActiveSceneItemEventHandler OnItemInSceneSelected;


	[Header("Layers")]
	public LayerMask MovingOnLayer;
	public LayerMask RemovingLayer;


	[Header("Assets")]
	public Material GhostMaterial;		
	public SunSpaget SunSpaget;


	public AR_RuntimeConfiguration arConfig;

	[Header("Scene References")]
	public GameObject Bin;

	[Header("Item Removing")]
	public bool AllowDeleting;
	public int DeletingZoneHeight;

	[Header("Gestures")]
	public bool LockGestures = false;



	bool mode3fingers = false;



	Camera cam;
	GameObject ghost;

	ShowroomItem currentItem;


	public static AR_Item SelectedItem;

	public int ObjectsLayer = 11;

	public int IgnoreLayer = 2;




	/// <summary>
	/// OnItemInSceneChanged fires only on a change and before SelectedItem is updated, so handlers
	/// still see the old selection; OnItemInSceneSelected fires on every call, reselection
	/// included.
	/// </summary>
	public void SetActiveSceneItem(AR_Item sceneItem)
	{
		if (OnItemInSceneChanged != null && SelectedItem != sceneItem)
			OnItemInSceneChanged(sceneItem);
		SelectedItem = sceneItem;
		if (OnItemInSceneSelected != null)
			OnItemInSceneSelected(sceneItem);
	}

	private void Awake()
	{
		cam = Camera.main;
	}

	private void ViewItemCard_OnCardDargInReleased(Vector2 screenPos, Item item)
	{
		// Dropping the item already on show does nothing; otherwise the cached item reaches
		// DisplayItem through the callback.
		if (currentItem != null && currentItem.Item == item)
			return;
		Debug.Log(item.ItemName);
		Singleton<DownloadableResourceCacher>.Instance.LoadItemFromCache(item, DisplayItem);
	}

	private void DisplayItem(Item item)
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
			{
				// The previous item's bundle is unloaded together with its loaded assets before
				// its object is destroyed.
				currentItem.Item.Bundle.Unload(true);
			}
			Destroy(currentItem.gameObject);
		}

		GameObject newItem = Instantiate(item.ItemAB.Prefab);
		newItem.transform.SetParent(this.transform);
		newItem.transform.localPosition = Vector3.forward * 4.5f;
		newItem.transform.Rotate(newItem.transform.up, 180);

		currentItem = newItem.AddComponent<ShowroomItem>();
		currentItem.Item = item;
	}







	/// <summary>
	/// Discards the returned AR_Item so CreateArItem fits the cache callback used by OnCardRelease.
	/// </summary>
	void AddNewArItem(Item item)
	{
		CreateArItem(item);
	}

	AR_Item CreateArItem(Item item)
	{
		if (item.ItemAB == null || item.ItemAB.Prefab == null)
		{
			Debug.Log("no model");
			GlobalPersistent.DebugMessage("no model", UI_Dialog.DialogType.WARNING);
			Destroy(ghost);
			return null;
		}

		GameObject newItem = Instantiate(item.ItemAB.Prefab);
		newItem.transform.SetParent(this.transform, false);
		newItem.layer = ObjectsLayer;

		MeshCollider[] mcolliders = newItem.transform.GetComponentsInChildren<MeshCollider>();
		foreach (MeshCollider c in mcolliders)
		{
			// Unity requires convex mesh colliders on a non-kinematic Rigidbody, which is added
			// below.
			c.convex = true;
		}

		if (newItem.transform.childCount > 1)
		{
			GameObject line = newItem.transform.GetChild(1).gameObject;
			line.GetComponent<MeshRenderer>().sharedMaterial = GhostMaterial;
		}

		Rigidbody rb = newItem.GetComponent<Rigidbody>();
		if (rb == null)
			rb = newItem.AddComponent<Rigidbody>();
		rb.drag = 1f;
		rb.angularDrag = 1f;
		// Freezing X and Z rotation lets physics turn the item only about the vertical axis, so it
		// cannot tip over.
		rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;



		AR_Item arItem = newItem.AddComponent<AR_Item>();
		arItem.item = item;
		arItem.ArScene = this;
		// The Rigidbody exists before AR_Item is added, so AR_Item.Start finds it for
		// DraggingState.
		SetActiveSceneItem(arItem);
		arItem.movingOnLayer = MovingOnLayer;

		arItem.DefaultLayer = ObjectsLayer;
		arItem.IgnoreLayer = IgnoreLayer;


		arItem.transform.SetParent(this.transform, false);

		// The ghost's local position is reused for the new item; without a ghost the item keeps
		// the prefab's local position.
		if (ghost != null)
		{
			arItem.transform.localPosition = ghost.transform.localPosition;
			Destroy(ghost);
		}

		return arItem;
	}

	/// <summary>
	/// On a miss the default RaycastHit is returned with a null collider, which callers check.
	/// </summary>
	RaycastHit RayCast(Camera cam, Vector2 screenPos, LayerMask layer)
	{
		Ray ray = cam.ScreenPointToRay(screenPos);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 20f, layer))
		{
			Debug.DrawRay(ray.origin, hit.point - ray.origin, Color.green);

			return hit;
		}

		return hit;
	}

	public void ShowSun(AR_Item arItem)
	{
		// Acts as a toggle: for a different item, or while the sun is hidden, the sun moves to the
		// item and shows; a repeat for the selected item hides it. The check reads SelectedItem
		// before SetActiveSceneItem changes it.
		if (arItem != SelectedItem || !SunSpaget.gameObject.activeInHierarchy)
		{
			SunSpaget.gameObject.SetActive(true);
			SunSpaget.transform.position = arItem.transform.position;
			arItem.Sun = SunSpaget.transform;
		}
		else
			SunSpaget.gameObject.SetActive(false);
		SetActiveSceneItem(arItem);
	}

	public void DestroyAllSceneItems()
	{
		AR_Item[] items = transform.GetComponentsInChildren<AR_Item>();
		foreach (AR_Item item in items)
			Destroy(item.gameObject);
	}

	public void RemoveItem(AR_Item sceneItem)
	{
		if (sceneItem != null)
		{
			Destroy(sceneItem.gameObject);
		}
	}

	public Transform GetItemBelow(GameObject itemGo, Transform defaultParent, float verticalDivider = 0.1f)
	{

		Collider collider = itemGo.GetComponentInChildren<Collider>();
		if (collider == null)
			return defaultParent;
		Bounds bounds = collider.bounds;
		// Example: centre y 1, extents.y 0.5 and divider 0.1 give start y 0.4; the box is 1.4
		// times the item's width and depth and 0.14 tall, covering y 0.33 to 0.47 just below the
		// item's bottom at 0.5.
		Vector3 start = bounds.center + ((bounds.extents.y + (bounds.size.y * verticalDivider)) * Vector3.down);
		Vector3 half = bounds.size * 0.7f;
		half.y *= verticalDivider;

		Collider[] hitColliders = Physics.OverlapBox(start, half, Quaternion.identity, 1 << ObjectsLayer);
		// Only the first overlap counts; if that is the item itself, the default parent is
		// returned even when another item lies below.
		if (hitColliders.Length > 0 && hitColliders[0].gameObject != itemGo)
			return hitColliders[0].transform;
		return defaultParent;
	}

	// Use this for initialization
	void Start()
	{
		if (arConfig.StartWithItem && arConfig.StartingItem != null && arConfig.StartingItem.ItemAB != null)
		{
			AR_Item arItem = CreateArItem(arConfig.StartingItem);
			// Example: forward (0, -0.2, 0.98) with DistanceAhead 2 gives (0, 0.01, 1.96) once the
			// height is forced to 0.01.
			Vector3 pos = cam.transform.forward * arConfig.DistanceAhead;
			pos.y = 0.01f;
			if (arItem != null)
				arItem.transform.position = pos;
		}
		// Cleared even when no item was made, so the start item is placed at most once per config.
		arConfig.StartWithItem = false;
	}	

	// Update is called once per frame
	void Update()
	{
		mode3fingers = Input.touchCount > 2;
	}

	private void OnEnable()
	{
		// These are static events; removing the handlers in OnDisable stops a disabled scene from
		// reacting to cards.
		ViewItemCard.OnCardStartDragIn += this.OnCardDraggedToScene;
		ViewItemCard.OnCardDraggingIn += this.OnCardDragging;
		ViewItemCard.OnCardDargInReleased += this.OnCardRelease;
		ViewItemCard.OnCardDragInCancelled += ViewItemCard_OnCardDragInCancelled;
	}

	private void OnDisable()
	{
		ViewItemCard.OnCardStartDragIn -= this.OnCardDraggedToScene;
		ViewItemCard.OnCardDraggingIn -= this.OnCardDragging;
		ViewItemCard.OnCardDargInReleased -= this.OnCardRelease;
		ViewItemCard.OnCardDragInCancelled -= ViewItemCard_OnCardDragInCancelled;
	}

	private void ViewItemCard_OnCardDragInCancelled(Item item)
	{
		if (ghost != null)
			Destroy(ghost);
	}

	public void OnCardDraggedToScene(Vector2 screenPos, Item item)
	{
		if (ghost != null)
			Destroy(ghost);

		ghost = GhostHelper.CreateGhost(new Vector3(item.RawData.BoxDimensionLength, item.RawData.BoxDimensionHeight, item.RawData.BoxDimensionWidth) / 1000f, GhostMaterial);
		// After the reparent below with worldPositionStays false, this becomes a local height of
		// 10 that stays until a ray hits MovingOnLayer.
		ghost.transform.position = Vector3.up * 10f;
		ghost.name = item.RawData.IdAlternative + " GHOST";

		ghost.transform.SetParent(this.transform, false);
		// On the ignore layer, the ghost is not hit by the rays that position it.
		ghost.layer = IgnoreLayer;

		RaycastHit hit = RayCast(cam, screenPos, MovingOnLayer);
		if (hit.collider != null)
		{
			// The ghost is raised from the hit point by half its local y scale.
			ghost.transform.position = hit.point + Vector3.up * (ghost.transform.localScale.y / 2);
		}
	}

	public void OnCardDragging(Vector2 screenPos, Item item)
	{
		RaycastHit hit = RayCast(cam, screenPos, MovingOnLayer);

		if (hit.collider != null)
		{
			Debug.DrawRay(cam.transform.position, hit.point - cam.transform.position, Color.green);

			if (ghost != null)
			{
				ghost.transform.position = hit.point + Vector3.up * (ghost.transform.localScale.y / 2);
			}
		}
	}

	public void OnCardRelease(Vector2 screenPos, Item item)
	{
		// Without a ghost, as after a cancel, the release is ignored; a loaded bundle lets the
		// item be built at once.
		if (ghost != null)
		{
			if (item.Bundle != null)
			{
				CreateArItem(item);
			}
			else
			{
				Singleton<DownloadableResourceCacher>.Instance.LoadItemFromCache(item, this.AddNewArItem);
			}
		}
	}
}
