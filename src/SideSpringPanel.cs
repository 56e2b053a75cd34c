using System;
using UnityEngine;

/// <summary>
/// Panel that slides in from the screen's left or right side. Width is a fraction of the screen
/// width; the panel's pivot is its centre.
/// </summary>
public class SideSpringPanel : MonoBehaviour
{
	public event Action OnOpened;

	public bool FromLeft = true;
	[Range(0.1f, 1f)]
	public float Width = 0.8f;
	[Tooltip("Screen widths per second")]
	public float Speed = 4f;

	bool open;
	Vector3 openPosition;
	Vector3 closedPosition;

	public bool IsOpen { get { return open; } }

	void Awake()
	{
		RecalculatePosition();
		transform.position = closedPosition;
	}

	void Update()
	{
		transform.position = Vector3.MoveTowards(transform.position, open ? openPosition : closedPosition, Speed * Screen.width * Time.deltaTime);
	}

	public void Open()
	{
		open = true;
		if (OnOpened != null)
			OnOpened();
	}

	public void Close()
	{
		open = false;
	}

	public void RecalculatePosition()
	{
		float half = Screen.width * Width / 2f;
		Vector3 pos = transform.position;
		pos.x = FromLeft ? half : Screen.width - half;
		openPosition = pos;
		pos.x = FromLeft ? -half : Screen.width + half;
		closedPosition = pos;
	}
}
