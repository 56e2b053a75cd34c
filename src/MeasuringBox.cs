/*
 * Draws a measuring box around an object, with dimension labels on its sides. Start sorts the side
 * labels into width, length and height groups. Refresh then resizes the cube, sets the label text
 * in centimetres, and scales the label holders so that tall, narrow objects keep legible labels.
 * Refresh depends on Start having built these lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MeasuringBox : MonoBehaviour
{
    public Transform Cube;
    public Transform ParentCanvas;
    public GameObject Content;
    public RectTransform FrontPanel;
    public RectTransform BackPanel;
    public RectTransform LeftPanel;
    public RectTransform RightPanel;
    public Transform FrontBack;
    public Transform LeftRight;
    public List<Text> heightLabels;
    public List<Text> widthLabels;
    public List<Text> lengthLabels;
    /// <summary>
    /// Ordered width, length, height to match the labels array in Refresh.
    /// </summary>
    public List<List<Text>> all;

    public Text[] front_back;
    public Text[] left_right;
    
    // Use this for initialization
    void Start()
    {
        front_back = FrontBack.GetComponentsInChildren<Text>();
        left_right = LeftRight.GetComponentsInChildren<Text>();

        heightLabels = new List<Text>();
        widthLabels = new List<Text>();
        lengthLabels = new List<Text>();

        // Texts alternate in child order: even indices on the front and back faces measure width,
        // odd ones measure height. On the left and right faces, even indices measure length.
        for (int i = 0; i < front_back.Length; i++)
        {
            if (i % 2 == 0)
            {
                widthLabels.Add(front_back[i]);
            }
            else
            {
                heightLabels.Add(front_back[i]);
            }
        }

        for (int i = 0; i < left_right.Length; i++)
        {
            if (i % 2 == 0)
            {
                lengthLabels.Add(left_right[i]);
            }
            else
            {
                heightLabels.Add(left_right[i]);
            }
        }

        all = new List<List<Text>>();
        all.Add(widthLabels);
        all.Add(lengthLabels);
        all.Add(heightLabels);
    }

    public void EnableBox(bool enable)
    {
         Content.SetActive(enable);
    }

    public void Refresh(Vector3 scale, Vector3 position)
    {
        EnableBox(true);

        // The extra 1% keeps the box faces just outside the object's surface.
        Cube.localScale = scale * 1.01f;
        Cube.position = position;

        // Treats one unit as one metre and keeps one decimal place. For example, 0.2534 becomes
        // 253.4, which rounds to 253 and gives 25.3 cm.
        string widthText = ((Mathf.Round(scale.x * 1000f))/10).ToString() + " cm";
        string lengthText = ((Mathf.Round(scale.z * 1000f))/10).ToString() + " cm";
        string heightText = ((Mathf.Round(scale.y * 1000f))/10).ToString() + " cm";
        string[] labels = { widthText, lengthText, heightText };

        float maxHF = 1.8f;
        float hfB = 1f;

        // The height-to-side ratio is capped at 1.8, and the cross scale shrinks by the same
        // factor. For example, y=2 and x=0.5 give a ratio of 4, so heightBy_w becomes 1.8 and hfB
        // becomes 0.45.
        float heightBy_w = scale.y/scale.x;
        if (heightBy_w > maxHF)
        {
            hfB = maxHF / heightBy_w;
            heightBy_w = maxHF;
        }

        float hfA = 1f;

        float heightBy_l = scale.y/scale.z;
        if (heightBy_l > maxHF)
        {
            hfA = maxHF / heightBy_l;
            heightBy_l = maxHF;
        }

        // Even parents, the width labels, stretch along x by the ratio. Odd parents, the height
        // labels, use the shrink factor on x and the ratio on y.
        for (int i = 0; i < front_back.Length; i++)
        {
            Transform parent = front_back[i].transform.parent;
            if (i % 2 == 0)
            {                
                parent.localScale = new Vector3(heightBy_w, 1,1);               
            }
            else
            {
                parent.localScale = new Vector3(hfB, heightBy_w,1);               
            }
        }
        for (int i = 0; i < left_right.Length; i++)
        {
            Transform parent = left_right[i].transform.parent;
            if (i % 2 == 0)
            {
                parent.localScale = new Vector3(heightBy_l, 1, 1);               
            }
            else
            {
                parent.localScale = new Vector3(hfA, heightBy_l, 1);
            }
        }

        for (int i = 0; i < 3; i++)
        {
            foreach (Text label in all[i])
            {
                label.text = labels[i];
            }   
        }
    }
}
