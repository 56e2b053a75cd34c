/*
 * Test behaviour: clicking its button dispatches work through UnityThreadHelper.Dispatcher that
 * reads a fixed file's bytes if it exists and returns a 1×1 texture, and registers an empty result
 * callback.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityThreading;

public class ThreadingTesting : MonoBehaviour
{
    private Image image;
    private string path = @"C:/Users/alex/AppData/LocalLow/ixdefen/Display Store\\images\\e5d7cbc8-b790-474c-81dc-27e19abf21c3_slide_image.png";
    public Button startLoading ;
    private bool startedLoading;
    private bool loading;
    private UnityThreading.ActionThread myThread;
    private Texture2D tex;
    private UnityThreading.Task task;
    private byte[] bytes;
    private Sprite sprite;



    // Use this for initialization
    void Start ()
    {
        // Expects an Image on the same GameObject; preserveAspect keeps a loaded picture's
        // proportions.
        image = GetComponent<Image>();
        image.preserveAspect = true;

        tex = new Texture2D(1,1);
        sprite = new Sprite();
        startLoading.onClick.AddListener(Disp);
    }


    void Disp()
    {

        Texture2D texture = new Texture2D(1, 1);
        task = UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            if (File.Exists(path))
            {
                var bytesss = File.ReadAllBytes(path);
                for (int i = 0; i < 25;i++)
                {
                }
            }
            return texture;
        });

        task.OnResult<Texture2D>((imageTexture) =>
       {
       });
    }


    /// <summary>
    /// Loads the file into a texture on the calling thread, where LoadImage resizes it to the
    /// image; if the file is missing the 1×1 texture is returned unchanged.
    /// </summary>
    Texture2D Load()
    {
        Texture2D texture = new Texture2D(1, 1);
        if (File.Exists(path))
        {
            var bytesss = File.ReadAllBytes(path);
            for (int i = 0; i < 25; i++)
            {
                texture.LoadImage(bytesss);
            }
        }
        return texture;
    }
}
