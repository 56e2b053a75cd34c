/*
 * Drives the content-update screen. It has two progress bars with "done/total" labels, one for
 * asset bundles and one for images. A Cancel button forwards to Startup.CancelUpdate, and a Start
 * button is hidden by Init and shown again by UpdateDone.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentUpdate : MonoBehaviour
{
    public Button CancelButton;
    public Button StartButton;
    public Startup Startup;


    public ProgressBar ABProgressBar;
    public Text ABStatus;
    public ProgressBar ImagesProgressBar;
    public Text ImagesStatus;


    /// <summary>
    /// Example: completed 3 and total 10 shows 3/10.
    /// </summary>
    public void UpdateAbStatus(int completed, int total)
    {
        ABProgressBar.SetNewProgress(completed, total);
        ABStatus.text = completed.ToString() + "/" + total.ToString();
    }

    public void UpdateImagesStatus(int completed, int total)
    {
        ImagesProgressBar.SetNewProgress(completed, total);
        ImagesStatus.text = completed.ToString() + "/" + total.ToString();
    }

    public void Init()
    {
        StartButton.gameObject.SetActive(false);
    }


    /// <summary>
    /// Last function to be called after the update has been Done
    /// </summary>
    public void UpdateDone()
    {
        StartButton.gameObject.SetActive(true);
    }

    // Use this for initialization
    void Start () {
		// Falls back to the first Startup in the scene when none is assigned in the inspector.
		if(Startup == null)
        {
            Startup = FindObjectOfType<Startup>();
        }
        CancelButton.onClick.AddListener(() => { Startup.CancelUpdate(); });
    }

}
