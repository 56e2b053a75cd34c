/*
 * Translates every Text under this object, keyed by each Text's GameObject name, each time it is
 * enabled. Texts are collected once in Awake, and only active ones, so texts added or inactive
 * then are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class TranslatableUI_Root : MonoBehaviour {

    Text[] textNodes;

    void Awake()
    {
        textNodes = transform.GetComponentsInChildren<Text>();
    }

    /// <summary>
    /// Relies on textNodes from Awake; public so it can be run again while enabled.
    /// </summary>
    public void SelfTranslate()
    {
        foreach (var t in textNodes)
        {
            string searchedTranslation = GlobalPersistent.Translations.Get(t.gameObject.name); // if empty --> keep original label
            if (!string.IsNullOrEmpty(searchedTranslation))
            {
                t.text = searchedTranslation;
            }
        }
    }

    void OnEnable()
    {
        SelfTranslate();
    }
}
