// The player, doing Unity's part: it keeps PlayerPrefs in the file given by --prefs (in memory without
// it), builds the Splash scene (which loads Fly), then runs the commands read from standard input, one
// a line, until the input ends or says quit, and saves PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Weltavex.Player
{
    /// <summary>
    /// All members are static; Main is the only caller of Run, and Run reaches every other helper
    /// below, so the command loop is the one entry point.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed for an unknown command word, and also for any command whose words are too few or
        /// whose numbers do not parse, because Main answers IndexOutOfRangeException and
        /// FormatException with this text.
        /// </summary>
        const string Usage = "commands: wait S | click PATH | set PATH V | drag PATH X Y | swipe left|right|up|down"
                             + " | touch LY RY | release | tilt X Y | show PATH | state | quit";

        public static void Main(string[] args)
        {
            // Set before anything is parsed or printed, so floats and vectors that State and Show
            // turn into text use a dot as the decimal separator whatever the machine's locale is.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // The value is the word right after --prefs; a --prefs that is the last argument has
            // no value and is treated like no flag at all, leaving FilePath null.
            int i = Array.IndexOf(args, "--prefs");
            PlayerPrefs.FilePath = i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
            // Registration comes first because LoadScene finds each scene by the name that
            // Register maps to a builder.
            Scenes.Register();
            SceneManager.LoadScene("Splash");
            string line;
            // Trim lets a quit with surrounding spaces end the loop, but a line such as "quit now"
            // goes to Run, whose default case prints the usage.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                // A null separator array splits on any whitespace, and RemoveEmptyEntries drops
                // the empty pieces that runs of it would leave, so "click   A/B" gives exactly two
                // words.
                string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                // Blank lines and lines whose first word starts with # are skipped as comments in
                // the command stream.
                if (a.Length == 0 || a[0].StartsWith("#")) continue;
                // A missing word shows up as IndexOutOfRangeException (for example a[1] on a
                // one-word line), and a bad number or swipe direction as FormatException, so both
                // print the usage; any other exception is printed whole and the loop carries on
                // with the next line.
                try { Run(a); }
                catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) { Console.WriteLine(Usage); }
                catch (Exception e) { Console.WriteLine("error: " + e); }
            }
            // Reached once the input ends or says quit, so prefs are written a single time after
            // the last command.
            PlayerPrefs.Save();
        }

        static void Run(string[] a)
        {
            switch (a[0])
            {
                // wait hands its one number, S in the usage, to Engine.Run.
                case "wait": Engine.Run(F(a[1])); break;
                // The second argument to Report says how many trailing words are values rather
                // than path: none for click, one for set (the slider value, the last word) and two
                // for drag (x then y). For example "drag Canvas/ColorSettingWidget/Value/MinHandle
                // 10 0" finds MinHandle and drags it by (10, 0).
                case "click": Report(a, 0, go => UIInput.Click(go)); break;
                case "set": Report(a, 1, go => UIInput.SetSlider(go, F(a[^1]))); break;
                case "drag": Report(a, 2, go => UIInput.Drag(go, new Vector2(F(a[^2]), F(a[^1])))); break;
                case "swipe": Swipe(a[1]); break;
                case "touch":
                    // Finger 0 goes at a quarter of the screen width and finger 1 at three
                    // quarters, one on each half; LY and RY give their heights in pixels. release
                    // lifts both.
                    Input.SetFinger(0, new Vector2(Screen.width / 4f, F(a[1])));
                    Input.SetFinger(1, new Vector2(3f * Screen.width / 4f, F(a[2])));
                    break;
                case "release": Input.LiftAll(); break;
                // Only x and y of the acceleration come from the command; z is always 0.
                case "tilt": Input.SetAcceleration(new Vector3(F(a[1]), F(a[2]), 0f)); break;
                case "show":
                    // show keeps no trailing numbers, so every word after the command is the path;
                    // the object and its whole subtree are printed.
                    GameObject go = Find(Path(a, 0));
                    if (go == null) Console.WriteLine("nothing at " + Path(a, 0));
                    else Show(go.transform, 0);
                    break;
                case "state": State(); break;
                default: Console.WriteLine(Usage); break;
            }
        }

        /// <summary>
        /// Parses with the invariant culture; text that is not a number throws FormatException,
        /// which Main turns into the usage.
        /// </summary>
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        // The path is every word after the command but the last `numbers` ones (names may hold spaces).
        static string Path(string[] a, int numbers)
        {
            // At least one path word must remain after the command and its values: "set Slider"
            // has 2 words, fewer than 2 + 1, and throws. With "set
            // Canvas/SettingWidget/Sensitivity 1.5" the path is Take(3 - 1 - 1 = 1) word after
            // "set".
            if (a.Length < 2 + numbers) throw new FormatException();
            return string.Join(" ", a.Skip(1).Take(a.Length - 1 - numbers));
        }

        /// <summary>
        /// Shared by click, set and drag: deliver returns false when the input helper could not
        /// reach a control, which is reported as a line of output rather than thrown.
        /// </summary>
        static void Report(string[] a, int numbers, Func<GameObject, bool> deliver)
        {
            string path = Path(a, numbers);
            GameObject go = Find(path);
            if (go == null) Console.WriteLine("nothing at " + path);
            else if (!deliver(go)) Console.WriteLine(a[0] + " did not reach a control at " + path + " (inactive, hidden or not interactable)");
        }

        // Engine.FindPath, plus "name#N" for the N-th (from 1) of same-named children.
        static GameObject Find(string path)
        {
            // A path with no # goes straight to Engine.FindPath; only paths holding # are walked
            // here, one slash-separated segment at a time.
            if (!path.Contains('#')) return Engine.FindPath(path);
            Transform t = null;
            foreach (string part in path.Split('/'))
            {
                // A suffix counts only when the text after the last # parses as an integer:
                // "MusicRow(Clone)#2" gives the name MusicRow(Clone) and n 2. A failed TryParse
                // leaves n 0, and a part without # keeps n 1 because TryParse is never called.
                int k = part.LastIndexOf('#'), n = 1;
                string name = k >= 0 && int.TryParse(part.Substring(k + 1), out n) ? part.Substring(0, k) : part;
                // The first segment is matched among Engine.Roots, each later one only among the
                // direct children of the previous match.
                IEnumerable<Transform> pool = t == null
                    ? Engine.Roots.Select(g => g.transform)
                    : Enumerable.Range(0, t.childCount).Select(t.GetChild);
                // Skip picks the N-th same-named match in child order; #0, a negative count or an
                // unparsed suffix (n 0) all act as #1 through Math.Max.
                t = pool.Where(c => c.name == name).Skip(Math.Max(n, 1) - 1).FirstOrDefault();
                // A segment with no match, including a count past the last copy such as #4 among
                // three rows, ends the search with null, which callers report as "nothing at".
                if (t == null) return null;
            }
            return t.gameObject;
        }

        // One finger from the screen centre, 400 px in the direction over four frames, then lifted.
        static void Swipe(string dir)
        {
            // Any word other than the four directions throws FormatException, so Main prints the
            // usage.
            Vector2 d = dir == "left" ? new Vector2(-1f, 0f) : dir == "right" ? new Vector2(1f, 0f)
                : dir == "up" ? new Vector2(0f, 1f) : dir == "down" ? new Vector2(0f, -1f) : throw new FormatException();
            var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            // k runs 0 to 4, putting finger 2 at 0, 100, 200, 300 and 400 px from the centre along
            // the direction, with an Engine.Step after each placement so every position gets a
            // frame of its own.
            for (int k = 0; k <= 4; k++)
            {
                Input.SetFinger(2, centre + d * (100f * k));
                Engine.Step();
            }
            // Finger 2 is a different index from touch's fingers 0 and 1, so the swipe moves and
            // lifts only its own finger; the last Step lets the lift itself be processed.
            Input.LiftFinger(2);
            Engine.Step();
        }

        /// <summary>
        /// Prints one line per object, indented two spaces per depth, then recurses into the
        /// children in order. activeSelf is the object's own flag, so a child can print [on] under
        /// an inactive parent.
        /// </summary>
        static void Show(Transform t, int depth)
        {
            var sb = new StringBuilder(new string(' ', depth * 2)).Append(t.name).Append(t.gameObject.activeSelf ? " [on]" : " [off]");
            var cg = t.GetComponent<CanvasGroup>();
            // "0.##" prints at most two decimals and drops trailing zeros: an alpha of 1 prints as
            // 1 and 0.5 as 0.5.
            if (cg != null) sb.Append(" alpha=").Append(cg.alpha.ToString("0.##"));
            var text = t.GetComponent<Text>();
            // Newlines are escaped so that every object still takes exactly one output line.
            if (text != null) sb.Append(" text=\"").Append(text.text.Replace("\n", "\\n")).Append('"');
            var toggle = t.GetComponent<Toggle>();
            if (toggle != null) sb.Append(" isOn=").Append(toggle.isOn);
            var slider = t.GetComponent<Slider>();
            if (slider != null) sb.Append(" value=").Append(slider.value.ToString("0.##"));
            var button = t.GetComponent<Button>();
            if (button != null) sb.Append(" interactable=").Append(button.interactable);
            Console.WriteLine(sb);
            for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1);
        }

        /// <summary>
        /// Prints one line of global status, using - for the track when no music is playing and for
        /// the plane when no PlaneController exists.
        /// </summary>
        static void State()
        {
            string track = "-";
            // With no AudioManager an empty array stands in, so the length check skips the track
            // lookup. Otherwise the track shows the name of the musicArr entry whose clip the
            // first source plays, or the clip's own name when no entry holds it.
            AudioSource[] sources = AudioManager.Instance != null ? AudioManager.Instance.GetComponents<AudioSource>() : new AudioSource[0];
            // The first source AudioManager adds plays the flights' music.
            if (sources.Length > 0 && sources[0].isPlaying)
                track = AudioManager.Instance.musicArr.FirstOrDefault(m => m.clip == sources[0].clip)?.name ?? sources[0].clip.name;
            // The plane's world position in Vector3's default text form.
            string plane = PlaneController.Instance != null ? PlaneController.Instance.transform.position.ToString() : "-";
            // Voyage and SingleVoyage print with two decimals and a km unit; the other values use
            // their default text.
            Console.WriteLine("status=" + GameManager.CurrStatus + " type=" + GameManager.CurrGameType + " score=" + GameManager.Score
                              + " voyage=" + GameManager.Voyage.ToString("0.00") + "km single=" + GameManager.SingleVoyage.ToString("0.00")
                              + "km theme=" + RenderManager.CurrTheme + " colour=" + RenderManager.CurrColor + " plane=" + plane
                              + " track=" + track);
        }
    }
}
