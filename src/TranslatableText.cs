/*
 * On each enable, replaces the sibling Text's content with the translation keyed by this
 * GameObject's name, keeping the original text when the global instance is not present yet or no
 * translation is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class TranslatableText : MonoBehaviour {

	void OnEnable ()
	{
        Text t = GetComponent<Text>();
        string searchedTranslation = string.Empty;

        // wait global loading
        if (GlobalPersistent.Instance != null)
        {
            searchedTranslation = GlobalPersistent.Translations.Get(gameObject.name);
        }

        if (!string.IsNullOrEmpty(searchedTranslation))
        {
            t.text = searchedTranslation;
        }
	}
}
