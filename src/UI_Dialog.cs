/*
 * Shows queued alert messages one at a time in a single dialog; each message data asset gives the
 * text, a type, a debug flag and an optional timeout. Add starts showing only when nothing is
 * shown; Close, whether from the button or the timer, hides the dialog and moves on to the next
 * message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI_Dialog
{
	public enum DialogType { ERROR, WARNING }

	[CreateAssetMenu(fileName = "Alert", menuName = "Application Data/Alert Message", order = 5)]
	public class AlertMessageData : ScriptableObject
	{
		public bool Debug;
		public string DefaultMessage;
		public DialogType Type;
		public float timeout;
	}

	/// <summary>
	/// Shows queued messages one at a time; each closes by its button or after its timeout.
	/// </summary>
	public class Alert : MonoBehaviour
	{
		public GameObject Dialog;
		public Text Message;
		public Button CloseButton;

		Queue<AlertMessageData> queue = new Queue<AlertMessageData>();
		AlertMessageData current;

		void Awake()
		{
			CloseButton.onClick.AddListener(Close);
		}

		public void Init()
		{
			queue.Clear();
			// Drops a pending timed close so it cannot fire after the reset.
			CancelInvoke("Close");
			current = null;
			Dialog.SetActive(false);
		}

		public void Add(AlertMessageData data)
		{
			queue.Enqueue(data);
			if (current == null)
				ShowNext();
		}

		public void Close()
		{
			CancelInvoke("Close");
			current = null;
			Dialog.SetActive(false);
			ShowNext();
		}

		void ShowNext()
		{
			if (queue.Count == 0)
				return;
			current = queue.Dequeue();
			Message.text = current.DefaultMessage;
			Dialog.SetActive(true);
			if (current.timeout > 0)
				Invoke("Close", current.timeout);
		}
	}
}
