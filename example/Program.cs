// The host's part: runs the engine's loop at 60 frames a second and reads the commands of
// ../shared/GAME.md from standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Android;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the one Scene that every command acts on. Time only moves when a command calls
/// PlayerLoop.Frame, and each call is one fixed step of 1/60 s.
/// </summary>
public class Host
{
    private Scene scene;

    public Host(Scene scene)
    {
        this.scene = scene;
    }

    public static void Main()
    {
        // When the quitting event fires, the whole process ends with exit code 0, so no later
        // input line is read.
        Application.quitting += () => Environment.Exit(0);
        Host host = new Host(new Scene());
        // Reads one command per line, in order, until ReadLine returns null at the end of input.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            host.Run(line);
        }
    }

    public void Run(string line)
    {
        // Text from the first '#' on is dropped. The rest is trimmed and split once at its first
        // space into the command and its argument text. For example, "down 540 960 # press"
        // becomes ["down", "540 960"].
        string[] words = line.Split('#')[0].Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            // A blank line, or a line that held only a '#' remark, does nothing.
            case "":
                break;
            case "wait":
                // Seconds become frames by rounding seconds × 60. "wait 0.5" runs 30 frames and
                // "wait 0.01" runs 1, while zero or a negative time runs none. A bare "wait"
                // passes empty text, which float.Parse rejects with a FormatException.
                for (int i = (int)Math.Round(Number(rest) * 60); i > 0; i--)
                {
                    PlayerLoop.Frame(1 / 60f);
                }
                break;
            case "down":
            case "drag":
            case "up":
                // The argument must be exactly two numbers separated by one space. With fewer,
                // xy[1] throws IndexOutOfRangeException.
                string[] xy = rest.Split(' ');
                Input.mousePosition = new Vector3(Number(xy[0]), Number(xy[1]));
                // "down" sets pressed and held, "drag" sets held only, and "up" sets released
                // only.
                Input.pressed = words[0] == "down";
                Input.held = words[0] != "up";
                Input.released = words[0] == "up";
                PlayerLoop.Frame(1 / 60f);
                // Pressed and released are cleared after the single frame, so each lasts exactly
                // one frame. Held stays set until an "up".
                Input.pressed = Input.released = false;
                break;
            case "button":
                Press(rest);
                break;
            case "type":
                if (!TouchScreenKeyboard.Close(rest))
                {
                    Console.WriteLine("no keyboard is open");
                }
                break;
            case "hit":
            case "wall":
            case "gem":
            case "fall":
                Contact(words[0]);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    private static float Number(string text)
    {
        // The invariant culture makes "0.5" parse with a dot whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A button's click: a public method without arguments on one of the scene's scripts.
    /// </summary>
    private void Press(string name)
    {
        // The name must be "Script.Method" with exactly one dot, and the Script part must be a key
        // of scene.scripts, which is a type name such as GameLogic. Any other shape leaves method
        // null.
        string[] parts = name.Split('.');
        MethodInfo method = null;
        if (parts.Length == 2 && scene.scripts.TryGetValue(parts[0], out MonoBehaviour script))
        {
            // Only a public method taking no parameters matches. Overloads that take arguments are
            // ignored.
            method = script.GetType().GetMethod(parts[1], Type.EmptyTypes);
        }
        if (method == null)
        {
            Console.WriteLine("no such button: " + name);
            return;
        }
        // DoNotWrapExceptions lets an exception thrown by the button's method surface as itself
        // rather than as a TargetInvocationException.
        method.Invoke(scene.scripts[parts[0]], BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    /// <summary>
    /// What the physics engine would report: a bounce mirrors the ball's velocity about the
    /// surface and ends in OnCollisionExit2D; a gem or the bottom zone is a trigger entered.
    /// </summary>
    private void Contact(string kind)
    {
        Ball ball = scene.game.ball;
        Collider2D ballCollider = ball ? ball.GetComponent<Collider2D>() : null;
        // The ball prefab's collider starts disabled, so every contact kind prints this until the
        // game enables it.
        if (!ballCollider || !ballCollider.enabled)
        {
            Console.WriteLine("no ball in play");
            return;
        }
        Vector2 p = ball.transform.position;
        if (kind == "fall")
        {
            // A fall only tells the bottom zone that the ball entered it. The ball's velocity is
            // left alone.
            scene.bottomZone.SendMessage("OnTriggerEnter2D", ballCollider);
            return;
        }
        if (kind == "gem")
        {
            // Takes the gem nearest the ball among those whose collider is enabled.
            Point gem = UnityEngine.Object.FindObjectsOfType<Point>().Where(g => g.collider.enabled)
                .OrderBy(g => Vector2.Distance(g.transform.position, p)).FirstOrDefault();
            if (gem)
            {
                gem.gameObject.SendMessage("OnTriggerEnter2D", ballCollider);
            }
            else
            {
                Console.WriteLine("no gem on the board");
            }
            return;
        }
        Collider2D surface;
        Vector2 normal;
        if (kind == "hit")
        {
            Pad pad = scene.game.activePad;
            surface = pad ? pad.line.GetComponent<Collider2D>() : null;
            if (!surface || !surface.enabled)
            {
                Console.WriteLine("no pad to hit");
                return;
            }
            // The normal is the pad's local up axis turned by its local rotation. For a pad turned
            // 90° about z, (0, 1) becomes (-1, 0).
            normal = pad.transform.localRotation * new Vector3(0, 1, 0);
        }
        else
        {
            // The nearest of the top, right and left walls.
            GameLogic game = scene.game;
            float top = game.boundsMax.y - p.y;
            float right = game.boundsMax.x - p.x;
            float left = p.x - game.boundsMin.x;
            // 0 is the top wall, chosen when it is strictly closer than both sides. Otherwise 2
            // (right) is chosen if right is closer, else 3 (left), matching the Top, Bottom,
            // Right, Left order of boundsCol. For bounds (-5, -10) to (5, 10) and a ball at (4,
            // 8), the distances are top 2, right 1 and left 9, so wall 2 wins. Index 1, the
            // bottom, is never picked.
            int wall = top < Math.Min(right, left) ? 0 : right < left ? 2 : 3;
            surface = game.boundsCol[wall].GetComponent<Collider2D>();
            // Each normal points into the play area.
            normal = wall == 0 ? new Vector2(0, -1) : new Vector2(wall == 2 ? -1 : 1, 0);
        }
        Vector2 velocity = ball.rigidbody.velocity;
        // Mirrors v as v − 2(v·n)n. With v = (3, 4) and n = (0, -1), v·n = -4 and the result is
        // (3, -4).
        ball.rigidbody.velocity = velocity - normal * (2 * Vector2.Dot(velocity, normal));
        // Only the exit message is sent, after the velocity is already mirrored, so the receiver
        // reads the bounced velocity.
        ball.gameObject.SendMessage("OnCollisionExit2D", new Collision2D { collider = surface });
    }

    /// <summary>
    /// What a player would see.
    /// </summary>
    private void Show()
    {
        GameLogic game = scene.game;
        // Lists the windows that exist and are active in the hierarchy, in the order Scene added
        // them.
        Console.WriteLine("windows: " + string.Join(", ", scene.windows.Where(w => w && w.activeInHierarchy).Select(w => w.name)));
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.IsActive() && !string.IsNullOrEmpty(t.text)))
        {
            // Line breaks print as " | ". A text's colour is appended only when it is not exactly
            // white.
            Console.WriteLine("  " + text.gameObject.name + ": " + text.text.Replace("\n", " | ") + (text.color.Equals(Color.white) ? "" : " " + text.color));
        }
        // Lists only images that are active, tinted away from white and not fully transparent.
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.IsActive() && !i.color.Equals(Color.white) && i.color.a > 0))
        {
            Console.WriteLine("  " + image.gameObject.name + " colour: " + image.color);
        }
        // The cast to Vector2 prints the position with two decimals and drops z.
        Console.WriteLine(game.ball ? "ball: " + (Vector2)game.ball.transform.position + " velocity " + game.ball.rigidbody.velocity : "ball: none");
        Console.WriteLine("pads: " + UnityEngine.Object.FindObjectsOfType<Pad>().Length + ", gems: " + UnityEngine.Object.FindObjectsOfType<Point>().Length);
        Console.WriteLine("background: " + game.cam.backgroundColor);
        // The flag is static, so it reflects the last show or hide by any banner client.
        Console.WriteLine("banner: " + (AndroidBannerClient.shown ? "shown" : "hidden"));
    }
}
