/*
 * Keeps one GameObject view active at a time through a lazily created shared instance. It
 * remembers the previous view, so ShowPrevious swaps back and forth between the last two.
 */
using UnityEngine;

public class ViewsSwitcher
{
	GameObject current, 
		previous;

  #region singleton

	static ViewsSwitcher _viewsSwitcher;

	public static ViewsSwitcher Instance
	{
		get
		{
			if (_viewsSwitcher == null) _viewsSwitcher = new ViewsSwitcher();
			return _viewsSwitcher;
		}
	}
  #endregion

	public void Switch(GameObject view)
	{
		// Switching to the view that is already current does nothing, so previous is not
		// overwritten with the current view.
		if (view != current)
		{
			if (current != null) Hide(current);
			previous = current;
			current = view;
			Show(current);
		}
	}

	public void ShowPrevious()
	{
		if (previous != null 
			&& current != null 
			&& previous != current) 
		{
			var temp = current;
			Hide(current);
			Show(previous);
			current = previous;
			previous = temp;
		}
	}

	void Hide(GameObject go)
	{
		go.SetActive(false);
	}

	void Show(GameObject go)
	{
		go.SetActive(true);
	}
}
