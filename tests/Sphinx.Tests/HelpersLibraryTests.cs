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
using Xunit;
using Zenject;
using Lesson = RalroLix.Client.old.Lesson;

namespace RalroLix.Tests
{
    public class HelpersLibraryTests
    {
        /// <summary>
        /// xUnit creates a new instance of this class for every test, so this reset runs before
        /// each one; Received is static, so without the Clear, messages from an earlier test would
        /// appear in a later test's assertions.
        /// </summary>
        public HelpersLibraryTests()
        {
            EngineHost.Reset();
            HelpersMessages.Received.Clear();
        }

        /// <summary>
        /// Passing false to SetParent keeps the child's local transform values instead of
        /// preserving its world position.
        /// </summary>
        static GameObject Make(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        // A tray zone holding two draggable items, and a box zone that takes drops or not.
        static (DropZone tray, DropZone box, DragHandler[] items) DragScene(bool boxTakesDrops, bool boxLetsDrag = true)
        {
            // The canvas stays inactive until every zone and item is added and wired, and is
            // switched on at the end.
            GameObject canvas = Make("canvas");
            canvas.SetActive(false);
            DropZoneManager manager = canvas.AddComponent<DropZoneManager>();
            // The items' reporter is this canvas, so the messages the drag tests expect are
            // recorded by this HelpersMessages.
            canvas.AddComponent<HelpersMessages>();
            // The handlers' own camera, which Camera.main does not find.
            GameObject cameraObject = Make("camera");
            cameraObject.SetActive(false);
            Camera camera = cameraObject.AddComponent<Camera>();
            DropZone tray = Make("tray", canvas.transform).AddComponent<DropZone>();
            // Only the tray gets a placeholder parent, and the expected placeholder message names
            // the tray at sibling index 0.
            tray.gameObject.AddComponent<PlaceHolderParent>();
            // Zone ids are 1 for the tray and 2 for the box; the Settings arguments are (takes
            // drops, lets drag), so the tray always allows both and the box follows the two
            // parameters.
            tray.Init(manager, 1, default(ZoneType), new DropZone.Settings(true, true));
            DropZone box = Make("box", canvas.transform).AddComponent<DropZone>();
            box.Init(manager, 2, default(ZoneType), new DropZone.Settings(boxTakesDrops, boxLetsDrag));
            DragHandler[] items = new[] { "apple", "pear" }.Select(name =>
            {
                GameObject go = Make(name, tray.transform);
                go.AddComponent<Image>();
                DragHandler handler = go.AddComponent<DragHandler>();
                handler.canvasGroup = go.AddComponent<CanvasGroup>();
                handler.reporter = canvas;
                handler.settings.autoReturnToStartParent = true;
                handler.settings.keepEmptySpaceWhileDragging = true;
                return handler;
            }).ToArray();
            canvas.SetActive(true);
            EngineHost.Frame(0f);
            foreach (DragHandler item in items)
            {
                // Zone id 1 matches the tray the items start in, and the camera passed is the
                // inactive one created above rather than Camera.main.
                item.Init(1, new Sprite(), default(ZoneType), canvas.transform, camera);
                item.active = true;
            }
            return (tray, box, items);
        }

        /// <summary>
        /// Plays one drag in event order: begin at (0, 0), drag to (500, 200), drop, end. A null
        /// zone skips the drop, so the item is released outside every zone. The closing zero-length
        /// frame runs before any assertions.
        /// </summary>
        static void DragAndDrop(DragHandler handler, DropZone zone)
        {
            // pointerDrag is the dragged object, whose name ("apple" or "pear") ends the expected
            // DragHandlerOnEndDrag message.
            PointerEventData eventData = new PointerEventData { position = Vector2.zero, pointerDrag = handler.gameObject };
            handler.OnBeginDrag(eventData);
            eventData.position = new Vector2(500, 200);
            handler.OnDrag(eventData);
            zone?.OnDrop(eventData);
            handler.OnEndDrag(eventData);
            EngineHost.Frame(0f);
        }

        static string[] Names(Transform parent)
        {
            // A Transform enumerates its children in sibling order, so these arrays also check
            // where each item sits.
            return parent.Cast<Transform>().Select(t => t.name).ToArray();
        }

        [Fact]
        public void DraggedImageStaysInTheZoneItIsDroppedOn()
        {
            // Expected: apple ends up as a child of the box and as its childDragHandler, pear is
            // left alone in the tray, and exactly two messages are logged, a placeholder at tray
            // index 0 and the end of apple's drag.
            var (tray, box, items) = DragScene(true);

            DragAndDrop(items[0], box);

            Assert.Same(box.transform, items[0].transform.parent);
            Assert.Same(items[0], box.childDragHandler);
            Assert.True(items[0].active);
            Assert.Equal(new[] { "pear" }, Names(tray.transform));
            Assert.Equal(new[] { "DragHandlerSetPlaceHolder tray 0", "DragHandlerOnEndDrag apple" }, HelpersMessages.Received);
        }

        [Fact]
        public void ZoneThatLetsNoDragKeepsTheImageAndEndsTheDragAsAnyZone()
        {
            // The box takes drops but lets nothing be dragged out of it.
            var (tray, box, items) = DragScene(true, false);

            DragAndDrop(items[0], box);

            Assert.Equal(new[] { "pear" }, Names(tray.transform));
            // After the drag ends, the image is again a raycast target.
            Assert.True(items[0].image.raycastTarget);
            Assert.Equal(new[] { "DragHandlerSetPlaceHolder tray 0", "DragHandlerOnEndDrag apple" }, HelpersMessages.Received);
            // A second drag back to the tray must leave apple in the box, because that box lets no
            // drag out.
            DragAndDrop(items[0], tray);
            Assert.Same(box.transform, items[0].transform.parent);
        }

        [Fact]
        public void ImageDroppedOutsideAnyZoneGoesBackToItsPlace()
        {
            var (tray, box, items) = DragScene(true);

            DragAndDrop(items[0], null);

            // Apple returns to the tray at its old index, ahead of pear, and the box stays empty.
            Assert.Equal(new[] { "apple", "pear" }, Names(tray.transform));
            Assert.Empty(Names(box.transform));
            Assert.True(items[0].active);
        }

        [Fact]
        public void ZoneThatTakesNoDropsSendsTheImageBack()
        {
            var (tray, box, items) = DragScene(false);

            // Pear is dragged here, so the expected order apple, pear shows it returned to its own
            // index, not to the end.
            DragAndDrop(items[1], box);

            Assert.Equal(new[] { "apple", "pear" }, Names(tray.transform));
            Assert.Empty(Names(box.transform));
            Assert.Null(box.childDragHandler);
        }

        /// <summary>
        /// Presses one pointer (id 1) at from, moves it to to, steps the gesture through Began and
        /// Ended, then releases the pointer. The cast gives access to PressPointers and
        /// ReleasePointers, which feed pointers in by hand.
        /// </summary>
        static void Flick(FlickGesture gesture, Vector2 from, Vector2 to)
        {
            TouchManagerInstance touch = (TouchManagerInstance)TouchManager.Instance;
            Pointer pointer = new Pointer(1, from);
            touch.PressPointers(new[] { pointer });
            pointer.Position = to;
            gesture.SetState(Gesture.GestureState.Began);
            gesture.SetState(Gesture.GestureState.Ended);
            touch.ReleasePointers(new[] { pointer });
        }

        [Fact]
        public void FlickSendsSwipeReceivedWithItsDirection()
        {
            GameObject pad = Make("pad");
            pad.SetActive(false);
            SwipeController swipe = pad.AddComponent<SwipeController>();
            swipe.flickGestureHorizontal = pad.AddComponent<FlickGesture>();
            swipe.flickGestureVertical = pad.AddComponent<FlickGesture>();
            swipe.swipeReceiver = pad.AddComponent<HelpersMessages>();
            pad.SetActive(true);

            // On the horizontal gesture x goes 400 → 100, a delta of -300, which the test expects
            // as left; on the vertical gesture y goes 100 → 500, +400, expected as up.
            Flick(swipe.flickGestureHorizontal, new Vector2(400, 300), new Vector2(100, 320));
            Flick(swipe.flickGestureVertical, new Vector2(200, 100), new Vector2(210, 500));

            Assert.Equal(new[] { "SwipeReceived left", "SwipeReceived up" }, HelpersMessages.Received);
        }

        /// <summary>
        /// Only the sign matters: 12 gives right and even -0.5 gives left, 3 gives up, -40 down,
        /// and 0 gives none.
        /// </summary>
        [Theory]
        [InlineData(Orientation.horizontal, 12f, Direction.right)]
        [InlineData(Orientation.horizontal, -0.5f, Direction.left)]
        [InlineData(Orientation.vertical, 3f, Direction.up)]
        [InlineData(Orientation.vertical, -40f, Direction.down)]
        [InlineData(Orientation.vertical, 0f, Direction.none)]
        public void DirectionComesFromTheSignOfTheDelta(Orientation orientation, float delta, Direction expected)
        {
            Assert.Equal(expected, orientation.DirectionFromDelta(delta));
        }

        [Fact]
        public void ScreenGestureSendsTheThreeInputControllerMessages()
        {
            GameObject screen = Make("screen");
            screen.SetActive(false);
            ScreenInputController input = screen.AddComponent<ScreenInputController>();
            input.screenTransformGesture = screen.AddComponent<ScreenTransformGesture>();
            input.inputReceiver = screen.AddComponent<HelpersMessages>();
            screen.SetActive(true);

            ((TouchManagerInstance)TouchManager.Instance).PressPointers(new[] { new Pointer(3, new Vector2(10, 20)) });
            input.screenTransformGesture.SetState(Gesture.GestureState.Began);
            // The expected message reports DeltaPosition.x as 40, so the second argument is the
            // delta position and the first, (50, 20), does not appear in the messages.
            input.screenTransformGesture.Transform(new Vector2(50, 20), new Vector3(40, 0, 0));

            // Expected in this order: the press, the change to Began, then the transform.
            Assert.Equal(new[] { "InputControllerPointerPressed 3", "InputControllerStateChange Began", "InputControllerScreenTransformGesture 40" },
                HelpersMessages.Received);
        }

        [Fact]
        public void LocalizationSpriteShowsTheSelectedLanguagesSprite()
        {
            // No scene context runs here, so the Localization is bound in a bare container and
            // each LocalizationSprite is injected by hand before its object is activated.
            DiContainer container = new DiContainer();
            container.BindInstance(new Localization { selectedLanguage = "el" });
            GameObject flag = Make("flag");
            flag.SetActive(false);
            Image image = flag.AddComponent<Image>();
            LocalizationSprite localized = flag.AddComponent<LocalizationSprite>();
            Sprite greek = new Sprite();
            // Two sets, "en" and "el"; the selected language is "el", so the greek sprite is the
            // one expected on the Image.
            localized.imageSets.Add(new LocalizationSprite.LocaleImageSet { language = "en", sprite = new Sprite() });
            localized.imageSets.Add(new LocalizationSprite.LocaleImageSet { language = "el", sprite = greek });
            container.Inject(localized);
            flag.SetActive(true);
            EngineHost.Frame(0f);

            Assert.Same(greek, image.sprite);

            // The same sets applied to an object with a SpriteRenderer instead of an Image must
            // also show the greek sprite.
            GameObject sign = Make("sign");
            sign.SetActive(false);
            SpriteRenderer spriteRenderer = sign.AddComponent<SpriteRenderer>();
            LocalizationSprite signLocalized = sign.AddComponent<LocalizationSprite>();
            signLocalized.imageSets.AddRange(localized.imageSets);
            container.Inject(signLocalized);
            sign.SetActive(true);
            EngineHost.Frame(0f);

            Assert.Same(greek, spriteRenderer.sprite);
        }

        [Fact]
        public void KeyboardPanelStandsOpenWhileItsFieldIsFocused()
        {
            GameObject panel = Make("panel");
            panel.SetActive(false);
            // Closed position y = -300 and open target y = 200; exact equality after one 0.1 s
            // frame means the panel has to reach each position within that frame.
            panel.transform.position = new Vector3(0, -300, 0);
            Transform open = Make("open").transform;
            open.position = new Vector3(0, 200, 0);
            TMP_InputField field = Make("field", panel.transform).AddComponent<TMP_InputField>();
            InputFieldKeyboard keyboard = panel.AddComponent<InputFieldKeyboard>();
            keyboard.panelOpen = open;
            keyboard.inputFields.Add(field);
            panel.SetActive(true);

            field.isFocused = true;
            EngineHost.Frame(0.1f);
            Assert.Equal(new Vector3(0, 200, 0), panel.transform.position);
            field.isFocused = false;
            EngineHost.Frame(0.1f);
            Assert.Equal(new Vector3(0, -300, 0), panel.transform.position);
        }

        [Fact]
        public void CharacterGeneratorDrawsFromTheLoadedCharacters()
        {
            // Clearing the list first makes RandomCharacter start with no characters loaded; the
            // test expects 26 characters afterwards.
            CharacterGenerator.characterPercentageList = null;

            char drawn = CharacterGenerator.RandomCharacter();

            Assert.Contains(drawn, CharacterGenerator.ReturnCharacterList());
            Assert.Equal(26, CharacterGenerator.ReturnCharacterList().Count);
        }

        [Fact]
        public void CharacterPoolHoldsTenCopiesPerPercent()
        {
            CharacterGenerator.InitPercentages("Text/character_percentages", false);

            foreach (CharacterGenerator.CharacterPercentage share in CharacterGenerator.characterPercentageList)
                Assert.Equal((int)Math.Round(share.percentage * 10f), CharacterGenerator.characterPool.Count(c => c == share.character));
            Assert.Equal(127, CharacterGenerator.characterPool.Count(c => c == 'e'));
            Assert.Equal(1, CharacterGenerator.characterPool.Count(c => c == 'q'));
            // The pool size is the sum of those rounded counts, 1003 for the loaded table.
            Assert.Equal(1003, CharacterGenerator.characterPool.Count);
        }

        /// <summary>
        /// Level 1 has lessons 1 (content 11) and 2 (content 12), and node 5 lists lesson ids 2, 9
        /// and 1, where 9 is not a lesson of that level. LessonManager is resolved through a
        /// container so that it receives these settings.
        /// </summary>
        static LessonManager Lessons()
        {
            LessonManager.Settings settings = new LessonManager.Settings();
            settings.lessonData.levelLessons.Add(new LevelLessons
            {
                level = 1,
                lessons = { new Lesson { lessonId = 1, contentId = 11 }, new Lesson { lessonId = 2, contentId = 12 } },
                nodeLessonsAssigns = { new LessonAssign { nodeId = 5, nodeTitle = "Pyramids", lessonIds = new[] { 2, 9, 1 } } }
            });
            DiContainer container = new DiContainer();
            container.BindInstance(settings);
            container.Bind<LessonManager>().AsSingle();
            return container.Resolve<LessonManager>();
        }

        [Fact]
        public void LessonManagerFindsLessonsByLevelAndNode()
        {
            LessonManager lessons = Lessons();

            Assert.Equal("Pyramids", lessons.ReturnLessonAssignByLevelAndUnit(1, 5).nodeTitle);
            Assert.Equal(12, lessons.ReturnLesson(1, 2).contentId);
            // The result keeps the order of lessonIds, with null for the missing id 9: 2 → 12, 9 →
            // null, 1 → 11.
            Assert.Equal(new int?[] { 12, null, 11 }, lessons.ReturnAssignedNodeLessons(1, 5).Select(l => l?.contentId));
        }

        [Fact]
        public void MissingLessonIsNullAndMissingLevelThrows()
        {
            LessonManager lessons = Lessons();

            // An unknown lesson in a known level gives null, while an unknown level (2) or node
            // (6) is expected to throw NullReferenceException.
            Assert.Null(lessons.ReturnLesson(1, 9));
            Assert.Throws<NullReferenceException>(() => lessons.ReturnLesson(2, 1));
            Assert.Throws<NullReferenceException>(() => lessons.ReturnAssignedNodeLessons(1, 6));
        }

        [Fact]
        public void UISelectorFactoryMakesItemsFromThePrefabForTheSelectedSet()
        {
            GameObject prefab = Make("selectorItem");
            prefab.SetActive(false);
            prefab.AddComponent<UISelectorItem>();
            UISelectorInstaller.Settings settings = new UISelectorInstaller.Settings { UISelectorItemPrefab = prefab, selectedSet = "animals" };
            settings.itemSets.Add(new UISelectorInstaller.ItemSet { setDescription = "colors", itemDescriptions = { "red" } });
            settings.itemSets.Add(new UISelectorInstaller.ItemSet { setDescription = "animals", itemDescriptions = { "cat", "ibis" } });
            DiContainer container = new DiContainer();
            container.BindInstance(settings);
            // The installer is injected by hand so that its container and settings are set before
            // InstallBindings.
            UISelectorInstaller installer = Make("installer").AddComponent<UISelectorInstaller>();
            container.Inject(installer);
            installer.InstallBindings();

            UISelectorItem.Factory factory = container.Resolve<UISelectorItem.Factory>();
            // One Create per description of the selected set "animals" ("cat", "ibis"), so two
            // items are expected.
            UISelectorItem[] created = settings.ReturnSelectedSet().itemDescriptions.Select(d => factory.Create()).ToArray();

            Assert.Equal(2, created.Length);
            // Each Create must give its own new object, none of them the prefab itself.
            Assert.Equal(2, created.Select(i => i.gameObject).Distinct().Count());
            Assert.DoesNotContain(prefab, created.Select(i => i.gameObject));
            // A set name with no matching entry gives null.
            settings.selectedSet = "plants";
            Assert.Null(settings.ReturnSelectedSet());
        }

        public interface ICounter
        {
            void Add(int n);
        }

        public class Counter : ICounter
        {
            public int count;
            public void Add(int n) { count += n; }
        }

        [Fact]
        public void TakeActionAndIterateRunTheActionOnEachItem()
        {
            Counter one = new Counter();
            // TakeAction runs the action through the ICounter interface, adding 5 to this counter.
            one.TakeAction<Counter, ICounter>(c => c.Add(5));
            List<Counter> counters = new List<Counter> { one, null, new Counter(), new Counter() };
            int turns = 0;
            // turns counts calls of the predicate, which is true for its first two calls only; the
            // null entry is in the list to check that Iterate passes over it.
            counters.Iterate<Counter, ICounter>(() => ++turns <= 2, c => c.Add(1));

            // Expected counts for the non-null counters: 5 + 1 = 6 for the first, 1 for the next
            // and 0 for the last.
            Assert.Equal(new[] { 6, 1, 0 }, counters.Where(c => c != null).Select(c => c.count));
            // Iterate on a null list must return without throwing.
            Assert.Null(Record.Exception(() => ((List<Counter>)null).Iterate<Counter, ICounter>(() => true, c => c.Add(1))));
        }
    }

    /// <summary>
    /// The methods are private and not called in this file; their names are the message names the
    /// tests expect, and each appends one string to the static Received list, which every test
    /// clears in the constructor.
    /// </summary>
    public class HelpersMessages : MonoBehaviour
    {
        public static readonly List<string> Received = new List<string>();

        /// <summary>
        /// Logs the placeholder's parent name and sibling index, for example "tray 0".
        /// </summary>
        void DragHandlerSetPlaceHolder(PlaceHolderChild placeHolder) { Received.Add("DragHandlerSetPlaceHolder " + placeHolder.transform.parent.name + " " + placeHolder.transform.GetSiblingIndex()); }
        void DragHandlerOnEndDrag(PointerEventData eventData) { Received.Add("DragHandlerOnEndDrag " + eventData.pointerDrag.name); }
        void SwipeReceived(Direction direction) { Received.Add("SwipeReceived " + direction); }
        void InputControllerPointerPressed(PointerEventArgs e) { Received.Add("InputControllerPointerPressed " + e.Pointers[0].Id); }
        void InputControllerStateChange(GestureStateChangeEventArgs e) { Received.Add("InputControllerStateChange " + e.State); }
        void InputControllerScreenTransformGesture(ScreenTransformGesture gesture) { Received.Add("InputControllerScreenTransformGesture " + gesture.DeltaPosition.x); }
    }
}
