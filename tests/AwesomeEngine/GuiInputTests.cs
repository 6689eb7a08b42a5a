/*
 * Checks that GUI buttons respond to touches, editor mouse clicks and named input through the
 * GuiManager and InputManager. Each test resets the Host and then calls StartWithButton. That
 * loads a "Level" scene whose core carries both managers, with one collider-backed "Fire" button
 * on a GUI panel. The button's press, release and click handlers append to the events list, so the
 * tests compare that list in order. Touch, mouse and button states set on the Host take effect
 * only when Host.Step runs a frame.
 */
using System.Collections.Generic;
using AwesomeEngine.Gui;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Input;
using UnityEngine;
using Xunit;
using static Tests.AwesomeEngine.EngineScenes;

namespace Tests.AwesomeEngine
{
    public class GuiInputTests
    {
        /// <summary>
        /// Set inside the scene's build callback, so it stays null until StartWithButton has loaded
        /// the scene.
        /// </summary>
        private Button button;
        /// <summary>
        /// Down events record the sender's name, so "down Fire" also shows which button fired; up
        /// and click record only the event.
        /// </summary>
        private readonly List<string> events = new List<string>();

        private void StartWithButton()
        {
            Start("Level", Core(Prefab<GuiManager>("GuiManager"), Prefab<InputManager>("InputManager")), scene =>
            {
                button = AddButton(GuiPanel(), "Fire");
                button.OnPressedDown += sender => events.Add("down " + sender.name);
                button.OnPressedUp += sender => events.Add("up");
                button.OnClicked += sender => events.Add("click");
            });
        }

        /// <summary>
        /// Projects the button's world position through the GUI camera, giving the screen point a
        /// touch must use to land on its collider.
        /// </summary>
        private Vector3 ButtonOnScreen()
        {
            return Manager<GuiManager>().GuiCamera.WorldToScreenPoint(button.transform.position);
        }

        // Job 8
        [Fact]
        public void TouchOnAButtonPressesItFollowsItAndReleasesItAsAClick()
        {
            Host.Reset();
            StartWithButton();

            // The Began touch presses the button only once the following Host.Step runs a frame.
            Host.SetTouches(new Touch(0, ButtonOnScreen(), TouchPhase.Began));
            Host.Step();
            Assert.True(button.IsDown);
            Assert.Equal(new[] { "down Fire" }, events);

            Host.SetTouches(new Touch(0, ButtonOnScreen(), TouchPhase.Ended));
            Host.Step();
            Assert.False(button.IsDown);
            Assert.Equal(new[] { "down Fire", "up", "click" }, events);

            // a touch beside the button hits nothing
            events.Clear();
            // Touch id 1 at screen point (10, 10) lands away from the button's collider, so
            // nothing is recorded.
            Host.SetTouches(new Touch(1, new Vector2(10f, 10f), TouchPhase.Began));
            Host.Step();
            Assert.Empty(events);
        }

        [Fact]
        public void EditorMouseClicksAndDisabledGuiIgnoresInput()
        {
            Host.Reset();
            // Set before the scene loads, so the managers start in editor mode and the button
            // takes mouse presses and releases, one frame each.
            Host.IsEditor = true;
            StartWithButton();
            GuiManager gui = Manager<GuiManager>();

            Host.SetMouse(true, ButtonOnScreen());
            Host.Step();
            Host.SetMouse(false, ButtonOnScreen());
            Host.Step();
            Assert.Equal(new[] { "down Fire", "up", "click" }, events);

            events.Clear();
            // While the GUI is disabled a full tap records nothing; after Enable the same tap
            // gives the full down, up, click sequence again.
            gui.Disable();
            Tap(button);
            Assert.Empty(events);

            gui.Enable();
            Tap(button);
            Assert.Equal(new[] { "down Fire", "up", "click" }, events);
        }

        // Job 9
        [Fact]
        public void NamedButtonsAreHeldAndClickedForOneFrame()
        {
            Host.Reset();
            StartWithButton();
            InputManager input = Manager<InputManager>();
            // Binds the name "Fire" to the button, so IsDown and IsClicked follow both SetDown
            // calls and the button's own presses.
            input.RegisterButton("Fire", button);

            // IsClicked holds only in the frame the name goes down. After a Step it is false while
            // the name is still held, and setting down again while held does not click again.
            input.SetDown("Fire", true);
            Assert.True(input.IsDown("Fire"));
            Assert.True(input.IsClicked("Fire"));
            Host.Step();
            Assert.True(input.IsDown("Fire"));
            Assert.False(input.IsClicked("Fire"));
            input.SetDown("Fire", true);
            Assert.False(input.IsClicked("Fire"));
            // Released so the touch below starts from an up state.
            input.SetDown("Fire", false);

            Host.SetTouches(new Touch(0, ButtonOnScreen(), TouchPhase.Began));
            Host.Step();
            Assert.True(input.IsDown("Fire"));
            Host.SetTouches(new Touch(0, ButtonOnScreen(), TouchPhase.Ended));
            Host.Step();
            Assert.False(input.IsDown("Fire"));

            // a button destroyed while held releases its name; the finger lifts after it harmlessly
            Vector3 onScreen = ButtonOnScreen();
            Host.SetTouches(new Touch(0, onScreen, TouchPhase.Began));
            Host.Step();
            // Destroyed a frame after being pressed. The next Step must report "Fire" as up, and
            // the later Ended touch must log no exception.
            Object.Destroy(button.gameObject);
            Host.Step();
            Assert.False(input.IsDown("Fire"));
            Host.SetTouches(new Touch(0, onScreen, TouchPhase.Ended));
            Host.Step();
            Assert.False(Logged("Exception"));
        }

        [Fact]
        public void UnregisteredNamesStayUpAndEditorKeysCountAsButtons()
        {
            Host.Reset();
            StartWithButton();
            InputManager input = Manager<InputManager>();

            // "Jump" has no registered button, so SetDown leaves it neither down nor clicked.
            input.SetDown("Jump", true);
            Assert.False(input.IsDown("Jump"));
            Assert.False(input.IsClicked("Jump"));

            // A second Reset and start in editor mode shows that a Host button named "Jump" counts
            // as down without any registration.
            Host.Reset();
            Host.IsEditor = true;
            StartWithButton();
            input = Manager<InputManager>();
            Host.SetButton("Jump", true);
            Host.Step();
            Assert.True(input.IsDown("Jump"));
        }
    }
}
