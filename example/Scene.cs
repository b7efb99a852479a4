// The host's part: builds the scene that the editor would hold (with the ball, pad and gem prefabs
// outside it) and loads it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Type = System.Type;

/// <summary>
/// Builds every object in its constructor, then hands the parentless ones to PlayerLoop.Load. The
/// public fields are what Host reads: game for contacts, bottomZone for falls, windows for show,
/// and scripts for button commands.
/// </summary>
public class Scene
{
    public GameLogic game;
    public ColorPicker colorPicker;
    public GameObject bottomZone;
    public List<GameObject> windows = new List<GameObject>();
    public Dictionary<string, MonoBehaviour> scripts = new Dictionary<string, MonoBehaviour>();
    /// <summary>
    /// Only objects made through Make without a parent land here. Prefabs built with new GameObject
    /// directly, and all their children, stay out of the loaded scene.
    /// </summary>
    private List<GameObject> roots = new List<GameObject>();

    public Scene()
    {
        // The "MainCamera" tag is what Camera.main searches for. With the camera stub's 1080×1920
        // pixels, orthographic size 10 gives a view of x from -5.625 to 5.625 and y from -10 to 10
        // around the origin.
        Camera cam = Make("Main Camera", null, typeof(Camera)).GetComponent<Camera>();
        cam.gameObject.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.orthographicSize = 10;

        game = Make("GameLogic", null, typeof(GameLogic), typeof(Ads)).GetComponent<GameLogic>();
        // GameLogic and Ads share one object, so ads is wired by GetComponent.
        game.ads = game.GetComponent<Ads>();
        game.cam = cam;
        game.SetBGColor(new Color(0.2f, 0.4f, 0.7f));
        game.timeCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 2));
        game.shadowMat = new Material();
        game.trailMat = new Material();
        // The order Top, Bottom, Right, Left fixes the indices 0–3 that Host.Contact relies on
        // when it picks a wall.
        game.boundsCol = new[] { "Top", "Bottom", "Right", "Left" }.Select(n => Make("Wall" + n, null, typeof(Collider2D)).transform).ToArray();
        game.hitParticles = Make("HitParticles", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        bottomZone = Make("BottomZone", null, typeof(BottomZone), typeof(Collider2D));

        Transform canvas = Make("Canvas", null).transform;
        game.windowInGame = Window("InGame", canvas);
        game.pointNum = Number("PointCounter", game.windowInGame);
        game.padNum = Number("PadCounter", game.windowInGame);

        // Window always adds an Animator after the given types.
        game.windowGameOver = Window("GameOver", canvas, typeof(GameOverScreen));
        GameOverScreen over = game.gameOverScreen = game.windowGameOver.GetComponent<GameOverScreen>();
        over.pointsText = Label("Points", game.windowGameOver);
        over.pointsDiffText = Label("PointsDiff", game.windowGameOver);
        over.padsText = Label("Pads", game.windowGameOver);
        over.padsDiffText = Label("PadsDiff", game.windowGameOver);
        over.leaderboardButton = Button("LeaderboardButton", game.windowGameOver, "Leaderboard");
        over.enterNameButton = Make("EnterNameButton", game.windowGameOver.transform, typeof(Button));
        over.enterNameText = Label("EnterName", over.enterNameButton, "Enter your name   ");
        over.enterNameDoneButton = Button("DoneButton", game.windowGameOver, "Done");
        over.uploadScoreButton = Button("UploadScoreButton", game.windowGameOver, "Retry");
        // The loading icon is built as a labelled button object reading "Loading...".
        over.loadingIcon = Button("Loading", game.windowGameOver, "Loading...");

        game.windowLeaderboard = Window("Leaderboard", canvas, typeof(LeaderboardScreen));
        LeaderboardScreen board = game.leaderboardScreen = game.windowLeaderboard.GetComponent<LeaderboardScreen>();
        board.layouts = new[] { Make("Column1", board.transform).transform, Make("Column2", board.transform).transform };
        for (int i = 0; i < 14; i++)
        {
            GameObject row = Make("Row" + (i + 1), board.layouts[i / 7], typeof(LeaderboardEntry), typeof(Image));
            LeaderboardEntry entry = row.GetComponent<LeaderboardEntry>();
            entry.bg = row.GetComponent<Image>();
            // Label names derive from the row name, such as "Row3 rank".
            entry.spotText = Label(row.name + " rank", row);
            entry.nameText = Label(row.name + " name", row);
            entry.pointsText = Label(row.name + " points", row);
            entry.padsText = Label(row.name + " pads", row);
        }
        board.pageText = Label("Page", board.gameObject, "1");
        // Button returns the GameObject, so the Button component is fetched here.
        board.nextButton = Button("NextPage", board.gameObject, "Next").GetComponent<Button>();
        board.prevButton = Button("PrevPage", board.gameObject, "Previous").GetComponent<Button>();
        board.findButton = Make("FindMe", board.transform, typeof(Button)).GetComponent<Button>();
        board.findButtonText = Label("FindMeLabel", board.findButton.gameObject, "Find me");
        board.loadingIcon = Button("Loading", board.gameObject, "Loading...");

        game.windowStart = Window("Start", canvas);
        game.extraButton = Button("ExtrasButton", game.windowStart, "Extras");
        game.colorButton = Button("ColorsButton", game.windowStart, "Colors");
        game.windowHelp = Window("Help", canvas);
        game.windowExtras = Window("Extras", canvas);
        // The Colors window is made under the Extras window rather than the canvas.
        game.windowColors = Window("Colors", game.windowExtras.transform, typeof(ColorsScreen));
        game.colorsScreen = game.windowColors.GetComponent<ColorsScreen>();
        colorPicker = game.colorsScreen.colorPicker = ColorPicker(game.windowColors);

        game.errorPopup = Window("ErrorPopup", canvas);
        game.errorPopupText = Label("ErrorMessage", game.errorPopup);
        // Black is a plain Image with no Animator. It is still added to windows so that show lists
        // it.
        game.black = Make("Black", canvas, typeof(Image));
        windows.Add(game.black);
        Fps fps = Make("Fps", canvas, typeof(Fps), typeof(Text)).GetComponent<Fps>();
        fps.fpsText = fps.GetComponent<Text>();

        game.ballPrefab = BallPrefab();
        game.padPrefab = PadPrefab();
        game.pointPrefab = new GameObject("Gem", typeof(Point), typeof(Animator), typeof(Collider2D), typeof(SpriteRenderer));
        Point gem = game.pointPrefab.GetComponent<Point>();
        gem.animator = gem.GetComponent<Animator>();
        gem.visual = gem.GetComponent<SpriteRenderer>();
        gem.collider = gem.GetComponent<Collider2D>();

        // Scripts are keyed by their runtime type name: GameLogic, Ads, GameOverScreen,
        // LeaderboardScreen, ColorsScreen, ColorPicker and Fps. A second script of the same type
        // would overwrite the first.
        foreach (MonoBehaviour script in new MonoBehaviour[] { game, game.ads, over, board, game.colorsScreen, colorPicker, fps })
        {
            scripts[script.GetType().Name] = script;
        }
        // Called last, once every field above is wired.
        PlayerLoop.Load(roots.ToArray());
    }

    /// <summary>
    /// A null parent makes the object a root, and only roots reach PlayerLoop.Load.
    /// </summary>
    private GameObject Make(string name, Transform parent, params Type[] types)
    {
        GameObject obj = new GameObject(name, types);
        obj.transform.parent = parent;
        if (parent == null)
        {
            roots.Add(obj);
        }
        return obj;
    }

    private GameObject Window(string name, Transform parent, params Type[] types)
    {
        GameObject window = Make(name, parent, types.Append(typeof(Animator)).ToArray());
        windows.Add(window);
        return window;
    }

    /// <summary>
    /// The text defaults to empty, and Host's show skips empty texts until a script fills them.
    /// </summary>
    private Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Make(name, parent.transform, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Returns the button's GameObject, not its label. The label is named after the button with
    /// "Label" appended.
    /// </summary>
    private GameObject Button(string name, GameObject parent, string label)
    {
        GameObject button = Make(name, parent.transform, typeof(Button));
        Label(name + "Label", button, label);
        return button;
    }

    private CornerNumber Number(string name, GameObject parent)
    {
        // Each counter carries its own Animator and Text, and anim names the state it plays.
        CornerNumber number = Make(name, parent.transform, typeof(CornerNumber), typeof(Animator), typeof(Text)).GetComponent<CornerNumber>();
        number.animator = number.GetComponent<Animator>();
        number.anim = "number_change";
        number.text = number.GetComponent<Text>();
        return number;
    }

    /// <summary>
    /// The picker lies on an overlay canvas, so its rects are in screen pixels.
    /// </summary>
    private ColorPicker ColorPicker(GameObject parent)
    {
        ColorPicker picker = Make("ColorPicker", parent.transform, typeof(ColorPicker), typeof(Animator)).GetComponent<ColorPicker>();
        picker.animator = picker.GetComponent<Animator>();
        picker.titleText = Label("PickerTitle", picker.gameObject);
        picker.final = Make("Final", picker.transform, typeof(Image)).GetComponent<Image>();
        // Box, hue strip and alpha strip sit side by side at local x 100, 750 and 880, all at y
        // 600 and 600 high. The box is 600 wide and each strip 80.
        picker.box = Rect("Box", picker.gameObject, 100, 600, 600, 600, typeof(Image));
        picker.boxImage = picker.box.GetComponent<Image>();
        picker.hue = Rect("Hue", picker.gameObject, 750, 600, 80, 600);
        picker.alpha = Rect("Alpha", picker.gameObject, 880, 600, 80, 600);
        // Handles start at their parent's origin with zero size.
        picker.boxHandle = Rect("BoxHandle", picker.box.gameObject, 0, 0, 0, 0);
        picker.hueHandle = Rect("HueHandle", picker.hue.gameObject, 0, 0, 0, 0);
        picker.alphaHandle = Rect("AlphaHandle", picker.alpha.gameObject, 0, 0, 0, 0);
        // The picker starts inactive.
        picker.gameObject.SetActive(false);
        return picker;
    }

    private RectTransform Rect(string name, GameObject parent, float x, float y, float width, float height, params Type[] types)
    {
        // RectTransform goes first in the component list because the object's transform is cast to
        // a RectTransform.
        RectTransform rect = (RectTransform)Make(name, parent.transform, types.Prepend(typeof(RectTransform)).ToArray()).transform;
        rect.localPosition = new Vector3(x, y);
        // Only the size matters here; the rect's own origin stays at 0, 0.
        rect.rect = new Rect(0, 0, width, height);
        return rect;
    }

    private GameObject BallPrefab()
    {
        GameObject prefab = new GameObject("Ball", typeof(Ball), typeof(Rigidbody2D), typeof(Collider2D));
        // Kinematic, so the Rigidbody2D stub neither applies gravity nor moves it by its velocity.
        // The disabled collider is why Host.Contact reports no ball in play until it is enabled.
        prefab.GetComponent<Rigidbody2D>().isKinematic = true;
        prefab.GetComponent<Collider2D>().enabled = false;
        Ball ball = prefab.GetComponent<Ball>();
        ball.visual = Make("Visual", prefab.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        ball.visual.color = new Color(1, 0.8f, 0.2f);
        return prefab;
    }

    private GameObject PadPrefab()
    {
        GameObject prefab = new GameObject("Pad", typeof(Pad), typeof(Animator), typeof(StretchMesh), typeof(MeshFilter));
        Pad pad = prefab.GetComponent<Pad>();
        pad.smesh = prefab.GetComponent<StretchMesh>();
        pad.start = PadPart("Start", pad);
        pad.end = PadPart("End", pad);
        pad.line = PadPart("Line", pad);
        return prefab;
    }

    /// <summary>
    /// Start, End and Line each get a Collider2D, the "Pad" tag and a PadCollision pointing back to
    /// the pad. Host.Contact's hit uses only the Line part's collider.
    /// </summary>
    private Transform PadPart(string name, Pad pad)
    {
        GameObject part = Make(name, pad.transform, typeof(Collider2D), typeof(PadCollision));
        part.tag = "Pad";
        part.GetComponent<PadCollision>().parent = pad;
        return part.transform;
    }
}
