/*
 * Builds small scenes of GameObjects in code and drives each helper through the calls that the
 * engine, the event system or the touch device would make, printing what came of each step to the
 * console. Main resets EngineHost, then runs the demos in a fixed order. Each demo makes its own
 * objects. Make and Children are the shared tools: Make creates and parents objects, and Children
 * prints a transform's direct children. Most demos add components to an inactive object and switch
 * it on only once every field is wired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalroLix.Client.old;
using RalroLix.Helpers;
using TMPro;
using TouchScript;
using TouchScript.Gestures;
using TouchScript.Gestures.TransformGestures;
using TouchScript.Pointers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using Lesson = RalroLix.Client.old.Lesson;

namespace RalroLix.Examples.Helpers
{
    /// <summary>
    /// Uses each job of the helper library once and prints what came of it. The engine's and the
    /// touch device's part (pointer events, flicks, focus, frames) is played through the stand-ins.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// EngineHost.Reset runs before any demo creates objects. The demos then run in this order,
        /// and each prints a header line before its results.
        /// </summary>
        public static void Main()
        {
            EngineHost.Reset();
            Drag();
            Swipe();
            ScreenGesture();
            SpriteByLanguage();
            Keyboard();
            Characters();
            Lessons();
            Selector();
            Modular();
        }

        /// <summary>
        /// With a parent, SetParent keeps the local position, rotation and scale
        /// (worldPositionStays false), so the child sits at its parent's origin. Without a parent,
        /// the object stays at the scene root.
        /// </summary>
        static GameObject Make(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// Enumerating a Transform yields its direct children in sibling order. A tray holding
        /// apple then pear prints as "tray [apple, pear]", and a childless box prints as "box []".
        /// </summary>
        static string Children(Transform parent)
        {
            return parent.name + " [" + string.Join(", ", parent.Cast<Transform>().Select(t => t.name)) + "]";
        }

        static void Drag()
        {
            Console.WriteLine("== drag and drop");
            GameObject canvas = Make("canvas");
            // Unity defers Awake and OnEnable for components added to an inactive object until the
            // object is activated, so every field below is set before they run.
            canvas.SetActive(false);
            DropZoneManager manager = canvas.AddComponent<DropZoneManager>();
            canvas.AddComponent<DragReporter>();
            Camera camera = Make("camera", canvas.transform).AddComponent<Camera>();
            DropZone tray = Make("tray", canvas.transform).AddComponent<DropZone>();
            tray.gameObject.AddComponent<PlaceHolderParent>();
            // ZoneType declares no members, so default(ZoneType), the value 0, is the only zone
            // type passed. The two zones differ by their ids, 1 and 2, and only the tray gets a
            // PlaceHolderParent.
            tray.Init(manager, 1, default(ZoneType), new DropZone.Settings(true, true));
            DropZone box = Make("box", canvas.transform).AddComponent<DropZone>();
            box.Init(manager, 2, default(ZoneType), new DropZone.Settings(true, true));
            List<DragHandler> items = new List<DragHandler>();
            foreach (string name in new[] { "apple", "pear" })
            {
                GameObject go = Make(name, tray.transform);
                go.AddComponent<Image>();
                DragHandler handler = go.AddComponent<DragHandler>();
                handler.canvasGroup = go.AddComponent<CanvasGroup>();
                // The reporter is the canvas, which carries the DragReporter added above.
                handler.reporter = canvas;
                handler.settings.autoReturnToStartParent = true;
                handler.settings.keepEmptySpaceWhileDragging = true;
                items.Add(handler);
            }
            canvas.SetActive(true);
            EngineHost.Frame(0f);
            for (int i = 0; i < items.Count; i++)
            {
                // Init runs after activation and the first frame. It gives apple id 1 and pear id
                // 2, sprites named appleSprite and pearSprite, and the canvas and camera. The
                // handler is switched on only after Init.
                items[i].Init(i + 1, new Sprite { name = items[i].name + "Sprite" }, default(ZoneType), canvas.transform, camera);
                items[i].active = true;
            }
            // Prints both zones' children before any drag, as the baseline for the two prints that
            // follow.
            Console.WriteLine(Children(tray.transform) + " " + Children(box.transform));

            // Apple moves from (0, 0) to (500, 200) and is dropped on box. The next line reads
            // apple's parent and both zones' children after the drag.
            DragAndDrop(items[0], new Vector2(500, 200), box);
            Console.WriteLine("apple in " + items[0].transform.parent.name + "; " + Children(tray.transform) + " " + Children(box.transform));
            // Pear is released at (900, 900) with no zone, so no OnDrop runs.
            // autoReturnToStartParent was set on every item when it was built, and the print shows
            // where pear ends up.
            DragAndDrop(items[1], new Vector2(900, 900), null);
            Console.WriteLine("pear back in " + items[1].transform.parent.name + "; " + Children(tray.transform) + " " + Children(box.transform));
        }

        // The event system's part: begin, drag, drop on the zone under the pointer (if any), end.
        static void DragAndDrop(DragHandler handler, Vector2 to, DropZone zone)
        {
            // Every drag starts at the origin. pointerDrag carries the dragged object, whose name
            // DragReporter prints when it is handed an end-drag event.
            PointerEventData eventData = new PointerEventData { position = Vector2.zero, pointerDrag = handler.gameObject };
            handler.OnBeginDrag(eventData);
            // startParent is read after OnBeginDrag has run, so the print shows the start zone's
            // children while the item is being dragged.
            Console.WriteLine("dragging " + handler.name + ": " + Children(handler.startParent));
            // The position moves to the target before OnDrag, so OnDrag and any OnDrop see the end
            // point rather than the origin.
            eventData.position = to;
            handler.OnDrag(eventData);
            // The drop comes between OnDrag and OnEndDrag, which is the order the event system
            // uses when a drag is released over a drop target.
            if (zone != null)
                zone.OnDrop(eventData);
            handler.OnEndDrag(eventData);
            // Each drag closes with a frame of zero seconds, so a frame passes between the drag
            // and the caller's print while no time elapses.
            EngineHost.Frame(0f);
        }

        static void Swipe()
        {
            Console.WriteLine("== swipe");
            GameObject pad = Make("swipePad");
            // The pad stays inactive while it is wired, as in the drag demo. Both FlickGesture
            // components sit on the same pad and are told apart only by the field each is assigned
            // to.
            pad.SetActive(false);
            SwipeController swipe = pad.AddComponent<SwipeController>();
            swipe.flickGestureHorizontal = pad.AddComponent<FlickGesture>();
            swipe.flickGestureVertical = pad.AddComponent<FlickGesture>();
            swipe.swipeReceiver = pad.AddComponent<SwipeReceiver>();
            swipe.active = true;
            pad.SetActive(true);
            // The first flick goes from (100, 300) to (400, 320): 300 across and 20 up, a mostly
            // horizontal motion for the horizontal gesture. The second goes from (200, 500) to
            // (210, 100): 10 across while y falls by 400.
            Flick(swipe.flickGestureHorizontal, new Vector2(100, 300), new Vector2(400, 320));
            Flick(swipe.flickGestureVertical, new Vector2(200, 500), new Vector2(210, 100));
        }

        // The touch device's part: a finger goes down, moves, and the flick gesture ends.
        static void Flick(FlickGesture gesture, Vector2 from, Vector2 to)
        {
            // The cast assumes that TouchManager.Instance is a TouchManagerInstance, whose
            // PressPointers and ReleasePointers feed the pointers in.
            TouchManagerInstance touch = (TouchManagerInstance)TouchManager.Instance;
            Pointer pointer = new Pointer(1, from);
            touch.PressPointers(new[] { pointer });
            // The pointer moves after the press and before the gesture begins, so when Began and
            // Ended are set, the pointer already sits at the end point.
            pointer.Position = to;
            gesture.SetState(Gesture.GestureState.Began);
            gesture.SetState(Gesture.GestureState.Ended);
            touch.ReleasePointers(new[] { pointer });
            // Idle is set after the release, so each gesture is back in its starting state before
            // its next flick. Each flick then spends a 0.1-second frame.
            gesture.SetState(Gesture.GestureState.Idle);
            EngineHost.Frame(0.1f);
        }

        static void ScreenGesture()
        {
            Console.WriteLine("== screen gesture");
            GameObject screen = Make("screen");
            screen.SetActive(false);
            ScreenInputController input = screen.AddComponent<ScreenInputController>();
            // The gesture and the receiver sit on the same screen object. ScreenInputReceiver
            // prints what each of its three methods gets.
            input.screenTransformGesture = screen.AddComponent<ScreenTransformGesture>();
            input.inputReceiver = screen.AddComponent<ScreenInputReceiver>();
            screen.SetActive(true);
            TouchManagerInstance touch = (TouchManagerInstance)TouchManager.Instance;
            // Pointer 7 goes down at (300, 300). Transform then reports a screen position of (340,
            // 310) with a delta of (40, 10, 0), which is the press point plus the delta.
            Pointer pointer = new Pointer(7, new Vector2(300, 300));
            touch.PressPointers(new[] { pointer });
            input.screenTransformGesture.SetState(Gesture.GestureState.Began);
            input.screenTransformGesture.Transform(new Vector2(340, 310), new Vector3(40, 10, 0));
            input.screenTransformGesture.SetState(Gesture.GestureState.Ended);
            // Unlike Flick, this demo neither returns the gesture to Idle nor runs a frame after
            // the release.
            touch.ReleasePointers(new[] { pointer });
        }

        static void SpriteByLanguage()
        {
            Console.WriteLine("== localized sprite");
            DiContainer container = new DiContainer();
            // The bound Localization selects "el", the second of the two image sets. The print
            // therefore shows whether the component follows the injected language rather than the
            // first entry.
            container.BindInstance(new Localization { selectedLanguage = "el" });
            GameObject flag = Make("flag");
            flag.SetActive(false);
            Image image = flag.AddComponent<Image>();
            LocalizationSprite localized = flag.AddComponent<LocalizationSprite>();
            foreach (string language in new[] { "en", "el" })
                localized.imageSets.Add(new LocalizationSprite.LocaleImageSet { language = language, sprite = new Sprite { name = "flag_" + language } });
            // Inject runs while flag is still inactive, so the Localization is in place before the
            // component's Awake and OnEnable.
            container.Inject(localized);
            flag.SetActive(true);
            EngineHost.Frame(0f);
            // Both values are read after activation and one zero-second frame.
            Console.WriteLine("language " + localized.selectedLanguage + " shows " + image.sprite.name);
        }

        static void Keyboard()
        {
            Console.WriteLine("== keyboard panel");
            GameObject panel = Make("loginPanel");
            panel.SetActive(false);
            // The panel starts at y = -300 and panelOpen at y = 200. The loop prints the panel's
            // position after each focus change, so any move between the two shows.
            panel.transform.position = new Vector3(0, -300, 0);
            Transform open = Make("panelOpen").transform;
            open.position = new Vector3(0, 200, 0);
            TMP_InputField field = Make("teamNameField", panel.transform).AddComponent<TMP_InputField>();
            InputFieldKeyboard keyboard = panel.AddComponent<InputFieldKeyboard>();
            keyboard.panelOpen = open;
            keyboard.inputFields.Add(field);
            panel.SetActive(true);
            // Focus goes off, on, then off, with one 0.1-second frame each. isFocused is set
            // directly in place of a real click.
            foreach (bool focused in new[] { false, true, false })
            {
                field.isFocused = focused;
                EngineHost.Frame(0.1f);
                Console.WriteLine("focused " + focused + ": panel at " + panel.transform.position);
            }
        }

        static void Characters()
        {
            Console.WriteLine("== character generator");
            // Twenty-four draws from RandomCharacter, joined into one string.
            string drawn = new string(Enumerable.Range(0, 24).Select(i => CharacterGenerator.RandomCharacter()).ToArray());
            List<char> pool = CharacterGenerator.characterPool;
            // characterPool is a List<char>, so a letter can appear in it more than once. Counting
            // e, t and q shows how many times each occurs.
            Console.WriteLine("pool of " + pool.Count + ": e x" + pool.Count(c => c == 'e') + ", t x" + pool.Count(c => c == 't') + ", q x" + pool.Count(c => c == 'q') + "; drawn " + drawn);
        }

        static void Lessons()
        {
            Console.WriteLine("== lessons");
            LessonManager.Settings settings = new LessonManager.Settings();
            // Level 1 holds lesson 1 with content 11 and lesson 2 with content 12. Node 5 assigns
            // them as 2 then 1, so the printed id list shows the order ReturnAssignedNodeLessons
            // gives.
            settings.lessonData.levelLessons.Add(new LevelLessons
            {
                level = 1,
                lessons = { new Lesson { lessonId = 1, contentId = 11 }, new Lesson { lessonId = 2, contentId = 12 } },
                nodeLessonsAssigns = { new LessonAssign { nodeId = 5, nodeTitle = "Pyramids", lessonIds = new[] { 2, 1 } } }
            });
            DiContainer container = new DiContainer();
            container.BindInstance(settings);
            // AsSingle makes Resolve build one LessonManager, with the bound Settings supplied by
            // the container.
            container.Bind<LessonManager>().AsSingle();
            LessonManager lessons = container.Resolve<LessonManager>();
            // Lesson 9 is not in level 1. The last part prints "missing" only if ReturnLesson
            // answers null for an id it does not hold.
            Console.WriteLine("level 1 node 5: " + lessons.ReturnLessonAssignByLevelAndUnit(1, 5).nodeTitle
                + ", lessons " + string.Join(",", lessons.ReturnAssignedNodeLessons(1, 5).Select(l => l.lessonId))
                + "; lesson 2 has content " + lessons.ReturnLesson(1, 2).contentId
                + "; lesson 9 is " + (lessons.ReturnLesson(1, 9) == null ? "missing" : "there"));
        }

        static void Selector()
        {
            Console.WriteLine("== UI selector");
            GameObject prefab = Make("selectorItem");
            // Unity's Instantiate copies the active state, so items made from this inactive prefab
            // start inactive. Each one is named and parented before it is switched on.
            prefab.SetActive(false);
            prefab.AddComponent<UISelectorItem>();
            // selectedSet names the second of the two sets, animals, which has three descriptions.
            UISelectorInstaller.Settings settings = new UISelectorInstaller.Settings { UISelectorItemPrefab = prefab, selectedSet = "animals" };
            settings.itemSets.Add(new UISelectorInstaller.ItemSet { setDescription = "colors", itemDescriptions = { "red", "blue" } });
            settings.itemSets.Add(new UISelectorInstaller.ItemSet { setDescription = "animals", itemDescriptions = { "cat", "ibis", "falcon" } });
            DiContainer container = new DiContainer();
            container.BindInstance(settings);
            UISelectorInstaller installer = Make("installer").AddComponent<UISelectorInstaller>();
            // Zenject installers receive their container by injection, so Inject gives the
            // installer this container. InstallBindings then adds its bindings here, and the
            // factory can be resolved right after.
            container.Inject(installer);
            installer.InstallBindings();
            UISelectorItem.Factory factory = container.Resolve<UISelectorItem.Factory>();
            Transform list = Make("selector").transform;
            foreach (string description in settings.ReturnSelectedSet().itemDescriptions)
            {
                // One item is made per description of the selected set. Naming each after its
                // description lets Children print the list in creation order.
                UISelectorItem item = factory.Create();
                item.name = description;
                item.transform.SetParent(list, false);
                item.gameObject.SetActive(true);
            }
            Console.WriteLine("selected set " + settings.ReturnSelectedSet().setDescription + ": " + Children(list));
        }

        static void Modular()
        {
            Console.WriteLine("== modular actions");
            Team sphinx = new Team { name = "sphinx" };
            // TakeAction is called on a single Team, typed as IScorer, with a 10-point action.
            sphinx.TakeAction<Team, IScorer>(scorer => scorer.AddScore(10));
            List<Team> teams = new List<Team> { sphinx, new Team { name = "ibis" }, new Team { name = "falcon" } };
            int turns = 0;
            // The condition increments turns each time it is evaluated. It is true at 1 and 2 and
            // false at 3, so only its first two checks pass.
            teams.Iterate<Team, IScorer>(() => ++turns <= 2, scorer => scorer.AddScore(1));
            // Prints each team's name and score. A score starts at 0 and changes only through
            // AddScore.
            Console.WriteLine(string.Join(", ", teams.Select(t => t.name + " " + t.score)));
        }
    }

    public interface IScorer
    {
        void AddScore(int points);
    }

    /// <summary>
    /// A plain class rather than a component, so the demo creates it with new.
    /// </summary>
    public class Team : IScorer
    {
        public string name;
        public int score;
        /// <summary>
        /// Adds points with no limit or check, so negative points lower the score.
        /// </summary>
        public void AddScore(int points) { score += points; }
    }

    /// <summary>
    /// Private one-argument methods have the form that Unity's SendMessage can call by name. Each
    /// prints the data it is given.
    /// </summary>
    public class DragReporter : MonoBehaviour
    {
        void DragHandlerSetPlaceHolder(PlaceHolderChild placeHolder)
        {
            // Prints the placeholder's parent and the placeholder's index among that parent's
            // children, for example tray[0] for a first child.
            Console.WriteLine("reporter: placeholder kept at " + placeHolder.transform.parent.name + "[" + placeHolder.transform.GetSiblingIndex() + "]");
        }

        void DragHandlerOnEndDrag(PointerEventData eventData)
        {
            Console.WriteLine("reporter: " + eventData.pointerDrag.name + " released at " + eventData.position);
        }
    }

    /// <summary>
    /// Prints each direction it is given, using the same one-argument method form as DragReporter.
    /// </summary>
    public class SwipeReceiver : MonoBehaviour
    {
        void SwipeReceived(Direction direction)
        {
            Console.WriteLine("SwipeReceived(" + direction + ")");
        }
    }

    public class ScreenInputReceiver : MonoBehaviour
    {
        void InputControllerPointerPressed(PointerEventArgs e)
        {
            // Reads only the first pointer of the event, so it expects at least one.
            Console.WriteLine("InputControllerPointerPressed: pointer " + e.Pointers[0].Id + " at " + e.Pointers[0].Position);
        }

        void InputControllerStateChange(GestureStateChangeEventArgs e)
        {
            Console.WriteLine("InputControllerStateChange: " + e.State);
        }

        void InputControllerScreenTransformGesture(ScreenTransformGesture gesture)
        {
            Console.WriteLine("InputControllerScreenTransformGesture: moved " + gesture.DeltaPosition + " to " + gesture.ScreenPosition);
        }
    }
}
