/*
 * Wires the login panel's inputs and buttons to Startup, filling in the last user's name and the
 * remember-me state from stored settings. Submit is enabled only while both fields contain text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginForm : MonoBehaviour {
    public InputField UsernameInputField;
    public InputField PasswordInputField;
    public Toggle RememberMeToggle;
    public Button CancelButton;
    public Button SubmitButton;
    public Startup Startup;
    public string ArtioscadRegisterPage = "http://www.register-portal.example/Register.aspx";

    // Use this for initialization
    void Start() {
        // Falls back to a scene search when Startup was not assigned in the inspector.
        if (Startup == null) {
            Startup = FindObjectOfType<Startup>();
        }
        if (GlobalPersistent.AppData.LastUser != null) {
            UsernameInputField.text = GlobalPersistent.AppData.LastUser.username;
        }
        else {
            // With a stored user, Submit stays enabled even while the password is empty, until
            // either field is first edited.
            SubmitButton.interactable = false;
        }

        if (GlobalPersistent.Settings.AutoLogin) {
            RememberMeToggle.isOn = true;
        }

        UsernameInputField.onValueChanged.AddListener(OnCredentialInputChanged);
        PasswordInputField.onValueChanged.AddListener(OnCredentialInputChanged);

        SubmitButton.onClick.AddListener(delegate {
            Startup.LogIn(UsernameInputField.text, PasswordInputField.text, RememberMeToggle.isOn);
        });

        CancelButton.onClick.AddListener(delegate{
            Startup.CancelLogin();
        });

    }


    /// <summary>
    /// The input argument is ignored, and both fields are re-read so that an edit to either one
    /// updates the button.
    /// </summary>
    void OnCredentialInputChanged(string input){
        SubmitButton.interactable = (UsernameInputField.text.Length > 0 && PasswordInputField.text.Length > 0);
    }

    public void GoToArtioscadRegisterPage() {
        Application.OpenURL(ArtioscadRegisterPage);
    }

}
