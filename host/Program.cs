// The host: does the Unity player's part on the engine stand-in. It loads the scenes, runs a frame
// of 0.02 s after each command read from standard input, hands the player's taps to the game and
// prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Every input line advances the game clock by exactly this much; wait turns its seconds into a
    /// count of these frames.
    /// </summary>
    public const float FrameTime = 0.02f;
    /// <summary>
    /// Objects currently pressed by the finger. The first drag on an object is its pointer-down,
    /// and later drags on it are moves. A release takes it out again, so the next drag after a
    /// release presses anew.
    /// </summary>
    static readonly HashSet<GameObject> held = new HashSet<GameObject>();

    /// <summary>
    /// The scenes must be registered before LoadScene names the loading scene. The loop stops at
    /// end of input, or as soon as Engine.quit is set between commands.
    /// </summary>
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("loading");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Run(line);
    }

    // Carries out one command, then runs one frame.
    public static void Run(string line)
    {
        // A blank line gives no words, so it skips the command and only runs the frame.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length > 0)
        {
            // A missing object name makes the target null and throws NullReferenceException. A
            // missing word throws IndexOutOfRangeException, a bad number FormatException, and an
            // unknown key name ArgumentException from Enum.Parse. Each of these prints "? " and
            // the line instead of ending the program.
            try { Command(words, line); }
            catch (Exception e) when (e is NullReferenceException || e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("? " + line);
            }
        }
        // The frame runs after rejected and empty commands too, so each line read costs 0.02 s of
        // game time.
        Engine.Frame(FrameTime);
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Command(string[] words, string line)
    {
        // GameObject.Find returns null for an unknown name or an object that is inactive in the
        // hierarchy. A command that then uses the target falls into the catch above.
        GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
        switch (words[0])
        {
            case "wait":
                // Run adds one frame of its own, so this loop runs one fewer. For example, "wait
                // 0.1" gives 0.1 / 0.02 = 5, the loop runs 4 frames, and 5 frames pass in all. Any
                // wait under 0.01 s rounds to 0 and runs only Run's frame.
                for (int i = 1; i < Math.Round(Number(words[1]) / FrameTime); i++)
                    Engine.Frame(FrameTime);
                break;
            case "click":
                Button button = target.GetComponent<Button>();
                // A disabled Button prints a refusal instead of calling its listeners.
                if (button.enabled) button.onClick.Invoke();
                else Console.WriteLine(words[1] + " does not respond");
                break;
            case "slide":
                target.GetComponent<Slider>().value = Number(words[2]);
                break;
            case "drag":
                var rt = (RectTransform)target.transform;
                // The two numbers are offsets from the object's position in half-widths and
                // half-heights. With "drag backImg 1 1" the point lands (w/2, h/2) away.
                // VirtualJoystick divides that back to (1, 1), then clamps it to length 1, giving
                // about (0.707, 0.707).
                var data = new PointerEventData { position = (Vector2)rt.position + new Vector2(Number(words[2]) * rt.rect.width / 2, Number(words[3]) * rt.rect.height / 2) };
                if (held.Add(target))
                    foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
                else
                    foreach (IDragHandler h in target.GetComponents<IDragHandler>()) h.OnDrag(data);
                break;
            case "release":
                held.Remove(target);
                foreach (IPointerUpHandler h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(new PointerEventData());
                break;
            case "key":
                // The key is queued for the next frame, which is the one Run starts right after
                // this command, so the game sees it up in that frame only.
                Engine.ReleaseKey(Enum.Parse<KeyCode>(words[1]));
                break;
            case "send":
                // As an Android plug-in calls into the game; "quoted words" make one argument.
                string[] args = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Skip(3).Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
                // With no argument or one, SendMessage gets that string or null. With more, each
                // MonoBehaviour on the target runs its first public method of that name whose
                // parameter count matches, and the strings are passed as they are.
                if (args.Length <= 1) target.SendMessage(words[2], args.FirstOrDefault());
                else
                    foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>())
                        b.GetType().GetMethods().FirstOrDefault(m => m.Name == words[2] && m.GetParameters().Length == args.Length)?.Invoke(b, args);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("? " + line);
                break;
        }
    }

    // Prints the camera, then every object active in the hierarchy that shows something.
    static void Show()
    {
        // The loading scene has no camera, so this line is skipped there.
        GameObject camera = GameObject.Find("camera");
        if (camera != null)
            Console.WriteLine("camera " + camera.transform.position + " rotation " + camera.transform.rotation.eulerAngles);
        // Consecutive enabled SpriteRenderers with the same name and colour print as one line. A
        // single one prints as "name at position colour". Several print as "key xN from min to
        // max", where min and max are the smallest and largest x, y and z taken separately. Flush
        // prints the group in progress and starts an empty one.
        string group = null, key = null;
        int count = 0;
        Vector3 from = Vector3.zero, to = Vector3.zero;
        void Flush()
        {
            if (count > 1) Console.WriteLine(key + " x" + count + " from " + from + " to " + to);
            else if (count == 1) Console.WriteLine(group);
            count = 0;
        }
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            foreach (Component c in root.transform.GetComponentsInChildren<Component>(false))
            {
                string name = c.gameObject.name;
                if (c is SpriteRenderer r && r.enabled)
                {
                    Vector3 p = r.transform.position;
                    string colour = Colour(r.color);
                    // The key joins name and colour without a separator, so only an unbroken run
                    // of matching renderers extends a group; any other renderer starts a new one.
                    if (count > 0 && key == name + colour)
                    {
                        count++;
                        from = new Vector3(Math.Min(from.x, p.x), Math.Min(from.y, p.y), Math.Min(from.z, p.z));
                        to = new Vector3(Math.Max(to.x, p.x), Math.Max(to.y, p.y), Math.Max(to.z, p.z));
                    }
                    else { Flush(); group = name + " at " + p + colour; key = name + colour; count = 1; from = to = p; }
                    continue;
                }
                // Flushing before a Text or Image prints the pending group first, which keeps the
                // output in hierarchy order.
                if (c is Text text) { Flush(); Console.WriteLine(name + ": " + text.text); }
                if (c is Image image)
                {
                    Flush();
                    Vector2 at = ((RectTransform)image.transform).anchoredPosition;
                    // Turned: its rotation differs from its parent's by more than rounding.
                    bool turned = Math.Abs(image.transform.localRotation.w) < 0.999999f;
                    // A fill below 1 is shown as a truncated percent, for example 0.456 prints
                    // "45%". The anchored position appears only when it is not at the anchors'
                    // origin.
                    Console.WriteLine(name + " [" + image.sprite?.name + "]" + (image.fillAmount < 1 ? " " + (int)(image.fillAmount * 100) + "%" : "")
                        + Colour(image.color) + (at.x != 0 || at.y != 0 ? " at " + at : "")
                        + (turned ? " turned " + Math.Round(image.transform.rotation.eulerAngles.z) % 360 : ""));
                }
            }
        Flush();
    }

    /// <summary>
    /// White prints nothing, so only tinted renderers and images carry a colour suffix.
    /// </summary>
    static string Colour(Color color) => color == Color.white ? "" : " #" + SFun.ColorToHex(color);
}
