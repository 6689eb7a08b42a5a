/*
 * Drives GUI components through the test Host frame by frame and checks what each frame leaves
 * behind: dragging and tapping a scroll view, building a segmented bar, the queue of a message
 * display, and an objective pointer turning toward its target. Each test resets the Host and
 * builds its objects. It then alternates between setting touches or calling a component and
 * stepping or running the Host, and asserts after the frame that is meant to react. Helpers fill
 * the fields that the assertions read afterwards, and xUnit makes a new class instance for each
 * test, so these fields start fresh.
 */
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Gui.Components.MessageDisplay;
using AwesomeEngine.Gui.Hud.Components;
using AwesomeEngine.World;
using UnityEngine;
using Xunit;
using static Tests.AwesomeEngine.EngineScenes;

namespace Tests.AwesomeEngine
{
    public class ComponentTests
    {
        /// <summary>
        /// Set by MakeScrollView and read by the scroll tests: the controller the ScrollView
        /// created, the list it moves, its one row, and how often that row has fired OnClicked.
        /// </summary>
        private ScrollViewController scroll;
        private GuiComponent content;
        private Button row;
        private int clicks;

        // A scroll view that makes its own controller, with a 2 x 12 list holding a row (a button) at screen y 288.
        private void MakeScrollView()
        {
            // The first Step lets the ScrollView create its controller, which can only then be
            // found. The controller is then pointed at the content and Reset before a second Step,
            // so each test measures moves from the position the content holds after that frame.
            Host.Reset();
            new GameObject("ScrollView").AddComponent<ScrollView>();
            content = new GameObject("Content", typeof(SpriteRenderer)).AddComponent<GuiComponent>();
            content.GetComponent<SpriteRenderer>().sprite = new Sprite("list", new Vector2(2f, 12f));
            row = Child<Button>(content, "Row");
            row.transform.localPosition = new Vector3(0f, -4f, 0f);
            row.gameObject.AddComponent<BoxCollider>();
            clicks = 0;
            row.OnClicked += sender => clicks++;
            Host.Step();
            scroll = Object.FindObjectOfType<ScrollViewController>();
            scroll.Content = content.gameObject;
            scroll.Reset();
            Host.Step();
        }

        // Job 10
        [Fact]
        public void DraggingScrollsTheContentWithinItsLimitsAndHoldsTheGuiMeanwhile()
        {
            MakeScrollView();
            float top = content.transform.position.y;
            GuiManager gui = scroll.GetComponent<GuiManager>();

            // The first Moved touch only marks where the drag starts: the expected shift of 1.25
            // units matches the 60 pixels from y 200 to 260, the same shift the 60-pixel drag in
            // the tap test gives.
            foreach (float y in new[] { 200f, 260f })
            {
                Host.SetTouches(new Touch(0, new Vector2(400f, y), TouchPhase.Moved));
                Host.Step();
            }
            Assert.Equal(top + 1.25f, content.transform.position.y, 3);
            // While the drag is under way the controller reports IsScrolling and the GuiManager on
            // its object stays disabled.
            Assert.True(scroll.IsScrolling);
            Assert.False(gui.enabled);

            // 210 more pixels at 1.25 units per 60 would add 4.375, for 5.625 in all, but the
            // content stops 2 units above where it started and Position reads 1.
            Host.SetTouches(new Touch(0, new Vector2(400f, 470f), TouchPhase.Moved));
            Host.Step();
            Assert.Equal(1f, scroll.Position, 3);
            Assert.Equal(top + 2f, content.transform.position.y, 3);

            // A frame with no touches at all ends the drag and enables the GuiManager again.
            Host.SetTouches();
            Host.Step();
            Assert.False(scroll.IsScrolling);
            Assert.True(gui.enabled);
        }

        [Fact]
        public void TapOnARowClicksItOnceAndADragFromARowScrollsWithoutClicking()
        {
            MakeScrollView();
            // A Began and an Ended at the row's spot, then an empty frame, make one tap, which
            // must fire OnClicked exactly once.
            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
            {
                Host.SetTouches(new Touch(0, new Vector2(400f, 288f), phase));
                Host.Step();
            }
            Host.SetTouches();
            Host.Step();
            Assert.Equal(1, clicks);

            float top = content.transform.position.y;
            // This touch starts on the row but moves 60 pixels before ending, so the content
            // scrolls by the same 1.25 units as in the drag test while the click count stays at 1.
            foreach (Touch touch in new[] { new Touch(0, new Vector2(400f, 288f), TouchPhase.Began), new Touch(0, new Vector2(400f, 348f), TouchPhase.Moved), new Touch(0, new Vector2(400f, 348f), TouchPhase.Ended) })
            {
                Host.SetTouches(touch);
                Host.Step();
            }
            Host.SetTouches();
            Host.Step();
            Assert.Equal(top + 1.25f, content.transform.position.y, 3);
            Assert.Equal(1, clicks);
            Assert.False(Logged("Exception"));
        }

        // Job 11
        [Fact]
        public void SegmentedBarHasOneSpriteChildPerSegment()
        {
            Host.Reset();
            // sprite and segments are set as plain fields before the first Step, which builds one
            // child per segment, each showing the bar's sprite.
            SegmentedBar bar = new GameObject("Lives").AddComponent<SegmentedBar>();
            bar.sprite = new Sprite("life", Vector2.one);
            bar.segments = 3;
            Host.Step();
            Assert.Equal(3, bar.transform.childCount);
            Assert.Same(bar.sprite, bar.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite);

            // Setting the Segments property rebuilds the children at once, with no Step in
            // between.
            bar.Segments = 5;
            Assert.Equal(5, bar.transform.childCount);

            // the bounds follow the part when it moves
            bar.transform.position = new Vector3(3f, 1f, 0f);
            // A Step passes before Bounds is read, so its centre is expected to catch up with the
            // move within one frame.
            Host.Step();
            Assert.Equal(new Vector3(3f, 1f, 0f), bar.Bounds.center);
        }

        /// <summary>
        /// Set by MakeDisplay; the two sprites let the tests tell from the SpriteRenderer which
        /// queued message is on screen.
        /// </summary>
        private MessageDisplay display;
        private SpriteRenderer sprite;
        private readonly Sprite first = new Sprite("first", Vector2.one);
        private readonly Sprite second = new Sprite("second", Vector2.one);

        private void MakeDisplay()
        {
            // The test adds no SpriteRenderer, so the one read here comes with the MessageDisplay;
            // one Step lets the display's own setup run.
            Host.Reset();
            display = new GameObject("Messages").AddComponent<MessageDisplay>();
            sprite = display.GetComponent<SpriteRenderer>();
            Host.Step();
        }

        // Job 12
        [Fact]
        public void MessagesShowOneAtATimeFadingInStayingAndFadingOut()
        {
            MakeDisplay();
            // The second sprite is queued behind this first message, which is shown at scale 2 for
            // a duration of 1.
            display.ShowMessage(new Message(first) { duration = 1f, scale = new Vector3(2f, 2f, 1f) });
            display.ShowSprite(second);

            // Checkpoints in total time: at 0.1 s the first sprite is fading in, at 1.0 it is
            // fully opaque, at 1.9 it is still shown but partly faded out, at 2.5 the second has
            // replaced it, and by 6.5 nothing is displaying and alpha is back to 0.
            Host.Step(0.1f);
            Assert.Same(first, sprite.sprite);
            Assert.Equal(2f, display.transform.localScale.x);
            Assert.InRange(sprite.color.a, 0f, 0.5f);
            Host.Run(0.9f, 0.1f);
            Assert.Equal(1f, sprite.color.a);
            Host.Run(0.9f, 0.1f);
            Assert.Same(first, sprite.sprite);
            Assert.InRange(sprite.color.a, 0.01f, 0.99f);
            Host.Run(0.6f, 0.1f);
            Assert.Same(second, sprite.sprite);
            Host.Run(4f, 0.1f);
            Assert.False(display.IsDisplaying);
            Assert.Equal(0f, sprite.color.a);
        }

        [Fact]
        public void PulsatingMessageEndsAndImmediateMessagesClearTheQueue()
        {
            MakeDisplay();
            display.ShowMessage(new Message(first) { pulsate = true, duration = 1f, pulsateSpeed = 1f });
            display.ShowSprite(second);
            // At 0.6 s the pulsating message's alpha is between 0.8 and 1, and by 1.4 s it has
            // ended and the queued second sprite shows.
            Host.Run(0.6f, 0.1f);
            Assert.Same(first, sprite.sprite);
            Assert.InRange(sprite.color.a, 0.8f, 1f);
            Host.Run(0.8f, 0.1f);
            Assert.Same(second, sprite.sprite);

            // Two copies of the first sprite are queued, then an immediate message of 0.2 s. After
            // 2 s the second sprite is still the last one shown and nothing is displaying, so the
            // queued copies were dropped rather than shown after it.
            display.ShowSprite(first);
            display.ShowSprite(first);
            display.ShowMessageImmediate(new Message(second) { duration = 0.2f });
            Host.Run(2f, 0.1f);
            Assert.Same(second, sprite.sprite);
            Assert.False(display.IsDisplaying);

            // disabled while showing, it takes up its queue again once enabled
            display.ShowSprite(first);
            Host.Run(0.2f, 0.1f);
            display.enabled = false;
            display.ShowSprite(second);
            display.enabled = true;
            Host.Run(4f, 0.1f);
            Assert.Same(second, sprite.sprite);

            // nor does one cut off while it stays cut the next one short
            display.ShowMessage(new Message(first) { duration = 1f });
            // After 1 s the first message is staying. 1.2 s after the display is enabled again,
            // the second shows at full alpha, so its own time was not used up by the message that
            // was cut off.
            Host.Run(1f, 0.1f);
            display.enabled = false;
            display.ShowMessage(new Message(second) { duration = 1f });
            display.enabled = true;
            Host.Run(1.2f, 0.1f);
            Assert.Same(second, sprite.sprite);
            Assert.Equal(1f, sprite.color.a);
        }

        // Job 13
        [Fact]
        public void ObjectivePointerTurnsTowardItsTargetAsSeenFromTheMainCameraAndBackWithout()
        {
            Host.Reset();
            ObjectivePointer pointer = null;
            // Start builds the level with the three managers, and the callback turns the camera 30
            // degrees about y and gives a pointer under the GUI panel a target at x 10.
            Start("Level", Core(Prefab<GameManager>("GameManager"), Prefab<GuiManager>("GuiManager"), Prefab<WorldManager>("WorldManager")), scene =>
            {
                GameObject.Find("Main Camera").transform.rotation = Quaternion.Euler(0f, 30f, 0f);
                pointer = Child<ObjectivePointer>(GuiPanel(), "Pointer");
                pointer.target = new GameObject("Target").transform;
                pointer.target.position = new Vector3(10f, 0f, 0f);
            });
            Manager<WorldManager>().AddPlayer<Player>();

            // The target lies along +x, a yaw of 90 degrees. With the camera at 30, the pointer is
            // expected near 60, the target's direction as the camera sees it, after 3 s of
            // turning.
            Host.Run(3f);
            Assert.InRange(pointer.transform.rotation.eulerAngles.y, 59f, 61f);

            // With no target the pointer turns back to the identity rotation, to within half a
            // degree after 3 s.
            pointer.target = null;
            Host.Run(3f);
            Assert.True(Quaternion.Angle(Quaternion.identity, pointer.transform.rotation) < 0.5f);
        }
    }
}
