/*
 * Shows progress by scaling an image along x, and switches its colour once the value reaches 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour {

    public Color LoadingColor;
    public Color LoadingFinishedColor;
    public Image Bar;

    // Use this for initialization
    void Awake() {
        Bar.color = LoadingColor;
    }

    /// <summary>
    /// Starts at 0.1 rather than 0, so the bar is visible right away.
    /// </summary>
    public void Init() {
        var temp = Bar.rectTransform.localScale;
        temp.x = 0.1f;
        Bar.rectTransform.localScale = temp;
    }

    public void SetNewProgress(float val) {
        var temp = Bar.rectTransform.localScale;
        temp.x = val;
        Bar.rectTransform.localScale = temp;

        // The colour is set back to LoadingColor only in Awake, so a bar that reached 1 keeps the
        // finished colour after Init.
        if (val >= 1f) {
            Bar.color = LoadingFinishedColor;
        }
    }

    public void SetNewProgress(int completed, int total) {
        float val;
        // Zero totals and overshoot both count as full. For example, 3 of 4 gives 0.75, and 0 of 0
        // gives 1.
        if (completed >= total || total == 0) {
            val = 1f;
        }
        else {
            val = (float)completed / (float)total;
        }
        this.SetNewProgress(val);
    }
}
