/*
 * Full-screen image slider built on three image objects under ImagesParent that are recycled while
 * the user drags. InitWithSlides links the slides into a ring through prev and next indices and
 * fills the three images. A drag disables the springs and moves the images with the finger; on
 * release the image on the far side is moved to the other end, given the next or previous slide,
 * and springs are reattached to the left, center and right anchors by child order. The middle
 * child is read as the shown slide for the title and counter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slide's data; InitWithSlides sets index, next and prev, and sprite is cached once loaded so
/// later visits reuse it.
/// </summary>
public class SuperSliderSlide
{
    // data from server
    public string title;
    public string filePath;
    /// <summary>
    /// Cached sprite; Close and ReleaseAllSlides destroy its texture.
    /// </summary>
    public Sprite sprite;

    public int index;
    public int next;
    public int prev;

    public SuperSliderSlide(string _title, string _filePath)
    {
        title = _title;
        filePath = _filePath;
    }
}

/// <summary>
/// Slider of images with drag gestures (without scrollrect and without Unity networking api)
/// </summary>
public class SuperSlider : MonoBehaviour {

    // entity
    public Transform ImagesParent;

    [Space]
    public Rigidbody2D leftAnchor;
    /// <summary>
    /// Fixed spring targets; allAnchors orders them left, center, right so child i is reattached to
    /// anchor i after a drag.
    /// </summary>
    public Rigidbody2D CenterAnchor;
    public Rigidbody2D RightAnchor;

    [Space]
    public GameObject MainPanel;
    public GameObject Toolbar;
    public Text CurrentImageTitle;
    public Text Counting;
    public Button CloseButton;

    // data
    private SuperSliderSlide currentSlide;
    /// <summary>
    /// Ring of slides built by InitWithSlides; null before that and after Close.
    /// </summary>
    private SuperSliderSlide[] slides;

    // ref
    private SpringJoint2D[] allSprings;
    private Rigidbody2D[] allAnchors;
    private SuperSliderImage[] allImages;
    /// <summary>
    /// Captured at drag start so SetImagesPosition moves the same three objects while sibling order
    /// is unchanged during the drag.
    /// </summary>
    private Transform leftImage;
    private Transform centerImage;
    private Transform rightImage;

    // Use this for initialization
    void Start ()
    {
        CloseButton.onClick.AddListener(Close);

        // component referencesm
        allImages = ImagesParent.GetComponentsInChildren<SuperSliderImage>();
        // Springs of the image children; StartDragging turns them all off and ReleaseDragging
        // turns them back on.
        allSprings = ImagesParent.GetComponentsInChildren<SpringJoint2D>();
        allAnchors = new Rigidbody2D[] { leftAnchor, CenterAnchor, RightAnchor};

        // data
        List<SuperSliderSlide> slideList = new List<SuperSliderSlide>
        {
            new SuperSliderSlide("title1", @"C:/Users/alex/AppData/LocalLow/ixdefen/Display Store\images\e5d7cbc8-b790-474c-81dc-27e19abf21c3_slide_image.png"),
            new SuperSliderSlide("title2", @"C:/Users/alex/AppData/LocalLow/ixdefen/Display Store\images\843a1588-f77a-4acc-9da5-70d76db879d3_slide_image.png"),
            new SuperSliderSlide("title3", @"C:/Users/alex/AppData/LocalLow/ixdefen/Display Store\images\389a2e79-42f8-4c63-a814-c4814c17c96d_slide_image.png"),
            new SuperSliderSlide("title4", @"C:/Users/alex/AppData/LocalLow/ixdefen/Display Store\images\cc57dc34-e144-4fbd-99ca-eaeaad9c2845_slide_image.png"),
            new SuperSliderSlide("title5", @"C:/Users/alex/AppData/LocalLow/ixdefen/Display Store\images\601464c1-8913-450f-84c1-f8bc0c79d33f_slide_image.png")
        };
    }


    /// <summary>
    /// Called by the gestures panel on a tap that did not become a drag.
    /// </summary>
    public void ToggleToolbar()
    {
        Toolbar.SetActive(!Toolbar.activeInHierarchy);
    }




    /// <summary>
    /// slider open with img array
    /// </summary>
    public void InitWithSlides(List<SuperSliderSlide> externalSlides)
    {
        int size = externalSlides.Count;

        // create data array
        slides = new SuperSliderSlide[size];

        // assign external coords
        for (int i = 0; i < size; i++)
        {
            // The caller's slide objects are stored by reference, so their index, prev and next
            // fields are overwritten here.
            slides[i] = externalSlides[i];

            // internal coords
            slides[i].index = i;
            
            // The ring wraps: the first slide's prev is the last index and the last slide's next
            // is 0. E.g. with 3 slides prevs are 2,0,1 and nexts 1,2,0; with one slide both are 0.
            if (i != 0)
            {
                slides[i].prev = i - 1;
            }
            else
            {
                slides[i].prev = size - 1;
            }

            if (size > i + 1)
            {
                slides[i].next = i + 1;
            }
            else
            {
                slides[i].next = 0;
            }
        }

        // enable slider UI
        MainPanel.gameObject.SetActive(true);

        // fill up with first images
        Init();
    }



    /// <summary>
    /// slider close
    /// </summary>
    public void Close()
    {
        // Destroys the textures of loaded sprites to free memory, then drops the slide array;
        // InitWithSlides must run again before dragging, since UpdateCurrentSlide reads slides.
        MainPanel.gameObject.SetActive(false);
        // delete
        foreach (var slideData in slides)
        {
            if (slideData.sprite != null)
                Destroy(slideData.sprite.texture);
        }

        slides = null;
    }



    /// <summary>
    /// Fills the three slots for slide 0; the middle loads without delay and the sides after short
    /// delays, so the shown image comes first.
    /// </summary>
    void Init()
    {
        allImages = ImagesParent.GetComponentsInChildren<SuperSliderImage>();

        // Three or more slides: left shows the last, middle the first, right the second, loading
        // after 0.6s, 0s and 0.3s.
        if (slides.Length > 2)
        {
            allImages[0].SetSLide(slides[slides.Length - 1], .6f);
            allImages[1].SetSLide(slides[0], 0);
            allImages[2].SetSLide(slides[1], .3f);
        }
        else if(slides.Length == 2)
        {
            // Two slides: both neighbours of slide 0 are slide 1, so it is loaded once and shared
            // by the left and right slots.
            allImages[0].SetSlideAlsoToOtherImages(slides[1], .3f, new [] { allImages[2]});
            allImages[1].SetSLide(slides[0], 0f);
        }
        else
        {
            // One slide: loaded once into the middle slot and shared with both side slots.
            allImages[1].SetSlideAlsoToOtherImages(slides[0], 0f, new[] { allImages[0], allImages[2] });
        }

        // slide couting & title
        Counting.text = "1/" + slides.Length;
        CurrentImageTitle.text = slides[0].title;
    }





    /// <summary>
    /// Reads the slide's file synchronously, builds a sprite and caches it on the slide as well as
    /// the image; nothing changes if the texture cannot be loaded.
    /// </summary>
    void SetImageSprite(Image image, SuperSliderSlide slide)
    {
        Texture2D texture = ImageCachingHelper.LoadTextureFromDevice(slide.filePath);
        if (texture != null)
        {
            Sprite spr = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(.5f, .5f), 150);
            if (spr != null)
            {
                image.sprite = spr;
                slide.sprite = spr;
            }
        }
    }








    /// <summary>
    /// Real slider code
    /// </summary>
    public void StartDragging()
    {
        // With the springs off, the drag sets positions directly instead of being pulled back to
        // the anchors.
        foreach (SpringJoint2D spring in allSprings)
        {
            spring.enabled = false; // disable all the springs components
        }

        // Order at this point is left, center, right; captured here because ReleaseDragging
        // reorders the children.
        leftImage = ImagesParent.GetChild(0);
        centerImage = ImagesParent.GetChild(1);
        rightImage = ImagesParent.GetChild(2);
    }

    // SETTING UI STUFF
    public void UpdateCurrentSlide()
    {
        // The middle child is the visible slide; the counter is 1-based, e.g. index 2 of 5 shows
        // 3/5.
        currentSlide = ImagesParent.GetChild(1).GetComponent<SuperSliderImage>().slide;
        CurrentImageTitle.text = currentSlide.title;
        Counting.text = (currentSlide.index + 1) + "/" + slides.Length;
    }


    public void ReleaseDragging(float xTraveled)
    {
        // A negative distance means the finger moved left, bringing in the next slide; zero or
        // more is handled as a move right.
        if (xTraveled < 0) // move left
        {
            Transform leftest = ImagesParent.GetChild(0);
            leftest.SetAsLastSibling();

            // The outgoing image becomes the last child and is placed off the right edge at 1.5
            // screen widths.
            leftest.position = new Vector3(Screen.width * 1.5f, Screen.height / 2, 0);
            // Runs after the reorder, so child 1 is already the new middle slide and its next
            // picks the incoming slide; e.g. with 5 slides and middle index 4, next wraps to 0.
            UpdateCurrentSlide();
            leftest.GetComponent<SuperSliderImage>().SetSLide(slides[currentSlide.next]);
        }
        else // move right
        {
            Transform rightest = ImagesParent.GetChild(2);
            rightest.SetAsFirstSibling();

            // Mirror case: the outgoing image becomes the first child, placed off the left edge at
            // minus half a screen width, and gets the new middle slide's prev.
            rightest.position = new Vector3(-Screen.width / 2, Screen.height / 2, 0);
            UpdateCurrentSlide();
            rightest.GetComponent<SuperSliderImage>().SetSLide(slides[currentSlide.prev]);
        }

        // re-attach all images to the "from where they are" anchors 
        // I know it's not optimized - I had no time at all to find another way - anyway it works =)
        for (int i = 0; i < 3; i++)
        {
            // Child i is tied to anchor i, so each spring pulls its image toward the slot for its
            // new order.
            ImagesParent.GetChild(i).GetComponent<SpringJoint2D>().connectedBody = allAnchors[i]; // spring anchor in function of nr of images
            allSprings[i].enabled = true; // reenable springs
        }
    }






    /// <summary>
    /// xAxis is the horizontal offset from the press point; e.g. on a 1080-wide screen an offset of
    /// -200 puts center at 340, left at -740 and right at 1420. Needs StartDragging to have set the
    /// three references.
    /// </summary>
    public void SetImagesPosition(float xAxis)
    {
        float width = Screen.width; // same as Screen.width
        var halfScreenWidth = width / 2f;
        var current = new Vector3(xAxis + halfScreenWidth, Screen.height / 2, 0);

        var toLeft  = current + Vector3.left * width; // + yourScreenWidth
        var toRight = current - Vector3.left * width; // - yourScreenWidth

        centerImage.position = current;
        leftImage.position = toLeft;
        rightImage.position = toRight;
    }


    // remove textures from RAM
    void ReleaseAllSlides()
    {
        foreach (SuperSliderSlide slideData in slides)
        {
            if (slideData.sprite != null)
                Destroy(slideData.sprite.texture);
        }
        // Leaves the slider without data like Close, but keeps the panel visible.
        slides = null;
    }
}
