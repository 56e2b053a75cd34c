/*
 * Lets the user select, move, stack, rotate, lift and delete a placed item by touch. A tap
 * schedules SingleTap, and a second tap within the interval cancels it in favour of DoubleTap;
 * both report to the owning AR_Scene. A drag first takes this item and its nested items out of
 * physics, then moves it on each OnDrag according to finger count. On release the item is either
 * destroyed over the bin zone or returned to physics and reparented onto the item below it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityThreading;

public class AR_Item : MonoBehaviour, IPointerDownHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
	public Item item;
	public AR_Scene ArScene;

	float firstTapTime;
	bool doubleTapInitialized;
	public Transform Sun;	


	Camera cam;
	Vector3 yZeroDifference;

	public LayerMask movingOnLayer;

	public int DefaultLayer = 11;
	public int IgnoreLayer = 2;

	bool horizontal = false;
	Vector3 diff = Vector3.zero;
	

	public float movingForce = 10f;


	Rigidbody rb;
	public Transform gesturesParent;

	float doubleTapMaxInterval = 0.2f;

	public void OnPointerDown(PointerEventData eventData)
	{
		// Example: taps at 1.00 s and 1.15 s give 0.15 < 0.2, so DoubleTap runs; with no second
		// tap, SingleTap runs at 1.20 s and clears the flag.
		if (!doubleTapInitialized)
		{
			doubleTapInitialized = true;
			firstTapTime = Time.time;
			Invoke("SingleTap", doubleTapMaxInterval);
		}
		else if (Time.time - firstTapTime < doubleTapMaxInterval)
		{
			CancelInvoke("SingleTap");
			DoubleTap();
		}
	}



	void SingleTap()
	{
		ArScene.SetActiveSceneItem(this);
		doubleTapInitialized = false;
	}

	void DoubleTap()
	{
		ArScene.ShowSun(this);
		doubleTapInitialized = false;
	}



	// Use this for initialization
	void Start()
	{
		cam = Camera.main;
		rb = GetComponent<Rigidbody>();
		yZeroDifference = Vector3.zero;
	}

	void StandUp()
	{
		Vector3 angle = transform.rotation.eulerAngles;
		angle.x = 0;
		angle.z = 0;

		transform.rotation = Quaternion.Euler(angle);
	}



	private void DraggingState(bool enable)
	{
		Collider[] cols = GetComponents<Collider>();
		foreach (Collider c in cols)
		{
			c.enabled = enable;
		}

		rb.useGravity = enable;
	}



	public void OnDrag(PointerEventData eventData)
	{
		if (ArScene != null && ArScene.LockGestures)
			return;
		if (ArScene.AllowDeleting && eventData.position.y < ArScene.DeletingZoneHeight)
			ArScene.Bin.SetActive(true);
		else
			ArScene.Bin.SetActive(false);
		// One finger moves the item; more fingers rotate or lift it, as chosen by horizontal in
		// OnBeginDrag.
		int touchCount = Input.touchCount;
		if (touchCount < 2)
		{
			Vector3 screen = eventData.position;
			// Subtracting diff keeps the grab offset, so the item does not jump under the finger.
			Ray ray = cam.ScreenPointToRay(screen - diff);
			RaycastHit hit;

			if (Physics.Raycast(ray, out hit, 20f, movingOnLayer))
			{
				Debug.DrawRay(ray.origin, hit.point - ray.origin, Color.yellow);
				// Over another item, a second ray from the raw pointer against only the item layer
				// puts this item on top of it.
				if (hit.collider.gameObject.layer == DefaultLayer)
				{
					Ray camPointToRay = cam.ScreenPointToRay(eventData.position);
					if (Physics.Raycast(camPointToRay, out hit, 20f, 1 << DefaultLayer))
					{
						transform.position = hit.point;
					}
				}
				else
					transform.position = hit.point + yZeroDifference;
			}
		}
		else if (horizontal == true)
		{
			// Example: a 50-pixel horizontal swipe turns the item by -10 degrees about world up.
			float deltaValue = eventData.delta.x / 5;
			transform.Rotate(Vector3.up, -deltaValue);
		}
		else
		{
			float deltaValue = eventData.delta.y / 200 * ArScene.transform.localScale.x;
			Vector3 pos = transform.position;
			// Example: delta.y 100 at scene scale 1 lifts by 0.5, and the height stays within 0 to
			// 5.
			pos.y = Mathf.Clamp(pos.y + deltaValue, 0f, 5f);
			transform.position = pos;
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		doubleTapInitialized = false;
		CancelInvoke("SingleTap");
		// IgnoreLayer is Unity's Ignore Raycast layer, so the item is not hit by its own drag rays.
		gameObject.SetLayer(IgnoreLayer, true);

		AR_Item[] childitems = GetComponentsInChildren<AR_Item>();

		if (childitems.Length > 1)
		{
			// Index 0 is this item itself; it and the items stacked on it are switched off.
			for (int i = 0; i < childitems.Length; i++)
				childitems[i].DraggingState(false);
		}
		else
		{
			DraggingState(false);
		}

		Vector3 screen = eventData.position;
		// Example: delta (1, 3) gives 3 >= 3, so the drag rotates; near-diagonal starts favour
		// rotation.
		horizontal = Mathf.Abs(eventData.delta.x) + 2 >= Mathf.Abs(eventData.delta.y);
		diff = screen - cam.WorldToScreenPoint(transform.position - yZeroDifference);
	}

	public void OnEndDrag(PointerEventData eventData)
	{

		if (ArScene.AllowDeleting)
		{
			if (eventData.position.y < ArScene.DeletingZoneHeight)
			{
				// The sun is moved under the scene first because Destroy also removes child
				// objects.
				if (Sun != null)
					Sun.SetParent(ArScene.transform);
				Destroy(this.gameObject);

				ArScene.Bin.SetActive(false);
			}
		}
		gameObject.SetLayer(DefaultLayer, true);

		AR_Item[] childitems = GetComponentsInChildren<AR_Item>();


		foreach (AR_Item child in childitems)
		{
			child.DraggingState(true);
		}

		// Runs after the layer is restored so GetItemBelow can find items; the item nests under
		// the one it rests on, or else under the scene.
		transform.SetParent(ArScene.GetItemBelow(this.gameObject, ArScene.transform));
	}
}
