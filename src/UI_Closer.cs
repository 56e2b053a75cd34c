/*
 * Turns this object's RawImage into a click catcher that closes every SideSpringPanel. When a
 * panel raises OnOpened, the image's raycastTarget is switched on so it starts receiving presses.
 * A press switches it off again and calls Close on each panel found at that moment.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_Closer : MonoBehaviour, IPointerDownHandler
{
	RawImage raycastImage;
	SideSpringPanel[] panels;

	void Start()
	{
		raycastImage = GetComponent<RawImage>();
		panels = FindObjectsOfType<SideSpringPanel>();

		// Sub re-subscribes to the panels of a newly loaded scene. UnSub runs after a scene
		// unloads, when some cached panels may already be destroyed, which is why it checks each
		// one for null.
		SceneManager.sceneUnloaded += UnSub;
		SceneManager.sceneLoaded += Sub;

		panels = FindObjectsOfType<SideSpringPanel>();
		foreach (var panel in panels)
		{
			Debug.Log("sub ui closer panel: " + panel.name);
			panel.OnOpened += EnableCloserPanel;
		}
	}

	/// <summary>
	/// Unity calls this when the RectTransform's size changes. Each panel that still exists
	/// recomputes its position, so open panels stay aligned after a resize.
	/// </summary>
	void OnRectTransformDimensionsChange()
	{
		if (panels != null)
		{
			foreach (var panel in panels)
			{
				if (panel != null)
					panel.RecalculatePosition();
			}
		}
	}

	void Sub(Scene scene, LoadSceneMode mode)
	{
		panels = FindObjectsOfType<SideSpringPanel>();
		foreach (var panel in panels)
		{
			Debug.Log("sub ui closer panel: " + panel.name);
			panel.OnOpened += EnableCloserPanel;
		}
	}

	void UnSub(Scene scene)
	{
		Debug.Log("Unsub from " + panels.Length + " ui closer panels");
		foreach (var panel in panels)
		{
			if (panel != null)
				panel.OnOpened -= EnableCloserPanel;
		}
	}

	public void EnableCloserPanel()
	{
		raycastImage.raycastTarget = true;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Panels are looked up again rather than taken from the cached array, so panels added
		// since the last scene load are closed too.
		panels = FindObjectsOfType<SideSpringPanel>();
		raycastImage.raycastTarget = false;
		foreach (var panel in panels)
		{
			panel.Close();
		}
	}
}
