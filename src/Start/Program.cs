/*
 * Runs the game from a console. Game.Start resets the engine host, loads two settings assets from
 * JSON resources, builds the scene, runs the project context and then the scene context, and sends
 * the intro-completed event. Main prints the screen, and a background thread feeds console lines
 * into a blocking queue. The main loop takes one line at a time, runs it through Command and
 * advances the engine by the real time that has passed. Command finds a control by its name or by
 * the end of its path and acts on it, then runs one zero-length frame and returns a text dump of
 * every visible object.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RalroLix.Client;
using RalroLix.Sphinx;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RalroLix.Start
{
    /// <summary>
    /// The host's part: loads the settings assets, builds the scene, runs the contexts and the
    /// frame loop, and plays the console player's commands.
    /// </summary>
    public class Game
    {
        public SceneContext sceneContext;
        public bool Quit => EngineHost.QuitRequested;

        public static Game Start()
        {
            EngineHost.Reset();
            ProjectContext.Instance = null;
            // Loading stays set while the scene is built and both contexts run, until EndLoading.
            EngineHost.Loading = true;

            Game game = new Game();
            game.sceneContext = SceneBuilder.Build(LoadAsset<GameSettingsInstaller>("Settings/GameSettingsInstaller"),
                                                   LoadAsset<SceneStateSettingsInstaller>("Settings/SceneStateSettingsInstaller"));
            // The project context runs first because Zenject uses it as the parent container of
            // the scene context.
            UnityEngine.Object.FindObjectOfType<ProjectContext>().Run();
            game.sceneContext.Run();
            EngineHost.EndLoading();
            // A zero-length frame lets start-up code run before the intro event is sent.
            EngineHost.Frame(0f);

            // The intro animation ends once the scene has started; its animation event is this call.
            UnityEngine.Object.FindObjectOfType<MenuEvents>().GenericEvent(
                game.sceneContext.ScriptableObjectInstallers.OfType<SceneStateSettingsInstaller>().First().sceneStateLoginSettings.introCompleted);
            // A second zero-length frame processes what the intro event started before Start
            // returns.
            EngineHost.Frame(0f);
            return game;
        }

        /// <summary>
        /// Loads a settings asset as Unity would: its serialized fields from JSON, with Sprite,
        /// AudioClip and Material fields as blank placeholders of the named asset.
        /// </summary>
        static T LoadAsset<T>(string path) where T : ScriptableObject
        {
            // CreateInstance is used instead of new because ScriptableObjects are made through the
            // engine; PopulateObject then fills this instance rather than creating another one.
            T asset = ScriptableObject.CreateInstance<T>();
            // A text asset must exist at path, since its text is read at once.
            JsonConvert.PopulateObject(Resources.Load<TextAsset>(path).text, asset,
                new JsonSerializerSettings { Converters = { new PlaceholderConverter() }, ContractResolver = new AssetContractResolver() });
            return asset;
        }

        /// <summary>
        /// Unity builds a serialized class that has no parameterless constructor without running
        /// one.
        /// </summary>
        class AssetContractResolver : DefaultContractResolver
        {
            protected override JsonObjectContract CreateObjectContract(Type type)
            {
                JsonObjectContract contract = base.CreateObjectContract(type);
                // Types with a parameterless constructor keep Json.NET's default creator. The rest
                // get an uninitialized instance, with constructors and field initializers skipped,
                // whose fields are then filled from JSON.
                if (contract.DefaultCreator == null)
                {
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(type);
                }
                return contract;
            }
        }

        class PlaceholderConverter : JsonConverter
        {
            /// <summary>
            /// Only these three asset types are replaced; every other type is serialized normally.
            /// </summary>
            public override bool CanConvert(Type type) =>
                type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Material);

            public override object ReadJson(JsonReader reader, Type type, object existing, JsonSerializer serializer)
            {
                // A JSON null leaves the field null instead of creating an empty asset.
                if (reader.Value == null)
                {
                    return null;
                }
                // Passing true allows a non-public parameterless constructor; the placeholder
                // carries only the asset name taken from JSON.
                UnityEngine.Object placeholder = (UnityEngine.Object)Activator.CreateInstance(type, true);
                placeholder.name = (string)reader.Value;
                return placeholder;
            }

            /// <summary>
            /// Writing reverses ReadJson: the asset becomes its name string.
            /// </summary>
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
                writer.WriteValue(((UnityEngine.Object)value).name);
        }

        /// <summary>
        /// Lets game time pass in frames of frameTime seconds.
        /// </summary>
        public void Wait(float seconds, float frameTime = 1f / 30f)
        {
            // Time passes in whole frameTime steps, with the last step cut to what remains.
            // Waiting 0.05 seconds at 1/30 runs frames of about 0.033 and 0.017. The wait ends
            // early once quit is requested.
            for (float passed = 0f; passed < seconds && !Quit; passed += frameTime)
            {
                EngineHost.Frame(Math.Min(frameTime, seconds - passed));
            }
        }

        /// <summary>
        /// Runs one console command and returns what it printed.
        /// </summary>
        public string Command(string line)
        {
            // The line splits into at most three words, so the third keeps its inner spaces: "type
            // userName Jo Ann" gives the value "Jo Ann". An empty line has no words and acts as
            // show.
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0] : "show";
            string name = words.Length > 1 ? words[1] : "";
            string value = words.Length > 2 ? words[2] : "";

            switch (verb)
            {
                case "click":
                    // Only interactable buttons and toggles that no blocking image covers can
                    // match, so a click cannot reach a control the pointer could not.
                    Selectable pressed = Find<Selectable>(name, s => (s is Button || s is Toggle) && s.IsInteractable() && !Covered(s.transform));
                    if (pressed == null)
                    {
                        return "no active button named " + name + "\n";
                    }
                    if (pressed is Toggle toggle)
                    {
                        // Setting isOn raises the toggle's value-changed event when the value
                        // changes, as a real click would.
                        toggle.isOn = !toggle.isOn;
                    }
                    else
                    {
                        ((Button)pressed).onClick.Invoke();
                    }
                    break;
                case "type":
                    TMP_InputField field = Find<TMP_InputField>(name, f => f.IsInteractable());
                    if (field == null)
                    {
                        return "no input field named " + name + "\n";
                    }
                    field.text = value;
                    break;
                case "slide":
                    Slider slider = Find<Slider>(name, s => s.IsInteractable());
                    if (slider == null)
                    {
                        return "no slider named " + name + "\n";
                    }
                    // Invariant culture makes "0.5" parse the same under every locale; a malformed
                    // value throws.
                    slider.value = float.Parse(value, CultureInfo.InvariantCulture);
                    break;
                case "wait":
                    // The seconds come from the second word, because wait takes no name.
                    Wait(float.Parse(name, CultureInfo.InvariantCulture));
                    break;
                case "quit":
                    // Nothing is printed and no frame runs after the request.
                    Application.Quit();
                    return "";
                // Show does nothing here and goes on to the frame and the screen dump.
                case "show":
                    break;
                default:
                    return "commands: click NAME, type NAME TEXT, slide NAME VALUE, wait SECONDS, show, quit\n";
            }
            // One zero-length frame lets the handlers triggered by the action run before the
            // screen is read.
            EngineHost.Frame(0f);
            return Screen();
        }

        /// <summary>
        /// The active component named NAME, or whose path ends with NAME (a/b/NAME).
        /// </summary>
        static T Find<T>(string name, Func<T, bool> usable) where T : Component
        {
            // Only active objects are searched, root by root in hierarchy order, and the first
            // match wins when names repeat. The leading "/" makes the suffix match whole names:
            // "ok" matches "Panel/ok" but not "Panel/bok".
            return SceneRoots().SelectMany(root => root.GetComponentsInChildren<T>())
                .FirstOrDefault(c => c.gameObject.activeInHierarchy && usable(c) && ("/" + PathOf(c.transform)).EndsWith("/" + name));
        }

        /// <summary>
        /// A transparent image drawn after the control (a later sibling of it or of a parent, such
        /// as PlayManager's interaction blocker) takes the pointer first, as Unity's raycast would.
        /// </summary>
        static bool Covered(Transform t)
        {
            // Walks up from the control and checks, at each level, only the siblings after the
            // current node, since those are drawn on top of it.
            for (; t.parent != null; t = t.parent)
            {
                for (int i = t.GetSiblingIndex() + 1; i < t.parent.childCount; i++)
                {
                    Image image = t.parent.GetChild(i).GetComponent<Image>();
                    // An image blocks only when it is active itself, catches raycasts, has no
                    // sprite and is not a control.
                    if (image != null && image.gameObject.activeSelf && image.raycastTarget && image.sprite == null && image.GetComponent<Selectable>() == null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Recurses up to the root, so c under b under a gives "a/b/c".
        /// </summary>
        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        static IEnumerable<GameObject> SceneRoots() =>
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects();

        /// <summary>
        /// Every active object that shows something, indented by hierarchy, under the names of the
        /// objects that hold it.
        /// </summary>
        public string Screen()
        {
            StringBuilder screen = new StringBuilder();
            foreach (GameObject root in SceneRoots())
            {
                Print(root.transform, 0, screen);
            }
            return screen.ToString();
        }

        static bool Print(Transform t, int depth, StringBuilder screen)
        {
            // Inactive objects and everything below them are left out.
            if (!t.gameObject.activeSelf)
            {
                return false;
            }
            string shown = Shows(t.gameObject);
            // Children go into their own buffer first, because the parent's line must come before
            // them but is printed only when it or a descendant shows something.
            StringBuilder below = new StringBuilder();
            bool any = false;
            for (int i = 0; i < t.childCount; i++)
            {
                any |= Print(t.GetChild(i), depth + 1, below);
            }
            if (shown == null && !any)
            {
                return false;
            }
            // Indents by two spaces per depth level, then adds the buffered children after the
            // parent's line.
            screen.Append(' ', depth * 2).Append(t.name).Append(shown == null ? "" : " " + shown).Append('\n').Append(below);
            return true;
        }

        static string Shows(GameObject go)
        {
            List<string> parts = new List<string>();
            // An input field shows its text even when it is empty, and it takes the place of a
            // text label on the same object.
            if (go.GetComponent<TMP_InputField>() is TMP_InputField field)
            {
                parts.Add("[input: " + field.text + "]");
            }
            else if (go.GetComponent<TMP_Text>() is TMP_Text text && text.enabled && !string.IsNullOrEmpty(text.text))
            {
                // Line breaks become spaces so each object stays on one output line.
                parts.Add("\"" + text.text.Replace("\n", " ") + "\"");
            }
            if (go.GetComponent<Button>() is Button button)
            {
                parts.Add(button.IsInteractable() ? "[button]" : "[button, disabled]");
            }
            if (go.GetComponent<Toggle>() is Toggle toggle)
            {
                parts.Add(toggle.isOn ? "[x]" : "[ ]");
            }
            if (go.GetComponent<Slider>() is Slider slider)
            {
                // Prints at most two decimals with a dot: 0.5 prints as <0.5> and 1 prints as <1>.
                parts.Add("<" + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + ">");
            }
            // Images without a sprite, such as the overlays that Covered treats as blockers, are
            // not shown.
            if (go.GetComponent<Image>() is Image image && image.enabled && image.sprite != null)
            {
                parts.Add("(" + image.sprite.name + ")");
            }
            // Null means nothing is shown, and Print then drops the object unless a descendant
            // shows something.
            return parts.Count == 0 ? null : string.Join(" ", parts);
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            Game game = Game.Start();
            Console.Write(game.Screen());

            // Console.ReadLine blocks, so reading runs on a background thread that does not keep
            // the process alive. CompleteAdding at the end of input lets the loop see IsCompleted.
            BlockingCollection<string> lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            // Frames run by the clock between commands, as the engine's player loop would.
            Stopwatch clock = Stopwatch.StartNew();
            while (!game.Quit)
            {
                // Waits at most 16 ms for a command, so frames keep running roughly sixty times a
                // second while idle.
                if (lines.TryTake(out string line, 16))
                {
                    Console.Write(game.Command(line));
                }
                else if (lines.IsCompleted)
                {
                    // Input is closed and every queued command has run.
                    break;
                }
                // Each frame gets the real time since the last one, including the time any command
                // took.
                float deltaTime = (float)clock.Elapsed.TotalSeconds;
                clock.Restart();
                EngineHost.Frame(deltaTime);
            }
        }
    }
}
