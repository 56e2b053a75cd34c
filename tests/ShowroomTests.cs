/*
 * Tests the showroom scene after ToShowroom: the carousel of item cards, the mock item list, the
 * model view with its measures, camera and gestures, the design info panel, the slide viewer, and
 * the side panels and scene buttons. Show clicks a card and waits until that card's model is in
 * the scene and the camera and rig have stopped moving, so later checks see a settled view. Cards
 * report selection through their Image colour, and clicks through the static OnCardClicked event.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static App;

public class ShowroomTests
{
    /// <summary>
    /// Both waits are needed: the first makes sure the ShowroomItem belongs to the clicked card and
    /// not to the one shown before it, and the second lets any camera move finish before positions
    /// are read.
    /// </summary>
    static Item Show(string card)
    {
        Host.Click(card);
        Until(() => Object.FindObjectOfType<ShowroomItem>() != null && Object.FindObjectOfType<ShowroomItem>().Item.ItemName == card);
        Until(() => !Find<UiGesturesPanel>("GesturesPanel").cameraDistanceIsChanging && !Find<UiGesturesPanel>("GesturesPanel").rigPositionIsChanging);
        return Object.FindObjectOfType<ShowroomItem>().Item;
    }

    static Color Colour(ViewItemCard card) => card.GetComponent<Image>().color;

    [Fact]
    public void TheCarouselShowsOneCardPerItemTurnsAndSelectsTheFrontCard()
    {
        Start();
        ToShowroom();
        var circle = Object.FindObjectOfType<Circle>();
        var cards = circle.GetComponentsInChildren<ViewItemCard>();
        Assert.Equal(new[] { Design1, Design2, Design3 }, cards.Select(c => c.title.text));
        Assert.All(cards, c => Assert.NotNull(c.thumb.sprite));
        // Exactly one card carries its SelectedColor at any time, and before any drag it is the
        // first card.
        Until(() => cards.Count(c => Colour(c) == c.SelectedColor) == 1);
        Assert.Equal(Colour(cards[0]), cards[0].SelectedColor);

        Quaternion before = circle.transform.rotation;
        Host.Drag(Design1, 700, 100, 300, 100);
        Assert.NotEqual(before, circle.transform.rotation);
        // After the 400 px drag the circle has turned and the selection has moved off the first
        // card, while still marking exactly one card.
        Until(() => cards.Count(c => Colour(c) == c.SelectedColor) == 1 && Colour(cards[0]) != cards[0].SelectedColor);
        // The card with the smallest z is taken as the front card, and it has to be the selected
        // one.
        var front = cards.OrderBy(c => c.transform.position.z).First();
        Assert.Equal(front.SelectedColor, Colour(front));

        Item clicked = null;
        // The handler is removed right after the click because the event is static and would
        // otherwise outlive this test.
        ViewItemCard.CardItemEventHandler watch = item => clicked = item;
        ViewItemCard.OnCardClicked += watch;
        Host.Click(Design3);
        ViewItemCard.OnCardClicked -= watch;
        Assert.Equal(Design3, clicked.ItemName);
    }

    [Fact]
    public void MockManagerShowsTheMockItems()
    {
        Start();
        Settings.EnableMock = true;
        LogInUpdated();
        Host.Click("Start");
        Until(() => Active("Mock box"));
        var titles = Object.FindObjectOfType<Circle>().GetComponentsInChildren<ViewItemCard>().Select(c => c.title.text);
        Assert.Equal(Host.LoadAsset<Mocks>("MockData.json").ItemList.Select(i => i.ItemName), titles);
    }

    [Fact]
    public void TheShowroomShowsTheModelFramesItMeasuresItAndOpensItsInfo()
    {
        Start();
        ToShowroom();
        Show(Design1);
        // These labels come from the measures of Design1's model, which the test expects as 30 by
        // 20 by 10 cm.
        Assert.Equal("30 cm", Text("FrontWidth"));
        Assert.Equal("20 cm", Text("FrontHeight"));
        Assert.Equal("10 cm", Text("LeftLength"));
        Assert.Equal("20 cm", Text("RightHeight"));
        var gestures = Find<UiGesturesPanel>("GesturesPanel");
        Assert.InRange(Camera.main.transform.localPosition.z, -0.65f, -0.55f);
        Assert.InRange(gestures.RigTransform.position.y, 0.05f, 0.15f);

        Assert.False(Active("InfoPanel"));
        Host.Click("GesturesPanel");
        Assert.True(Active("InfoPanel"));
        Assert.Equal(Design1, Text("DesignName"));

        Host.Drag("GesturesPanel", 540, 960, 840, 960);
        // In this setup a 300 px horizontal drag must turn the rig to 60 degrees, which is 0.2
        // degrees per pixel, checked to 0 decimal places.
        Assert.Equal(60f, gestures.RigTransform.eulerAngles.y, 0);
        Host.Drag("GesturesPanel", 540, 960, 540, 1260, 2);
        // Dragging down moves the camera nearer than the -0.6 it started at.
        Assert.True(Camera.main.transform.localPosition.z > -0.6f);
    }

    [Fact]
    public void ADesignWithoutACachedModelShowsNoModel()
    {
        Start();
        ToShowroom();
        Settings.DebugOn = true;
        // With the bundle cache cleared, Design2 has no model to load, so with debug on the app
        // alerts "no model" and creates no ShowroomItem.
        Host.Click("ClearCache");
        Host.Click(Design2);
        Until(() => Active("AlertDialog"));
        Assert.Equal("no model", Text("AlertMessage"));
        Assert.Null(Object.FindObjectOfType<ShowroomItem>());
    }

    [Fact]
    public void DesignInfoShowsTheVideoOnlyWithOneAndTogglesTheMeasures()
    {
        Start();
        ToShowroom();
        Show(Design2);
        Host.Click("GesturesPanel");
        Assert.False(Active("YouTube"));
        Show(Design1);
        Host.Click("GesturesPanel");
        Assert.True(Active("YouTube"));
        Host.Click("YouTube");
        Assert.Contains(Application.openedURLs, u => u.EndsWith(VideoId));

        Host.Toggle("ViewMeasures");
        Assert.False(Active("FrontWidth"));
        Host.Toggle("ViewMeasures");
        Assert.True(Active("FrontWidth"));
    }

    [Fact]
    public void TheSliderShowsTheSlidesMovesWrapsTogglesItsToolbarAndFreesItsTextures()
    {
        Start();
        ToShowroom();
        var slides = Show(Design3).RawData.SliderResources;
        Host.Click("GesturesPanel");
        Host.Click("OpenSlider");
        Assert.True(Active("SliderPanel"));
        Assert.Equal("1/3", Text("SlideCount"));
        Assert.Equal(slides[0].FileDescEn, Text("SlideTitle"));

        // Dragging left moves to the next slide and dragging right moves back; from slide 1, one
        // more drag to the right wraps round to slide 3 of 3.
        Host.Drag("SliderGestures", 800, 960, 300, 960);
        Assert.Equal("2/3", Text("SlideCount"));
        Assert.Equal(slides[1].FileDescEn, Text("SlideTitle"));
        var images = Object.FindObjectsOfType<SuperSliderImage>();
        Until(() => images.All(i => i.image.sprite != null));
        Host.Drag("SliderGestures", 300, 960, 800, 960);
        Assert.Equal("1/3", Text("SlideCount"));
        Host.Drag("SliderGestures", 300, 960, 800, 960);
        Assert.Equal("3/3", Text("SlideCount"));
        Assert.Equal(slides[2].FileDescEn, Text("SlideTitle"));

        Host.Click("SliderGestures");
        Assert.False(Active("SliderToolbar"));
        Host.Click("SliderGestures");
        Assert.True(Active("SliderToolbar"));

        Until(() => images.All(i => i.image.sprite != null));
        // Two slide objects are set on the same image one frame apart, to check what happens when
        // a load is replaced before it finishes.
        SuperSliderSlide first = new SuperSliderSlide("A", slides[0].LocaImage), second = new SuperSliderSlide("B", slides[1].LocaImage);
        images[0].SetSLide(first, 0);
        Host.Step();
        images[0].SetSLide(second, 5);
        // Only the first slide gets a sprite, and the image does not show that sprite, since the
        // second slide has replaced it.
        Until(() => first.sprite != null || second.sprite != null);
        Assert.Null(second.sprite);
        Assert.NotSame(first.sprite, images[0].image.sprite);
        var texture = Host.Find("SlideImage1").GetComponent<SuperSliderImage>().image.sprite.texture;
        Host.Click("CloseSlider");
        Assert.False(Active("SliderPanel"));
        // Unity's == reports a destroyed object as null, so this shows that closing the slider
        // destroyed the slide texture; Assert.Null checks the reference only and would not see
        // that.
        Assert.True(texture == null);
    }

    [Fact]
    public void PanelsOpenAndTheCloserClosesThemAndSceneButtonsNavigate()
    {
        Start();
        ToShowroom();
        var menu = Find<SideSpringPanel>("Menu");
        var closer = Find<RawImage>("Closer");
        Host.Click("MenuButton");
        Assert.True(menu.IsOpen);
        // While a panel is open the Closer catches raycasts, so a click anywhere outside closes
        // the panel; once the panel is closed it no longer blocks clicks.
        Assert.True(closer.raycastTarget);
        Host.Click("Closer");
        Assert.False(menu.IsOpen);
        Assert.False(closer.raycastTarget);

        Assert.Equal("To Startup", Text("StartupLabel"));
        Host.Click("Startup");
        Until(() => Active("LoginOrDemo"));
        // Going back to the startup scene must not create a second GlobalPersistent.
        Assert.Single(Object.FindObjectsOfType<GlobalPersistent>());

        var a = new GameObject("A");
        var b = new GameObject("B");
        // ShowPrevious swaps between the last two views: it shows A and hides B, and calling it
        // again shows B and hides A.
        var views = new ViewsSwitcher();
        views.Switch(a);
        views.Switch(b);
        views.ShowPrevious();
        Assert.True(a.activeSelf);
        Assert.False(b.activeSelf);
        views.ShowPrevious();
        Assert.True(b.activeSelf);
        Assert.False(a.activeSelf);
    }
}
