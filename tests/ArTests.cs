/*
 * End-to-end tests of the AR scene, driven through the Host against the shared catalogue server.
 * Each test starts a fresh app and logs in until the content update finishes, then opens AR either
 * from a showroom design or by loading the scene directly. Items are placed by dragging a design's
 * card from screen point (540, 100). Taps and drags reach items at their world positions projected
 * through the main camera. The tests cover placement and the drag ghost, selection and the sun
 * toggle, one- and two-finger moves, stacking and the bin, removal, and the tracker showing and
 * hiding target content.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Vuforia;
using Xunit;
using static App;

public class ArTests
{
    /// <summary>
    /// Starts fresh and logs in through the content update, then loads the AR scene directly,
    /// skipping the showroom, and waits for the scene object and the Design2 card.
    /// </summary>
    static AR_Scene OpenAr()
    {
        Start();
        LogInUpdated();
        SceneManager.LoadScene("AR");
        Until(() => Active("AR_Scene") && Active(Design2));
        return Find<AR_Scene>("AR_Scene");
    }

    /// <summary>
    /// Projects the world position through the main camera, so taps and drags land on the object.
    /// </summary>
    static Vector3 ScreenOf(Transform t) => Camera.main.WorldToScreenPoint(t.position);

    /// <summary>
    /// Gives the screen point of the floor (y 0) straight below the object, to be used as a drop
    /// target on it.
    /// </summary>
    static Vector3 FloorUnder(Transform t) => Camera.main.WorldToScreenPoint(new Vector3(t.position.x, 0, t.position.z));

    /// <summary>
    /// Drags the card to (x, y) and waits for one more AR_Item than before. Single then needs
    /// exactly one placed item of that design, so a design can be placed again only after its first
    /// item is gone.
    /// </summary>
    static AR_Item DropCard(string card, float x, float y)
    {
        int before = Object.FindObjectsOfType<AR_Item>().Length;
        Host.Drag(card, 540, 100, x, y);
        Until(() => Object.FindObjectsOfType<AR_Item>().Length == before + 1);
        return Object.FindObjectsOfType<AR_Item>().Single(i => i.item.ItemName == card);
    }

    [Fact]
    public void TheArButtonShowsTheDesignAheadOfTheCamera()
    {
        Start();
        ToShowroom();
        Host.Click(Design1);
        Until(() => Object.FindObjectOfType<ShowroomItem>() != null);
        // The panel is tapped only once the camera has stopped changing its distance.
        Until(() => !Find<UiGesturesPanel>("GesturesPanel").cameraDistanceIsChanging);
        Host.Click("GesturesPanel");
        Host.Click("AR");
        Until(() => Active("AR_Scene") && Object.FindObjectOfType<AR_Item>() != null);
        var item = Object.FindObjectOfType<AR_Item>();
        Assert.Equal(Design1, item.item.ItemName);
        // The design is expected 3 units along the camera's forward, with x and z matching to 3
        // decimals, and at 0.01 above the floor whatever the camera's pitch.
        Vector3 ahead = Camera.main.transform.forward * 3f;
        Assert.Equal(ahead.x, item.transform.position.x, 3);
        Assert.Equal(0.01f, item.transform.position.y, 3);
        Assert.Equal(ahead.z, item.transform.position.z, 3);
        Assert.Equal(11, item.gameObject.layer);
        var arConfig = Find<AR_Scene>("AR_Scene").arConfig;
        Assert.False(arConfig.StartWithItem);

        // An item with a fresh, empty ItemAB spawns nothing within 0.1 s and leaves StartWithItem
        // false.
        arConfig.ToAr(new Item { ItemName = "No model", ItemAB = ScriptableObject.CreateInstance<ItemAB>() });
        Host.Run(0.1f);
        Assert.Null(Object.FindObjectOfType<AR_Item>());
        Assert.False(arConfig.StartWithItem);
    }

    [Fact]
    public void ACardDraggedUpShowsAGhostOfTheDesignThatBecomesTheDesign()
    {
        OpenAr();
        Vector3 ghostScale = Vector3.zero, ghostPosition = Vector3.zero;
        // Records the ghost's scale and position on each drag-in event, so the asserts below see
        // its last state before the drop: the placed item takes that exact position, and the ghost
        // is gone after the drop.
        ViewItemCard.CardDraggingEventHandler watch = (pos, item) =>
        {
            var ghost = Host.Find("ALT-1 GHOST");
            ghostScale = ghost.transform.localScale;
            ghostPosition = ghost.transform.position;
        };
        ViewItemCard.OnCardDraggingIn += watch;
        try
        {
            var item = DropCard(Design1, 540, 700);
            Assert.Equal(new Vector3(0.3f, 0.2f, 0.1f), ghostScale);
            Assert.Equal(0.1f, ghostPosition.y, 3);
            Assert.Equal(ghostPosition, item.transform.position);
            Assert.Null(Host.Find("ALT-1 GHOST"));
        }
        finally
        {
            // The event is static, so without removing it the handler would keep firing during
            // later tests' drags.
            ViewItemCard.OnCardDraggingIn -= watch;
        }

        var card = Find<ViewItemCard>(Design2);
        // Drives the card's handlers by hand. Dragged to y 800, a ghost appears after one step;
        // dragged back to y 150, near the press at 100, and ended, the ghost is removed.
        var e = new PointerEventData { pressPosition = new Vector2(540, 100), position = new Vector2(540, 800) };
        card.OnBeginDrag(e);
        card.OnDrag(e);
        Host.Step();
        Assert.NotNull(Host.Find("ALT-2 GHOST"));
        e.position = new Vector2(540, 150);
        card.OnDrag(e);
        card.OnEndDrag(e);
        Host.Step();
        Assert.Null(Host.Find("ALT-2 GHOST"));
    }

    [Fact]
    public void TapSelectsDoubleTapShowsOrHidesTheSunAndDragsMoveTurnAndLift()
    {
        var scene = OpenAr();
        var item = DropCard(Design1, 540, 700);
        Host.Run(0.3f);
        var other = DropCard(Design2, 300, 700);
        Host.Run(0.3f);
        Assert.Same(other, AR_Scene.SelectedItem);

        Vector3 at = ScreenOf(item.transform);
        // A single tap selects the item. The pause after it keeps it apart from the pairs that
        // follow, whose taps have no time between them, and each pair toggles the sun, which
        // appears at the item's position.
        Host.Tap(at.x, at.y);
        Host.Run(0.3f);
        Assert.Same(item, AR_Scene.SelectedItem);
        Assert.False(scene.SunSpaget.gameObject.activeSelf);
        Host.Tap(at.x, at.y);
        Host.Tap(at.x, at.y);
        Assert.True(scene.SunSpaget.gameObject.activeSelf);
        Assert.Equal(item.transform.position, scene.SunSpaget.transform.position);
        Host.Tap(at.x, at.y);
        Host.Tap(at.x, at.y);
        Assert.False(scene.SunSpaget.gameObject.activeSelf);

        Vector3 start = item.transform.position;
        // A one-finger drag of 200 px to the right must move the item more than 0.1 along x.
        Host.Drag(item.name, at.x, at.y, at.x + 200, at.y);
        Assert.True(item.transform.position.x > start.x + 0.1f);

        at = ScreenOf(item.transform);
        float yaw = item.transform.eulerAngles.y;
        // With 2 as the last argument the drags use two fingers: a sideways drag turns the item
        // about y, and a drag 100 px upward lifts it by 0.5, checked to 2 decimals.
        Host.Drag(item.name, at.x, at.y, at.x + 100, at.y, 2);
        Assert.NotEqual(yaw, item.transform.eulerAngles.y);
        float height = item.transform.position.y;
        Host.Drag(item.name, at.x, at.y, at.x, at.y + 100, 2);
        Assert.Equal(height + 0.5f, item.transform.position.y, 2);
    }

    [Fact]
    public void AnItemDroppedOnAnotherIsStackedAndTheBinDeletes()
    {
        var scene = OpenAr();
        var bottom = DropCard(Design1, 540, 700);
        var top = DropCard(Design2, 300, 700);
        Vector3 from = ScreenOf(top.transform), to = FloorUnder(bottom.transform);
        // The drag begins one step after the press, and the item keeps that step as its grab offset.
        to = from + (to - from) / 0.9f;
        Host.Drag(top.name, from.x, from.y, to.x, to.y);
        Host.Drag(top.name, to.x, to.y, to.x, to.y + 40, 2);
        Assert.Same(bottom.transform, top.transform.parent);

        from = ScreenOf(bottom.transform);
        // The base's drag is begun and ended by hand; while it is held it has no gravity and its
        // collider is disabled.
        var e = new PointerEventData { position = new Vector2(from.x, from.y), pressPosition = new Vector2(from.x, from.y) };
        bottom.OnBeginDrag(e);
        Assert.False(bottom.GetComponent<Rigidbody>().useGravity);
        Assert.False(bottom.GetComponent<Collider>().enabled);
        bottom.OnEndDrag(e);
        // Dragged down to screen y 100, the base is deleted together with the item stacked on it,
        // and the bin hides again. The check uses == null because a destroyed Unity object
        // compares equal to null while the reference stays set.
        Host.Drag(bottom.name, from.x, from.y, from.x, 100);
        Host.Step();
        Assert.True(bottom == null);
        Assert.True(top == null);
        Assert.False(scene.Bin.activeSelf);
    }

    [Fact]
    public void TheSunTurnsWithOneFingerAndRisesWithTwo()
    {
        var scene = OpenAr();
        var item = DropCard(Design1, 540, 700);
        Vector3 at = ScreenOf(item.transform);
        Host.Tap(at.x, at.y);
        Host.Tap(at.x, at.y);
        var sun = scene.SunSpaget;
        Assert.True(sun.gameObject.activeSelf);

        Vector3 s = ScreenOf(sun.Sun);
        // A one-finger drag on the sun turns the sun rig about y, and the light rig faces the
        // opposite way. Mathf.Repeat wraps yaw + 180 into 0 to 360, so a yaw of 250 expects 70,
        // checked to 1 decimal.
        Host.Drag("Sun", s.x, s.y, s.x + 300, s.y - 200);
        float yaw = sun.SunRig.eulerAngles.y;
        Assert.NotEqual(0f, yaw);
        Assert.Equal(Mathf.Repeat(yaw + 180f, 360f), sun.LightRig.eulerAngles.y, 1);

        float elevation = sun.LightRig.eulerAngles.x;
        s = ScreenOf(sun.Sun);
        // A two-finger drag 300 px upward raises the light rig's pitch, while the sun marker stays
        // on the floor at y 0.
        Host.Drag("Sun", s.x, s.y, s.x, s.y + 300, 2);
        Assert.True(sun.LightRig.eulerAngles.x > elevation);
        Assert.Equal(0f, sun.Sun.position.y, 3);
    }

    [Fact]
    public void DestroyAllSceneItemsAndRemoveItem()
    {
        var scene = OpenAr();
        var first = DropCard(Design1, 540, 700);
        DropCard(Design2, 300, 700);
        // Each count follows a step, so removals that take effect at the end of the frame are
        // seen.
        scene.RemoveItem(first);
        Host.Step();
        Assert.Single(Object.FindObjectsOfType<AR_Item>());
        // Design1 can be placed again because its first item was removed; with two items of one
        // design, DropCard's Single would fail.
        DropCard(Design1, 540, 1200);
        scene.DestroyAllSceneItems();
        Host.Step();
        Assert.Empty(Object.FindObjectsOfType<AR_Item>());
    }

    [Fact]
    public void TheTrackerShowsTheTargetsChildrenWhenFoundAndHidesThemWhenLost()
    {
        OpenAr();
        var content = Host.Find("TargetContent");
        // Host.Track feeds a status to the target: TRACKED shows the content's renderer and
        // collider, NOT_FOUND hides both, and EXTENDED_TRACKED shows the renderer again.
        Host.Track("ImageTarget", "TRACKED");
        Assert.True(content.GetComponent<Renderer>().enabled);
        Assert.True(content.GetComponent<Collider>().enabled);
        Host.Track("ImageTarget", "NOT_FOUND");
        Assert.False(content.GetComponent<Renderer>().enabled);
        Assert.False(content.GetComponent<Collider>().enabled);
        Host.Track("ImageTarget", "EXTENDED_TRACKED");
        Assert.True(content.GetComponent<Renderer>().enabled);

        // The app must have installed its own factory as the tracker's instance, and each call
        // must give the concrete behaviour or configuration type.
        var factory = BehaviourComponentFactory.Instance;
        Assert.IsType<VuforiaBehaviourComponentFactory>(factory);
        var go = new GameObject("Target");
        Assert.IsType<ImageTargetBehaviour>(factory.AddImageTargetBehaviour(go));
        Assert.IsType<VuMarkBehaviour>(factory.AddVuMarkBehaviour(go));
        Assert.IsType<VuforiaConfiguration>(factory.CreateVuforiaConfiguration());
    }
}
