// The scenes Startup, Showroom and AR, built in code as the engine's scene files would hold them:
// objects, components, inspector fields and the buttons' wiring, nothing more.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// Builds each scene in code: a static helper per scene creates its objects, adds components, fills
/// their fields and wires button listeners, using small builders that each make one named
/// GameObject.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each value is a layer index; the scenes use it directly as a GameObject layer and as the bit
    /// mask 1 &lt;&lt; layer, so FloorLayer 8 gives mask 256 and SunPlaneLayer 9 gives 512.
    /// </summary>
    public const int FloorLayer = 8, SunPlaneLayer = 9, SlidingPlaneLayer = 10;

    static GameObject Go(string name, Transform parent, bool active = true)
    {
        // Each builder call makes a fresh object, so two calls with the same name give two
        // separate objects.
        var go = new GameObject(name);
        // Passing false keeps the new object's local position, rotation and scale as they are
        // instead of keeping its world placement; a null parent leaves the object at the scene
        // root.
        if (parent != null) go.transform.SetParent(parent, false);
        // Views and dialogs built with active false stay hidden until the code that owns them
        // switches them on.
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    static Text Label(string name, Transform parent)
    {
        var text = Add<Text>(name, parent);
        // The label shows its own object name, so keys such as LOGIN_FORM_TITLE are both the
        // object's name and its text.
        text.text = name;
        return text;
    }

    static Button Btn(string name, Transform parent, string label, UnityAction onClick = null)
    {
        var button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        // Only button labels get TranslatableText; labels made with Label alone do not.
        Label(label, button.transform).gameObject.AddComponent<TranslatableText>();
        // A null onClick adds no listener, so the owning component can wire the button itself
        // through the field it is given.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static InputField Input(string name, Transform parent, string placeholder)
    {
        var field = Add<InputField>(name, parent);
        // The placeholder key becomes a child label named and worded by that key; it is not
        // assigned to any field of the InputField.
        Label(placeholder, field.transform);
        return field;
    }

    static Toggle Check(string name, Transform parent, string label)
    {
        var toggle = Add<Toggle>(name, parent);
        Label(label, toggle.transform);
        return toggle;
    }

    static ProgressBar Progress(string name, Transform parent)
    {
        var bar = Add<ProgressBar>(name, parent);
        // The fill image is a child named after the bar plus "Fill", for example "ABProgressFill".
        bar.Bar = Add<Image>(name + "Fill", bar.transform);
        bar.LoadingColor = Color.yellow;
        bar.LoadingFinishedColor = Color.green;
        return bar;
    }

    static Transform Canvas()
    {
        // The object has a null parent, so each scene's canvas sits at the scene root.
        var canvas = Go("Canvas", null);
        canvas.AddComponent<TranslatableUI_Root>();
        return canvas.transform;
    }

    static T View<T>(string name, Transform canvas) where T : Component
    {
        // Views start inactive and carry their own TranslatableUI_Root besides the one on the
        // canvas.
        var view = Add<T>(name, canvas, false);
        view.gameObject.AddComponent<TranslatableUI_Root>();
        return view;
    }

    static Camera MainCamera(Transform parent)
    {
        var cam = Add<Camera>("Main Camera", parent);
        // Unity's Camera.main finds a camera by the "MainCamera" tag, so code that reads
        // Camera.main gets this camera.
        cam.gameObject.tag = "MainCamera";
        return cam;
    }

    static GameObject Box(string name, Transform parent, Vector3 position, Vector3 scale, int layer)
    {
        // A primitive cube comes with a BoxCollider, so each box can be hit by raycasts filtered
        // on the layer set below.
        var box = GameObject.CreatePrimitive(PrimitiveType.Cube);
        box.name = name;
        box.layer = layer;
        box.transform.SetParent(parent, false);
        box.transform.localPosition = position;
        box.transform.localScale = scale;
        return box;
    }

    static T Asset<T>(string path) where T : Object
    {
        return Host.LoadAsset<T>(path);
    }

    public static void Startup()
    {
        // This object holds the GlobalPersistent component and the Alert component that
        // GlobalPersistent is given as AlertRef.
        var persistent = Go("GlobalPersistent", null);
        var global = persistent.AddComponent<GlobalPersistent>();
        var alert = persistent.AddComponent<UI_Dialog.Alert>();
        global.SettingsDataRef = Asset<SettingsData>("Settings.json");
        global.AppDataRef = Asset<AppData>("AppData.json");
        global.TranslationsRef = Asset<Translations>("Translations.json");
        global.AlertRef = alert;
        global.GhostMatRef = MaterialHelper.GetGhostMaterial();
        // The alert dialog starts hidden; the Alert component shows it when a message is queued.
        alert.Dialog = Go("AlertDialog", persistent.transform, false);
        alert.Message = Label("AlertMessage", alert.Dialog.transform);
        alert.CloseButton = Btn("AlertClose", alert.Dialog.transform, "CLOSE_BUTTON");

        var canvas = Canvas();
        var startup = Add<Startup>("Startup", null);
        startup.ConnectionError = Asset<UI_Dialog.AlertMessageData>("Alerts/ConnectionError.json");
        startup.WrongCredentials = Asset<UI_Dialog.AlertMessageData>("Alerts/WrongCredentials.json");
        startup.NoContentInLocal = Asset<UI_Dialog.AlertMessageData>("Alerts/NoContentInLocal.json");
        // The background and spinner start hidden; Startup holds them as fields.
        startup.CanvasBackground = Go("CanvasBackground", canvas, false);
        startup.SpinnerView = Add<WaitingSpinner>("Spinner", canvas, false).gameObject;

        // The scene has three hidden views (the login-or-demo choice, the login form and the
        // content update); each gets a reference back to Startup, and Startup gets each view's
        // GameObject.
        var dilemma = View<StartupDilemma>("LoginOrDemo", canvas);
        dilemma.Startup = startup;
        dilemma.DemoButton = Btn("Demo", dilemma.transform, "Try the demo");
        dilemma.LoginButton = Btn("Login", dilemma.transform, "Log in");
        startup.LoginOrDemo = dilemma.gameObject;

        var login = View<LoginForm>("LoginForm", canvas);
        login.Startup = startup;
        Label("LOGIN_FORM_TITLE", login.transform);
        Label("LOGIN_FORM_USERNAME_LABEL", login.transform);
        login.UsernameInputField = Input("Username", login.transform, "LOGIN_FORM_USERNAME_INPUT_PLACEHOLDER");
        Label("LOGIN_FORM_PASSWORD_LABEL", login.transform);
        login.PasswordInputField = Input("Password", login.transform, "LOGIN_FORM_PASSWORD_INPUT_PLACEHOLDER");
        login.RememberMeToggle = Check("RememberMe", login.transform, "LOGIN_FORM_REMEMBERME_LABEL");
        login.CancelButton = Btn("Cancel", login.transform, "LOGIN_FORM_CANCEL");
        login.SubmitButton = Btn("Submit", login.transform, "LOGIN_FORM_SUBMIT");
        // This button is the only one in the login form wired here; the other form buttons are
        // only handed to LoginForm.
        Btn("Register", login.transform, "REGISTER_ON_WEB_SITE", login.GoToArtioscadRegisterPage);
        startup.LoginView = login.gameObject;

        var update = View<ContentUpdate>("ContentUpdate", canvas);
        update.Startup = startup;
        Label("CONTENT_UPDATE_TITLE", update.transform);
        Label("CONTENT_UPDATE_MODELS_3D", update.transform);
        update.ABProgressBar = Progress("ABProgress", update.transform);
        update.ABStatus = Label("ABStatus", update.transform);
        Label("CONTENT_UPDATE_IMAGES", update.transform);
        update.ImagesProgressBar = Progress("ImagesProgress", update.transform);
        update.ImagesStatus = Label("ImagesStatus", update.transform);
        update.CancelButton = Btn("CancelUpdate", update.transform, "CONTENT_UPDATE_CANCEL");
        // Start loads the Showroom scene directly from its click listener.
        update.StartButton = Btn("Start", update.transform, "CONTENT_UPDATE_START", () => SceneManager.LoadScene("Showroom"));
        startup.ContentUpdateView = update.gameObject;

        // This button sits on the canvas itself, outside every view, so it stays visible whichever
        // view is shown.
        Btn("ClearImages", canvas, "Clear images", startup.ClearAllImages);
    }

    /// <summary>
    /// Builds the card ghost and the card at the scene root, turns each into a prefab with
    /// Host.MakePrefab, and hands the card to a new Circle as the template it instantiates once per
    /// item.
    /// </summary>
    static Circle Carousel(Transform canvas, Vector3 position)
    {
        var ghost = Add<ViewItemCardGhost>("CardGhost", null);
        ghost.thumb = Add<Image>("GhostThumb", ghost.transform);
        ghost.title = Label("GhostTitle", ghost.transform);
        Host.MakePrefab(ghost.gameObject);

        var card = Add<ViewItemCard>("Card", null);
        card.gameObject.AddComponent<Image>().color = Color.white;
        card.title = Label("CardTitle", card.transform);
        card.thumb = Add<Image>("CardThumb", card.transform);
        // Each card keeps a reference to the ghost prefab.
        card.ghost = ghost;
        card.SelectedColor = Color.yellow;
        Host.MakePrefab(card.gameObject);

        var circle = Add<Circle>("Circle", canvas);
        circle.transform.localPosition = position;
        circle.CardPrefab = card;
        return circle;
    }

    public static void Showroom()
    {
        var rig = Go("CameraRig", null).transform;
        // The rig is pitched 20 degrees about X, and the camera sits 3 units back along the rig's
        // local -Z, so it views the rig's origin from above and in front.
        rig.rotation = Quaternion.Euler(20, 0, 0);
        MainCamera(rig).transform.localPosition = new Vector3(0, 0, -3);

        var showroom = Add<Showroom>("Showroom", null);
        showroom.arConfig = Asset<AR_RuntimeConfiguration>("AR_Conf.json");

        var box = Add<MeasuringBox>("MeasuringBox", null);
        box.Cube = Go("MeasureCube", box.transform).transform;
        box.ParentCanvas = Go("MeasureCanvas", box.transform).transform;
        box.Content = box.ParentCanvas.gameObject;
        box.FrontBack = Go("FrontBack", box.ParentCanvas).transform;
        box.LeftRight = Go("LeftRight", box.ParentCanvas).transform;
        // The front and back panels carry Width and Height labels, and the left and right panels
        // carry Length and Height labels, named by panel plus measure, for example "FrontWidth".
        box.FrontPanel = Panel("Front", box.FrontBack, "Width", "Height");
        box.BackPanel = Panel("Back", box.FrontBack, "Width", "Height");
        box.LeftPanel = Panel("Left", box.LeftRight, "Length", "Height");
        box.RightPanel = Panel("Right", box.LeftRight, "Length", "Height");
        showroom.MeasuringBox = box;

        var canvas = Canvas();
        var gestures = Add<UiGesturesPanel>("GesturesPanel", canvas);
        gestures.RigTransform = rig;
        // The value is taken as given by UiGesturesPanel.
        gestures.showroomItemsLayer = 1;
        showroom.GesturesPanel = gestures;

        // Showroom gets no reference to the circle; the circle is reached through the ViewItemCard
        // events Showroom subscribes to.
        Carousel(canvas, new Vector3(540, 150, 0));

        var info = Add<DesignInfoView>("DesignInfo", canvas);
        info.Showroom = showroom;
        info.InfoPanel = Go("InfoPanel", info.transform, false);
        info.DesignName = Label("DesignName", info.InfoPanel.transform);
        info.DesignIcon = Add<Image>("DesignIcon", info.InfoPanel.transform);
        info.OpenSliderButton = Btn("OpenSlider", info.InfoPanel.transform, "Images");
        info.ArButton = Btn("AR", info.InfoPanel.transform, "View in AR");
        info.YouTubeButton = Btn("YouTube", info.InfoPanel.transform, "Video");
        info.ViewMeasuresToggle = Check("ViewMeasures", info.InfoPanel.transform, "Hide measures");
        Btn("CloseInfo", info.InfoPanel.transform, "CLOSE_BUTTON", info.Close);
        showroom.DesignInfoView = info;

        var slider = Add<SuperSlider>("SuperSlider", canvas);
        slider.MainPanel = Go("SliderPanel", slider.transform, false);
        Add<SuperSliderGesturesPanel>("SliderGestures", slider.MainPanel.transform);
        slider.Toolbar = Go("SliderToolbar", slider.MainPanel.transform);
        slider.CurrentImageTitle = Label("SlideTitle", slider.Toolbar.transform);
        slider.Counting = Label("SlideCount", slider.Toolbar.transform);
        slider.CloseButton = Btn("CloseSlider", slider.Toolbar.transform, "CLOSE_BUTTON");
        slider.ImagesParent = Go("SliderImages", slider.transform).transform;
        slider.leftAnchor = Add<Rigidbody2D>("LeftAnchor", slider.transform);
        slider.CenterAnchor = Add<Rigidbody2D>("CenterAnchor", slider.transform);
        slider.RightAnchor = Add<Rigidbody2D>("RightAnchor", slider.transform);
        // Slide image i is tied by a SpringJoint2D to anchor i, so image 0 hangs on the left
        // anchor, image 1 on the centre and image 2 on the right.
        var anchors = new[] { slider.leftAnchor, slider.CenterAnchor, slider.RightAnchor };
        for (int i = 0; i < 3; i++)
        {
            var image = Add<SuperSliderImage>("SlideImage" + i, slider.ImagesParent);
            image.image = Add<Image>("SlidePicture" + i, image.transform);
            image.spinner = Add<Image>("SlideSpinner" + i, image.transform, false);
            image.gameObject.AddComponent<SpringJoint2D>().connectedBody = anchors[i];
        }

        // The side panel holds the debug, cache and loading-test controls; the MenuButton added on
        // the canvas opens it.
        var menu = Add<SideSpringPanel>("Menu", canvas);
        var debug = Add<DebugPanel>("DebugPanel", menu.transform);
        var cache = Add<CacheControl>("CacheControl", menu.transform);
        var threading = Add<ThreadingTesting>("ThreadingTesting", menu.transform);
        threading.gameObject.AddComponent<Image>();
        threading.startLoading = Btn("StartLoading", menu.transform, "Start loading");
        Btn("ClearUsersData", menu.transform, "Clear users' data", debug.ClearAllUsersData);
        Btn("RemoveSettings", menu.transform, "Remove settings", debug.RemoveSettingsFile);
        Btn("ClearCache", menu.transform, "Clear cache", cache.ClearCache);
        Btn("MenuButton", canvas, "OPEN_BUTTON", menu.Open);
        Add<RawImage>("Closer", canvas).gameObject.AddComponent<UI_Closer>();

        Add<MockManager>("MockManager", null).MockData = Asset<Mocks>("MockData.json");
        // GoToSceneButton is added to a button with no listener; the label text is the key
        // "StartupLabel".
        Btn("Startup", canvas, "StartupLabel").gameObject.AddComponent<GoToSceneButton>();
    }

    static RectTransform Panel(string name, Transform parent, string first, string second)
    {
        // Labels go under the panel's transform and are named by the panel name plus each measure
        // name.
        var panel = Go(name, parent).transform;
        Label(name + first, panel);
        Label(name + second, panel);
        return (RectTransform)panel;
    }

    public static void AR()
    {
        // The AR camera is at the scene root, 1.5 units up, pitched 30 degrees down.
        var cam = MainCamera(null);
        cam.transform.position = new Vector3(0, 1.5f, 0);
        cam.transform.rotation = Quaternion.Euler(30, 0, 0);

        var scene = Add<AR_Scene>("AR_Scene", null);
        scene.arConfig = Asset<AR_RuntimeConfiguration>("AR_Conf.json");
        scene.GhostMaterial = MaterialHelper.GetGhostMaterial();
        // Mask 1 << 8 = 256 selects only the floor layer.
        scene.MovingOnLayer = 1 << FloorLayer;
        scene.AllowDeleting = true;
        scene.DeletingZoneHeight = 200;
        // A box 0.1 thick centred at y -0.05 puts the floor's top face at y 0, 40 by 40 units
        // wide.
        Box("Floor", null, new Vector3(0, -0.05f, 0), new Vector3(40, 0.1f, 40), FloorLayer);

        // The SunSpaget object starts inactive; its planes and sun are built under it while it is
        // inactive.
        var sun = Add<SunSpaget>("SunSpaget", null, false);
        // Masks are 1 << 9 = 512 for the sun plane and 1 << 10 = 1024 for the vertical sliding
        // plane.
        sun.SunPlaneLayer = 1 << SunPlaneLayer;
        sun.VerticalSlidingPlaneLayer = 1 << SlidingPlaneLayer;
        sun.SunRig = Go("SunRig", sun.transform).transform;
        // The sun cube sits 1 unit along the rig's local Z, scaled to 0.2, on layer 0.
        sun.Sun = Box("Sun", sun.SunRig, new Vector3(0, 0, 1), new Vector3(0.2f, 0.2f, 0.2f), 0).transform;
        sun.LightRig = Go("LightRig", sun.transform).transform;
        Box("SunPlane", sun.transform, Vector3.zero, new Vector3(40, 0.01f, 40), SunPlaneLayer);
        // This plane is upright, 40 by 40 and 0.01 thick, and is hidden right after it is made.
        sun.VerticalSlidingPlane = Box("VerticalSlidingPlane", sun.transform, Vector3.zero, new Vector3(40, 40, 0.01f), SlidingPlaneLayer).transform;
        sun.VerticalSlidingPlane.gameObject.SetActive(false);
        // The sun's three drag events go to the matching SunSpaget handlers through EventTrigger
        // entries.
        var trigger = sun.Sun.gameObject.AddComponent<EventTrigger>();
        Entry(trigger, EventTriggerType.BeginDrag, sun.OnSunBeginDrag);
        Entry(trigger, EventTriggerType.Drag, sun.OnSunDrag);
        Entry(trigger, EventTriggerType.EndDrag, sun.OnSunEndDrag);
        scene.SunSpaget = sun;

        var canvas = Canvas();
        Carousel(canvas, new Vector3(540, 150, 0));
        // The bin starts hidden.
        scene.Bin = Go("Bin", canvas, false);
        Btn("Showroom", canvas, "ShowroomLabel").gameObject.AddComponent<GoToSceneButton>();

        var target = Add<ImageTargetBehaviour>("ImageTarget", null);
        // The trackable name "ImageTarget" is set by hand; a small 0.1 cube under the target
        // serves as its content.
        target.TrackableName = "ImageTarget";
        target.gameObject.AddComponent<DefaultTrackableEventHandler>();
        Box("TargetContent", target.transform, Vector3.zero, new Vector3(0.1f, 0.1f, 0.1f), 0);
        Add<ComponentFactoryStarterBehaviour>("ComponentFactory", null);
    }

    /// <summary>
    /// Makes one EventTrigger entry for the event type, adds the callback as its listener and
    /// appends the entry to the trigger's list.
    /// </summary>
    static void Entry(EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> call)
    {
        var entry = new EventTrigger.Entry();
        entry.eventID = type;
        entry.callback.AddListener(call);
        trigger.triggers.Add(entry);
    }
}
