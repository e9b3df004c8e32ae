// The start: a console host that does Unity's part. It loads scene 0, runs the frames and turns
// typed commands into clicks, joystick touches and contacts; `show` prints the screen.
using System;
using System.Globalization;
using System.Linq;
using Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Holds every step of the console host in static state, so commands must run one after another on
/// one thread.
/// </summary>
public static class Host
{
    /// <summary>
    /// Set by the sceneLoaded handler; Frame clears it before a frame and reads it after, to learn
    /// whether a scene loaded during that frame.
    /// </summary>
    static bool loaded;

    static Host()
    {
        // The handler is added once, when the class is first used, so it is in place before Start
        // loads the first scene.
        SceneManager.sceneLoaded += (scene, mode) => loaded = true;
    }

    public static void Main(string[] args)
    {
        // "--seed N" counts only as the first two arguments, and N must be an integer or int.Parse
        // throws; without it the tick count seeds the run, so runs differ.
        int seed = args.Length > 1 && args[0] == "--seed" ? int.Parse(args[1]) : Environment.TickCount;
        Start(seed);
        string line;
        // Stops at end of input, when ReadLine gives null, or when Do returns false on "quit".
        while ((line = Console.ReadLine()) != null && Do(line))
        {
        }
    }

    /// <summary>Loads scene 0 and runs its first frame, and that of the menu it opens.</summary>
    public static void Start(int seed)
    {
        Engine.Reset();
        // Seeds Unity's random generator before any scene is built, so the same seed repeats the
        // same draws for the same commands.
        UnityEngine.Random.InitState(seed);
        // Registers the scene builders before the load that asks for scene 0.
        Scenes.Register();
        Engine.LoadScene(0);
        // A single Frame call also covers a scene that loads another one during its first frame.
        Frame();
    }

    /// <summary>Runs a frame, and the next one too when a scene loaded at its end: Unity starts a new scene before it draws.</summary>
    static void Frame()
    {
        // Cleared first so the flag only reflects loads made during this frame.
        loaded = false;
        Engine.Frame();
        // At most one extra frame runs, so a load made during that second frame gets no extra
        // frame of its own.
        if (loaded) Engine.Frame();
    }

    /// <summary>Runs one command; false on quit.</summary>
    public static bool Do(string line)
    {
        // Empty entries are dropped, so "press  No  ads" gives the words press, No and ads, and
        // rest becomes "No ads".
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line does nothing and runs no frame.
        if (words.Length == 0) return true;
        var rest = string.Join(" ", words.Skip(1));
        // Looked up on every command because loading a scene replaces the objects; it is null
        // where no Joystick exists.
        var joystick = UnityEngine.Object.FindObjectOfType<Joystick>();
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                // Runs Round(S / frameTime) frames: with a frameTime of 0.02, "wait 1" runs 50
                // frames. A non-number gives 0 frames, and the final Frame below is skipped.
                for (int i = 0; i < Math.Round(Number(rest) / Engine.frameTime); i++) Frame();
                return true;
            case "show":
                // Returns before the closing Frame, so printing never moves time on.
                Show();
                return true;
            case "press":
                // Names match without regard to case; only on-screen buttons count, and when
                // several share a name the first one found wins.
                var button = Visible<Button>().FirstOrDefault(b => string.Equals(b.name, rest, StringComparison.OrdinalIgnoreCase));
                // Say returns true, so an error prints and the loop goes on with no frame.
                if (button == null) return Say("no button \"" + rest + "\" on screen");
                button.onClick.Invoke();
                break;
            case "touch":
            case "drag":
            case "release":
                if (joystick == null) return Say("no joystick here");
                if (words[0] == "touch") joystick.OnPointerDown();
                else if (words[0] == "release") joystick.OnPointerUp();
                else if (words.Length == 3) joystick.OnDrag(new Vector2(Number(words[1]), Number(words[2])) * joystick.MovementRange);
                else return Say("drag X Y: the joystick's offset, -1..1 each");
                break;
            case "hit":
                // Every path through Hit and Touch returns true, so each hit command is followed
                // by a frame.
                if (!Hit(words.Skip(1).ToArray())) return true;
                break;
            default:
                return Say("unknown command \"" + words[0] + "\"; commands: wait S, press LABEL, touch, drag X Y, release, hit TARGET [X Y], hit A B [SPEED], show, quit");
        }
        // One frame after press, touch, drag, release or hit lets the scripts react to the input.
        Frame();
        return true;
    }

    static bool Hit(string[] args)
    {
        float x;
        if (args.Length == 0) return Say("hit TARGET [X Y] or hit A B [SPEED]");
        var target = Find(args[0]);
        // One argument, or three with a number second, is the single-target form: "hit enemy1 2 3"
        // moves a shot to (2, 3). "hit player enemy1 5" fails that parse and takes the two-object
        // form.
        if (args.Length == 1 || args.Length == 3 && float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
        {
            if (target == null) return Say("no target \"" + args[0] + "\"");
            // Without X and Y the contact point is the target's own position.
            var point = args.Length == 3 ? new Vector2(Number(args[1]), Number(args[2])) : (Vector2)target.transform.position;
            // Takes the last body in flight that is not set to ignore collisions with the target.
            var shot = Projectiles().LastOrDefault(p => !Physics2D.GetIgnoreCollision(p.GetComponent<Collider2D>(), target));
            if (shot == null) return Say("nothing in flight can touch " + args[0]);
            // The shot is moved to the contact point first, so it sits where the contact is
            // reported.
            shot.transform.position = point;
            return Touch(shot.GetComponent<Collider2D>(), target, point, shot.velocity);
        }
        var other = Find(args[1]);
        if (target == null || other == null) return Say("no target \"" + (target == null ? args[0] : args[1]) + "\"");
        // Pushes A toward B: A at (0,0), B at (3,4) and SPEED 10 gives a direction of (0.6, 0.8)
        // and a velocity of (6, 8).
        var direction = ((Vector2)other.transform.position - (Vector2)target.transform.position).normalized;
        return Touch(target, other, target.transform.position, direction * (args.Length > 2 ? Number(args[2]) : 1f));
    }

    static bool Touch(Collider2D a, Collider2D b, Vector2 point, Vector2 velocity)
    {
        // When Physics2D.Touch returns false the reason is printed, and both paths return true.
        return Physics2D.Touch(a, b, point, velocity) || Say("no contact: a collider is off or the pair is ignored");
    }

    /// <summary>player, enemy1, enemy2 ..., platform1 ..., heart, or an object's name; then /Part.</summary>
    static Collider2D Find(string name)
    {
        // The first segment picks the object; each following one walks down a child, as in
        // "enemy2/Head".
        var path = name.Split('/');
        var figures = UnityEngine.Object.FindObjectsOfType<StickMan>();
        GameObject found;
        // Enemies are counted from 1 in the order FindObjectsOfType gives, the same order Show
        // uses, so "enemy2" names the figure Show printed as enemy2.
        if (path[0] == "player") found = figures.FirstOrDefault(f => f.CompareTag("Player"))?.gameObject;
        else if (path[0].StartsWith("enemy")) found = Nth(figures.Where(f => f.CompareTag("Enemy")), path[0].Substring(5));
        else if (path[0].StartsWith("platform")) found = Nth(Visible<Collider2D>().Where(c => c.name == "Platform(Clone)"), path[0].Substring(8));
        else if (path[0] == "heart") found = UnityEngine.Object.FindObjectOfType<Heart>()?.gameObject;
        else found = GameObject.Find(path[0]);
        // The null-conditional steps make a missing part give null instead of throwing.
        foreach (var part in path.Skip(1)) found = found?.transform.Find(part)?.gameObject;
        if (found == null) return null;
        // Figure roots carry no Collider2D, so a figure falls back to its child "Body".
        return found.GetComponent<Collider2D>() ?? found.transform.Find("Body")?.GetComponent<Collider2D>();
    }

    static GameObject Nth(System.Collections.Generic.IEnumerable<Component> list, string number)
    {
        int n;
        // A name with no number, such as "enemy", fails the parse and gives null; a number of 0 or
        // below skips nothing and gives the first.
        return int.TryParse(number, out n) ? list.Skip(n - 1).FirstOrDefault()?.gameObject : null;
    }

    /// <summary>Bodies in flight: dynamic, moving, with a live collider, and not a figure's part.</summary>
    static Rigidbody2D[] Projectiles()
    {
        // Excludes StickPart bodies, since figure heads and bodies are also dynamic bodies with
        // colliders.
        return UnityEngine.Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.bodyType == RigidbodyType2D.Dynamic && b.velocity.magnitude > 0
            && b.GetComponent<Collider2D>() && b.GetComponent<Collider2D>().enabled && b.GetComponent<StickPart>() == null).ToArray();
    }

    static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name + ", time scale " + Time.timeScale);
        var background = BackgroundManager.Instance;
        // Lists only the backgrounds active in the hierarchy, normally the one chosen style.
        if (background) Console.WriteLine("  background: " + string.Join(" | ", background.backgrounds.Where(b => b.activeInHierarchy).Select(b => b.name)));
        foreach (var text in Visible<Text>()) Console.WriteLine("  " + text.name + ": " + text.text + " (" + Name(text.color) + ")");
        foreach (var image in Visible<Image>()) Console.WriteLine("  " + image.name + " fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
        Console.WriteLine("  buttons: " + string.Join(" | ", Visible<Button>().Select(b => b.name)));
        var figures = UnityEngine.Object.FindObjectsOfType<StickMan>();
        int enemy = 0;
        foreach (var f in figures)
        {
            // Every figure not tagged Player is numbered as an enemy, matching the names Find
            // accepts.
            var name = f.CompareTag("Player") ? "player" : "enemy" + ++enemy;
            Console.WriteLine("  " + name + " HP " + f.curHP + "/" + f.maxHP + (f.dead ? " dead" : ""));
        }
        var heart = UnityEngine.Object.FindObjectOfType<Heart>();
        if (heart) Console.WriteLine("  heart at " + (Vector2)heart.transform.position);
        foreach (var p in Projectiles()) Console.WriteLine("  " + p.name + " at " + (Vector2)p.transform.position + " flying " + p.velocity);
    }

    static string Name(Color color)
    {
        // Colours other than exact white or black are printed by Color.ToString.
        return color.Equals(Color.white) ? "white" : color.Equals(Color.black) ? "black" : color.ToString();
    }

    /// <summary>Active objects of a type; UI ones only while they lie on the screen.</summary>
    static T[] Visible<T>() where T : Component
    {
        // Objects without a RectTransform always pass; UI objects pass only while their position
        // is on screen, so panels parked off screen and their buttons are skipped.
        return UnityEngine.Object.FindObjectsOfType<T>().Where(c => !(c.transform is RectTransform) || OnScreen(c.transform.position)).ToArray();
    }

    static bool OnScreen(Vector3 p)
    {
        // Edges count as on screen: x from 0 to Screen.width inclusive.
        return p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
    }

    static float Number(string text)
    {
        float value;
        // Parsed with the invariant culture, so "0.5" works on any machine; text that is not a
        // number reads as 0.
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
    }

    static bool Say(string message)
    {
        Console.WriteLine(message);
        // Always true, so callers can return it and keep the command loop running.
        return true;
    }
}
