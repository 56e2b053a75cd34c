/*
 * Holds one language's interface strings, each in a public string field whose name is its lookup
 * key. Translations copies the public fields into a dictionary by reflection and lowercases the
 * names. So Get("CLOSE_BUTTON") and Get("close_button") both return CLOSE_BUTTON's value. Renaming
 * a field changes its key.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Translations", menuName = "Translations/Language", order = 1)]
public class Translation : ScriptableObject {
      /// <summary>
      /// Matched against the requested SystemLanguage in Translations.ApplyTranslation, and saved
      /// to settings as the chosen language.
      /// </summary>
      public SystemLanguage LangCode;
      /// <summary>
      /// Language name written in that language itself.
      /// </summary>
      public string LanguageNativeName;

      [Header("Generic")]
      public string CLOSE_BUTTON;
      public string OPEN_BUTTON;
      

      [Header("Login Form")]
      public string LOGIN_FORM_TITLE;
      public string LOGIN_FORM_USERNAME_LABEL;
      public string LOGIN_FORM_PASSWORD_LABEL;
      public string LOGIN_FORM_USERNAME_INPUT_PLACEHOLDER;
      public string LOGIN_FORM_PASSWORD_INPUT_PLACEHOLDER;
      public string LOGIN_FORM_REMEMBERME_LABEL;
      public string LOGIN_FORM_CANCEL; // x 
      public string LOGIN_FORM_SUBMIT; //submit

      public string REGISTER_ON_WEB_SITE; // Register on website Link 

      [Header("Content Update")]
      public string CONTENT_UPDATE_TITLE;
      public string CONTENT_UPDATE_MODELS_3D; // 3D items
      public string CONTENT_UPDATE_IMAGES; // Images
      public string CONTENT_UPDATE_CANCEL; // Cancel 
      public string CONTENT_UPDATE_START; // Start

      [Header("Main Menu")]
      public string CHECK_UPDATES; //"Content Update"
      public string MODE; // "Mode"
      public string LOGOUT; // "Logout"
      public string HELP; // "Show Manual"
      public string QUIT; // "Quit"

      [Header("Settings")]
      public string SETTINGS;  
      public string API_MODE;
      public string LANGUAGE;
      public string AUTO_LANGUAGE;

      [Header("Categories")]
      public string CATEGORIES;
      public string CATEGORIES_ALL;
      public string CATEGORIES_FREE;
      public string CATEGORIES_FAVORITES;

      [Header("Dialogs")]
      public string CONNECTION_ERROR_TITLE;
      public string CONNECTION_ERROR_MESSAGE;

      [Header("Other")]
      public string CUSTOM_TITLE;
      public string CUSTOM_MESSAGE;
      public string SHARE;

    


}
