/*
 * Drives the engine from text commands. Start registers the scene builders the first time it runs,
 * clears any quit request, loads a scene and runs one frame. Run then splits each command line
 * into words and maps the first word to frames, key presses, taps, camera moves, tracking changes,
 * virtual button presses or a printed report from Show. Every command runs inside one try block,
 * so a bad argument or a missing object prints a message instead of ending the input loop.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// The host's part of the engine: it registers the scenes in build order, builds and loads them,
/// runs frames and turns typed commands into input, tracking and camera moves.
/// </summary>
public static class Host
{
    /// <summary>
    /// Registration happens only once, so calling Start again reloads a scene without adding the
    /// scenes a second time.
    /// </summary>
    static bool registered;

    /// <summary>
    /// Registers the scenes once, loads SCENE, or the first in build order, and runs its first
    /// frame, so its Awake and Start have run before the first command, as in the engine.
    /// </summary>
    public static void Start(string scene)
    {
        if (!registered)
        {
            Engine.AddScene("Vuforia-1-About", TitleScenes.About);
            Engine.AddScene("Vuforia-2-Loading", TitleScenes.Loading);
            Engine.AddScene("Snake", SnakeScene.Build);
            Engine.AddScene("ExternalSnake", ExternalSnakeScene.Build);
            Engine.AddScene("InvertedSnake", InvertedSnakeScene.Build);
            registered = true;
        }
        // A quit left over from an earlier run is cleared; otherwise Wait and the input loop would
        // stop at once.
        Engine.QuitRequested = false;
        // A null name loads the first scene in build order, which is the About scene here.
        Engine.LoadScene(scene ?? Engine.SceneNames.First());
        Engine.Frame();
    }

    /// <summary>Runs one command line; what fails is said and the run goes on.</summary>
    public static void Run(string line)
    {
        // Splitting on spaces and tabs and dropping empty words makes blank lines and extra
        // spacing harmless. rest is the remaining words joined by single spaces, so "look Snake
        // Head" searches for "Snake Head".
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        string rest = string.Join(" ", words.Skip(1));
        try
        {
            // Missing words, bad numbers, unknown key names and objects that Find does not return
            // all end in an exception, which is caught below.
            switch (words[0])
            {
                case "wait":
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "key":
                    // Key names are matched without regard to case, so "key space" and "key Space"
                    // press the same key.
                    Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    break;
                case "tap":
                    Engine.Tap();
                    break;
                case "look":
                    // Exactly three words after look are read as a point, as in "look 0 1 0". Any
                    // other word count is taken as an object name and looked up with Find.
                    LookAt(words.Length == 4 ? Point(words) : GameObject.Find(rest).transform.position);
                    break;
                case "camera":
                    Camera.main.transform.position = Point(words);
                    // After moving, the camera is turned back toward the tracked cube.
                    LookAt(MergeMultiTarget.instance.transform.position);
                    break;
                case "found":
                case "lost":
                    MergeMultiTarget.instance.SetTracking(words[0] == "found");
                    break;
                case "press":
                case "release":
                    // Every active object with a virtual button gets the press or release, not
                    // just the first one found.
                    foreach (GameObject g in Engine.SceneObjects.Where(g => g.activeInHierarchy))
                    {
                        VirtualButtonBehaviour button = g.GetComponent<VirtualButtonBehaviour>();
                        if (button == null) continue;
                        if (words[0] == "press") button.Press();
                        else button.Release();
                    }
                    break;
                case "show":
                    Console.Write(Show(rest));
                    break;
                default:
                    Console.WriteLine("Unknown command: " + line);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("Command failed: " + line + ": " + e.Message);
        }
    }

    /// <summary>Runs frames for that many seconds, 30 a second, until the game quits.</summary>
    public static void Wait(float seconds)
    {
        // Rounds to the nearest whole frame: at 30 frames a second, "wait 0.5" runs 15 frames and
        // "wait 0" runs none.
        int frames = (int)Math.Round(seconds * Engine.FramesPerSecond);
        for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Frame();
    }

    static Vector3 Point(string[] words) => new Vector3(
        float.Parse(words[1], CultureInfo.InvariantCulture),
        float.Parse(words[2], CultureInfo.InvariantCulture),
        float.Parse(words[3], CultureInfo.InvariantCulture));

    static void LookAt(Vector3 point)
    {
        Transform eye = Camera.main.transform;
        // Turns the main camera toward the point with world up, without moving it.
        eye.rotation = Quaternion.LookRotation(point - eye.position, Vector3.up);
    }

    /// <summary>Active objects whose name contains the text, with what the game set on them.</summary>
    public static string Show(string text)
    {
        StringBuilder shown = new StringBuilder();
        // Matching is by case-sensitive substring, so an empty text lists every active object.
        foreach (GameObject g in Engine.SceneObjects.Where(g => g.activeInHierarchy && g.name.Contains(text)))
        {
            shown.Append(g.name + " " + g.transform.position.ToString("F2") + " rotation " + g.transform.eulerAngles.ToString("F0"));
            if (g.GetComponent<Text>() is Text label) shown.Append(" text \"" + label.text + "\"");
            if (g.GetComponent<Image>() is Image image) shown.Append(" fill " + image.fillAmount.ToString("F2", CultureInfo.InvariantCulture));
            if (g.GetComponent<AudioSource>() is AudioSource audio)
            {
                shown.Append(" audio " + (audio.isPlaying ? "playing" : "stopped") + " pitch " + audio.pitch.ToString("F2", CultureInfo.InvariantCulture));
                // Lists at most the last three clips. With fewer played, Skip gets a negative
                // count and keeps them all, and a null clip prints as an empty name.
                if (audio.played.Count > 0) shown.Append(" played " + string.Join(", ", audio.played.Skip(audio.played.Count - 3).Select(clip => clip?.name)));
            }
            if (g.GetComponent<ParticleSystem>() is ParticleSystem particles) shown.Append(" particles " + particles.particleCount);
            if (g.GetComponent<Renderer>() is Renderer renderer && renderer.sharedMaterial != null)
            {
                shown.Append((renderer.enabled ? " shown " : " hidden ") + renderer.sharedMaterial.name + " " + renderer.sharedMaterial.color);
                // The emission colour is added only when the material has the emission keyword
                // enabled.
                if (renderer.sharedMaterial.IsKeywordEnabled("_EMISSION")) shown.Append(" emission " + renderer.sharedMaterial.GetColor("_EmissionColor"));
            }
            if (g.GetComponent<Camera>() is Camera camera && camera.replacementShader != null)
            {
                shown.Append(" replacement shader " + camera.replacementShader.name + " tag " + camera.replacementTag);
            }
            shown.AppendLine();
        }
        return shown.ToString();
    }
}
