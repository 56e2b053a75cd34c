/*
 * Wires the two start buttons to Startup: the login button calls CancelUpdate, which also stops
 * downloads and shows the login view, and the demo button calls LoadDemo.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartupDilemma : MonoBehaviour
{

    public Button DemoButton;
    public Button LoginButton;
    public Startup Startup;
    // Use this for initialization
    void Start()
    {

        // Falls back to the first Startup in the scene when the field is not assigned.
        if (Startup == null)
        {
            Startup = FindObjectOfType<Startup>();
        }

        LoginButton.onClick.AddListener(() =>
        {
            Startup.CancelUpdate();
        });


        DemoButton.onClick.AddListener(() =>
        {
            Startup.LoadDemo();
        });
    }
}
