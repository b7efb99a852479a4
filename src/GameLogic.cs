/*
 * Runs the game through the static instance i. Awake fits the walls to the camera view and builds
 * a grid of spots where points can appear. It also lists the windows by index. Start loads the
 * player name, closes every window, and after one second removes the black cover and opens the
 * start screen. During play, a press draws a new pad and a drag stretches it. Releasing makes it
 * the active pad and breaks the old one. A point spawns every two seconds while fewer than seven
 * spots are taken. GameOver, triggered from the bottom zone, clears the field and shows the score.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameLogic : MonoBehaviour
{
    public const string errorMsgNoConnection = "Cannot connect to server.";
    public const string errorMsgNameTaken = "Name is already taken.";
    public const string errorMsgNameError = "Name cannot contain numbers or symbols.";
    public const string errorMsgNameInput = "Name must be 2-12 letters long.";
    public const string errorMsgScoreSend = "Cannot upload score: Check connection and try again.";
    public const string errorMsgScoreMismatch = "Cannot upload score: ID mismatch.";

    /// <summary>
    /// Set in Awake; Start and the other classes reach the game through it.
    /// </summary>
    public static GameLogic i;
    public Ads ads;
    public GameObject windowExtras;
    public ColorsScreen colorsScreen;
    public GameObject windowColors;
    public GameObject extraButton;
    public GameObject colorButton;

    public AnimationCurve timeCurve;
    public string playerName = string.Empty;
    public int totalCollectedPoints = 0;
    public bool playerRegistered = false;
    private int maxPoints = 8;
    public Material shadowMat;
    public Material trailMat;

    public float gameSpeed = 1;

    //Pads
    public Pad draggedPad;
    /// <summary>
    /// The last released pad. Only one is kept, and releasing another breaks this one.
    /// </summary>
    public Pad activePad;
    public GameObject padPrefab;
    public Transform[] boundsCol;
    public Vector2 boundsMin;
    public Vector2 boundsMax;

    //Number UI's
    public CornerNumber pointNum;
    public CornerNumber padNum;
    public int points;
    public int pads;

    public ParticleSystem hitParticles;
    public GameObject pointPrefab;
    private float nextPointSpawn;

    public Ball ball;
    public GameObject ballPrefab;

    public GameOverScreen gameOverScreen;
    public LeaderboardScreen leaderboardScreen;

    //Windows
    public GameObject windowInGame;
    public GameObject windowGameOver;
    public GameObject windowLeaderboard;
    public GameObject windowStart;
    public GameObject windowHelp;
    /// <summary>
    /// Order matters: index 0 is in-game, 1 game over, 2 leaderboard, 3 start, 4 help and 5 extras,
    /// and the Open methods pass these numbers.
    /// </summary>
    private Window[] windowList;
    /// <summary>
    /// Makes the first NewGame call show the help window instead of starting.
    /// </summary>
    private bool showHelp = true;
    public Camera cam;
    public Color bgcolorActive;
    public Color bgcolorInActive;

    public bool gameActive = false;
    private int xPointSpots;
    /// <summary>
    /// Static so the nested PointSpot can update unusedSpots directly.
    /// </summary>
    private static PointSpot[] pointSpots;
    private static List<PointSpot> unusedSpots;

    public GameObject errorPopup;
    private Coroutine errorPopupRoutine;
    public Text errorPopupText;
    public GameObject black;

    private void Start()
    {
        ConfigFile.ReadConfig();
        // A loaded name of two or more characters counts as a registered player.
        if (i.playerName.Length >= 2)
        {
            playerRegistered = true;
            gameOverScreen.DisableRegisterButton();
        }
        else
        {
            gameOverScreen.EnableRegisterButton();
        }
        CloseError();
        // Every window starts closed; a window that is active and animated plays its closing
        // animation first.
        for (int i = 0; i < windowList.Length; i++)
        {
            windowList[i].Close();
        }
        StartCoroutine(DelayStart());
    }
    IEnumerator DelayStart()
    {
        yield return new WaitForSeconds(1.0f);
        Destroy(black);
        OpenStart();
    }

    public void SetBGColor(Color color)
    {
        bgcolorActive = color;
        // Multiplying a Color scales all four channels, alpha included; for example, (1, 0.5, 0,
        // 1) becomes (0.6, 0.3, 0, 0.6).
        bgcolorInActive = color * 0.6f;
    }

    public void OpenError(string msg)
    {
        errorPopupText.text = msg;
        // Cancels a pending close so its delayed deactivation cannot hide the new message.
        if (errorPopupRoutine != null)
        {
            StopCoroutine(errorPopupRoutine);
            errorPopupRoutine = null;
        }
        errorPopup.SetActive(true);
        errorPopup.GetComponent<Animator>().Play("enable");
    }
    IEnumerator DelayCloseError(float delay)
    {
        yield return new WaitForSeconds(delay);
        errorPopup.SetActive(false);
        errorPopupRoutine = null;
    }
    public void CloseError()
    {
        // Skips the popup when it is already closing or not shown. Otherwise the closing animation
        // plays for 0.32 seconds before deactivation.
        if (errorPopupRoutine == null && errorPopup.activeInHierarchy)
        {
            errorPopup.GetComponent<Animator>().Play("disable");
            errorPopupRoutine = StartCoroutine(DelayCloseError(0.32f));
        }
    }
    /// <summary>
    /// Pad hits are red and other hits use the ball's sprite colour. The colour is set before the
    /// single particle is emitted, so it applies to that particle.
    /// </summary>
    public void EmitHitParticle(Vector2 pos, bool red = false)
    {
        if (red)
        {
            hitParticles.startColor = Color.red;
        }
        else
        {
            hitParticles.startColor = ball.visual.color;
        }
        hitParticles.transform.position = pos;
        hitParticles.Emit(1);
    }

    public static IEnumerator DelayDisable(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        obj.SetActive(false);
    }

    /// <summary>
    /// Skipping the target index means reopening the current window does not close it first.
    /// </summary>
    private void ChangeWindow(int id)
    {
        for (int i = 0; i < windowList.Length; i++)
        {
            if (i != id)
            {
                windowList[i].Close();
            }
        }
        windowList[id].Open();
    }

    public void OpenGameOver()
    {
        ChangeWindow(1);
    }
    public void OpenLeaderboard()
    {
        ChangeWindow(2);
        leaderboardScreen.Open();
    }
    public void OpenStart()
    {
        ChangeWindow(3);
    }
    public void OpenHelp()
    {
        ChangeWindow(4);
    }
    public void QuitGame()
    {
        Application.Quit();
    }
    public void OpenStorePage()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.telnenex.hotballtatoextra");
    }
    public void OpenExtras()
    {
        ChangeWindow(5);
    }
    public void OpenColors()
    {
        ChangeWindow(5);
    }
    public void CloseColors()
    {
        ConfigFile.WriteConfig();
        OpenStart();
    }

    public void GameOver()
    {
        gameActive = false;
        Destroy(ball.gameObject);
        // The local arrays shadow the fields, so the score below is read through this.
        Point[] points = FindObjectsOfType<Point>();
        for (int i = 0; i < points.Length; i++)
        {
            Destroy(points[i].gameObject);
        }
        Pad[] pads = FindObjectsOfType<Pad>();
        for (int i = 0; i < pads.Length; i++)
        {
            Destroy(pads[i].gameObject);
        }
        OpenGameOver();
        gameOverScreen.SetScore(this.points, this.pads);
    }

    public void SetGameSpeed()
    {
        // The curve is sampled at points / 100, and gravity grows with the result. For example, 50
        // points samples 0.5, and a result of 1.5 gives gravity −9.
        gameSpeed = timeCurve.Evaluate(points / 100.0f);
        Physics2D.gravity = new Vector2(0, -6 * gameSpeed);
    }
    public void NewGame()
    {
        if (showHelp)
        {
            showHelp = false;
            OpenHelp();
            return;
        }
        points = 0;
        pads = 0;
        pointNum.SetNumber(0);
        padNum.SetNumber(0);
        // A fresh copy of the full grid, because the spots taken last game were not returned when
        // GameOver destroyed their points.
        unusedSpots = new List<PointSpot>(pointSpots);
        // The first point appears one second of scaled time after the start.
        nextPointSpawn = Time.time + 1;
        ball = Instantiate(ballPrefab, new Vector3(0, 5, 0), Quaternion.identity).GetComponent<Ball>();
        // The ball appears at (0, 5) and starts falling 0.6 seconds later.
        StartCoroutine(ball.Spawn(0.6f));
        ChangeWindow(0);
        SetGameSpeed();
        gameActive = true;
    }
    private void Awake()
    {
        GameOverScreen.duid = SystemInfo.deviceUniqueIdentifier;
        // −1 leaves the frame rate to the platform default.
        Application.targetFrameRate = -1;
        i = this;

        extraButton.SetActive(true);
        colorButton.SetActive(false);

        windowList = new Window[] {
        new Window(windowInGame,this,false,0f),
        new Window(windowGameOver,this,true,0.167f),
        new Window(windowLeaderboard,this,true,0.167f),
        new Window(windowStart,this,false,0.25f),
        new Window(windowHelp,this,false,0.167f),
        new Window(windowExtras,this,false,0.167f),
        };
        // Corners of the main camera view in world units.
        boundsMin = Camera.main.ViewportToWorldPoint(Vector3.zero);
        boundsMax = Camera.main.ViewportToWorldPoint(Vector3.one);
        // Each wall is twice the half-extent plus 20, so the walls overlap past the corners; for
        // example, boundsMax.x 5 gives a length of 30.
        Vector3 horizontalWallScale = new Vector3(boundsMax.x * 2 + 20, 1, 1);
        Vector3 verticalWallScale = new Vector3(boundsMax.y * 2 + 20, 1, 1);
        boundsCol[0].localScale = horizontalWallScale;
        boundsCol[1].localScale = horizontalWallScale;
        boundsCol[2].localScale = verticalWallScale;
        boundsCol[3].localScale = verticalWallScale;
        // The walls sit on the top, bottom, right and left edges, in that order.
        boundsCol[0].position = new Vector3(0, boundsMax.y);
        boundsCol[1].position = new Vector3(0, boundsMin.y);
        boundsCol[2].position = new Vector3(boundsMax.x, 0);
        boundsCol[3].position = new Vector3(boundsMin.x, 0);
        // Half the visible width in two-unit steps, less a margin. For example, boundsMax.x 5.6
        // gives floor(2.8 − 0.5) = 2, so the columns run from −2 to 2. With seven rows from −2 to
        // 4, that is 5 × 7 = 35 spots, spaced 2 units apart.
        xPointSpots = Mathf.FloorToInt(Mathf.Abs(boundsMax.x * 0.5f) - 0.5f);
        pointSpots = new PointSpot[(xPointSpots * 2 + 1)* 7];
        int c = 0;
        for (int x = -xPointSpots; x <= xPointSpots; x++) {
            for (int y = -2; y <= 4; y++) {
                pointSpots[c] = new PointSpot(new Vector3(x * 2, y * 2));
                c++;
            }
        }
    }
    /// <summary>
    /// One grid cell that holds at most one Point. Occupy and Empty keep the shared unusedSpots
    /// list in step with what is on the board.
    /// </summary>
    public class PointSpot
    {
        public Vector2 pos;
        public Point point;

        public PointSpot(Vector2 pos)
        {
            this.pos = pos;
        }

        /// <summary>
        /// Refuses when the ball is near. Otherwise it creates the point, links the spot and the
        /// point to each other, and takes the spot out of the unused list.
        /// </summary>
        public bool Occupy(Vector2 ballPos)
        {
            if (DistanceCheck(ballPos))
            {
                return false;
            }
            GameObject obj = Instantiate(GameLogic.i.pointPrefab, pos, Quaternion.identity);
            Point newPoint = obj.GetComponent<Point>();
            newPoint.spot = this;
            point = newPoint;
            unusedSpots.Remove(this);
            return true;
        }

        public void Empty()
        {
            point = null;
            unusedSpots.Add(this);
        }

        /// <summary>
        /// The dot product of a vector with itself is its squared length, which avoids a square
        /// root. For example, an offset of (6, 5) gives 36 + 25 = 61 &lt; 64, so the spot is too
        /// close.
        /// </summary>
        public bool DistanceCheck(Vector2 pos)
        {
            pos -= this.pos;
            return (Vector2.Dot(pos, pos) < 8 * 8);
        }
    }

    /// <summary>
    /// Makes up to 16 random picks, and the same spot may come up again. If all are too near the
    /// ball, no point spawns until the next timer tick. Checking for an empty list first keeps the
    /// index from going out of range.
    /// </summary>
    public void SpawnPoint()
    {
        Vector2 ballPos = ball.transform.position;
        int tries = 16;
        if (unusedSpots.Count > 0)
            for (bool success = false; !success && tries > 0; tries--)
            {
                PointSpot spot = unusedSpots[Random.Range(0, unusedSpots.Count)];
                success = spot.Occupy(ballPos);
            }
    }

    public void AddPoint()
    {
        points++;
        SetGameSpeed();
        pointNum.SetNumber(points);
    }
    public void AddPad()
    {
        pads++;
        padNum.SetNumber(pads);
    }
    /// <summary>
    /// Wraps one window object. It runs its closing coroutine on the given MonoBehaviour, because a
    /// plain class cannot start coroutines.
    /// </summary>
    public class Window
    {
        public GameObject obj;
        public Animator anim;
        public MonoBehaviour monob;
        public Coroutine closeRoutine;
        public float closeTime;
        public bool allowAds;

        public Window(GameObject o, MonoBehaviour m, bool ad, float c = 0)
        {
            obj = o;
            anim = o.GetComponent<Animator>();
            monob = m;
            closeTime = c;
            allowAds = ad;
        }
        /// <summary>
        /// Stops a pending close first. Windows built with ad flags on, game over and leaderboard,
        /// show the banner; all others hide it.
        /// </summary>
        public void Open()
        {
            if (closeRoutine != null)
            {
                monob.StopCoroutine(closeRoutine);
                closeRoutine = null;
            }
            obj.SetActive(true);
            if (allowAds)
            {
                GameLogic.i.ads.ShowAd();
            }
            else
            {
                GameLogic.i.ads.HideAd();
            }
            if (anim)
            {
                anim.Play("enable");
            }
        }
        public void Close()
        {
            if (closeRoutine != null)
            {
                monob.StopCoroutine(closeRoutine);
            }
            // An active, animated window plays its closing animation and deactivates after
            // closeTime; otherwise it is switched off at once.
            if (obj.activeInHierarchy && anim)
            {
                anim.Play("disable");
                closeRoutine = monob.StartCoroutine(DelayDisable(obj, closeTime));
            }
            else
            {
                obj.SetActive(false);
            }
        }
    }
    void Update()
    {
        if (gameActive)
        {
            // The pointer in world space, used for every pad step this frame.
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Forgets a dragged pad that reports itself broken, so later presses and drags no
            // longer act on it.
            if (draggedPad && draggedPad.broken)
            {
                draggedPad = null;
            }
            // A new press breaks any pad still being drawn and starts a pad at the pointer with
            // its end at the same point. It also counts the pad.
            if (Input.GetMouseButtonDown(0))
            {
                if (draggedPad)
                {
                    draggedPad.Break();
                }
                draggedPad = Instantiate(padPrefab, mousePos, Quaternion.identity).GetComponent<Pad>();
                draggedPad.SetEndPos(mousePos);
                AddPad();
            }
            if (Input.GetMouseButton(0))
            {
                if (draggedPad != null)
                {
                    draggedPad.SetEndPos(mousePos);
                }
            }
            // On release, the old active pad breaks, so at most one released pad remains alongside
            // the one being drawn.
            if (Input.GetMouseButtonUp(0))
            {
                if (draggedPad)
                {
                    if (activePad)
                    {
                        activePad.Break();
                        activePad = null;
                    }
                    draggedPad.SetEndPos(mousePos);
                    activePad = draggedPad;
                    draggedPad = null;
                }
            }
            // Spots taken equal all spots minus unused ones. For example, 35 spots with 30 unused
            // means 5 taken, so a point spawns, and the next try comes two seconds later.
            if (nextPointSpawn <= Time.time && pointSpots.Length - unusedSpots.Count < 7)
            {
                nextPointSpawn = Time.time + 2;
                SpawnPoint();
            }
            // At 60 frames a second the factor is about 0.27, so the colour eases toward the
            // target over several frames.
            cam.backgroundColor = Color.Lerp(cam.backgroundColor, bgcolorActive, Time.deltaTime * 16);
        }
        else
        {
            cam.backgroundColor = Color.Lerp(cam.backgroundColor, bgcolorInActive, Time.deltaTime * 16);
        }
        // Any press, in game or not, starts closing an open error popup.
        if (Input.GetMouseButtonDown(0))
        {
            CloseError();
        }
    }
}
