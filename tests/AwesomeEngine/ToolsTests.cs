/*
 * Tests the engine's tools outside the GUI: Timer and TimeStamp, the StateMachine, the Singleton
 * base, GyroControl and DebugGui. Count drives a Timer by stepping Host time in 0.1-second frames,
 * calls Timer.Update after each step, and counts OnTimeReached events. Recorder writes each state
 * hook to a shared log so the call order can be asserted, and Registry counts InitializeSingleton
 * calls. GyroControl and DebugGui results are read back from the labels the Host records.
 */
using System;
using System.Collections.Generic;
using AwesomeEngine.Tools;
using AwesomeEngine.Tools.StateMachine;
using AwesomeEngine.Tools.Timing;
using UnityEngine;
using Xunit;
using static Tests.AwesomeEngine.EngineScenes;

namespace Tests.AwesomeEngine
{
    public class ToolsTests
    {
        /// <summary>
        /// Loops while the summed float time is below seconds, about ten steps per second. The
        /// tests only need the target to be passed, not an exact step count.
        /// </summary>
        private static int Count(Timer timer, float seconds)
        {
            int calls = 0;
            timer.OnTimeReached += () => calls++;
            for (float t = 0f; t < seconds; t += 0.1f)
            {
                Host.Step(0.1f);
                timer.Update();
            }
            return calls;
        }

        // Job 16
        [Fact]
        public void TimersCountToTheirTargetAndCallBackOnce()
        {
            Host.Reset();
            Timer down = new Timer();
            // A 1-second countdown driven for 2 seconds fires once and then turns itself off.
            down.StartCountDown(1f, null);
            Assert.Equal(1, Count(down, 2f));
            Assert.False(down.Enabled);

            Timer up = new Timer();
            up.StartCountUp(0.5f, null);
            Assert.Equal(1, Count(up, 1f));
            // Counting up fires once, at or past the 0.5-second target.
            Assert.True(up.TimeStamp.Seconds >= 0.5f);

            // a restart replaces the callback of the earlier start
            int earlier = 0;
            Timer again = new Timer();
            again.StartCountDown(1f, () => earlier++);
            // Only the 0.5-second run counts: it fires once within a second, and the first start's
            // callback never runs.
            again.StartCountDown(0.5f, null);
            Assert.Equal(1, Count(again, 1f));
            Assert.Equal(0, earlier);

            // 125.7 seconds shows as two-digit minutes and whole seconds, 2 and 5, with the
            // fraction dropped.
            Assert.Equal("02:05", new TimeStamp(125.7f).ToString());
            List<TimeStamp> times = new List<TimeStamp> { new TimeStamp(3f), new TimeStamp(70f), new TimeStamp(10f) };
            // Sorting puts TimeStamps from longest to shortest: 70, 10, 3.
            times.Sort();
            Assert.Equal(new[] { 70f, 10f, 3f }, times.ConvertAll(t => t.Seconds));
        }

        [Fact]
        public void TimerAtItsLimitStaysOffAndNegativeTimesFloorDownward()
        {
            Host.Reset();
            Timer zero = new Timer();
            // A zero-length countdown is already at its limit. It starts disabled, never fires,
            // and setting Enabled to true does not turn it on.
            zero.StartCountDown(0f, null);
            Assert.False(zero.Enabled);
            Assert.Equal(0, Count(zero, 0.5f));
            zero.Enabled = true;
            Assert.False(zero.Enabled);

            // Negative times floor downward: -5 seconds gives -1 minute and 55 seconds, since -1 ×
            // 60 + 55 = -5. 179 seconds gives 2 whole minutes.
            Assert.Equal("-01:55", TimeStamp.FormatTime(-5f));
            Assert.Equal(2, new TimeStamp(179f).Minutes);
        }

        /// <summary>
        /// Logs each hook with its own name; OnMessage accepts only messages whose sender is named
        /// "boss".
        /// </summary>
        private class Recorder : State
        {
            private readonly string name;
            private readonly List<string> log;

            public Recorder(string name, List<string> log)
            {
                this.name = name;
                this.log = log;
            }

            public override void Enter(MonoBehaviour entity) { log.Add(name + " enter " + entity.name); }
            public override void Update(MonoBehaviour entity) { log.Add(name + " update"); }
            public override void Exit(MonoBehaviour entity) { log.Add(name + " exit"); }
            public override bool OnMessage(Message message) { return message.sender.name == "boss"; }
        }

        // Job 17
        [Fact]
        public void StateMachineEntersUpdatesExitsAndPassesMessages()
        {
            Host.Reset();
            List<string> log = new List<string>();
            GyroControl entity = new GameObject("Guard").AddComponent<GyroControl>();
            Recorder idle = new Recorder("idle", log);
            Recorder chase = new Recorder("chase", log);

            // Building the machine with a starting state enters it at once, so "idle enter Guard"
            // precedes the update.
            StateMachine machine = new StateMachine(entity, idle);
            machine.Update();
            machine.ChangeState(chase);
            Assert.Equal(new[] { "idle enter Guard", "idle update", "idle exit", "chase enter Guard" }, log);
            // ChangeState keeps the state it left as PrevState; CurrentState's ToString gives the
            // class name.
            Assert.Same(idle, machine.PrevState);
            Assert.Equal("Recorder", machine.CurrentState.ToString());

            Assert.True(machine.HandleMessage(new Message(new GameObject("boss"), entity.gameObject, default(MessageType))));
            Assert.False(machine.HandleMessage(new Message(new GameObject("cat"), entity.gameObject, default(MessageType))));
            // A machine built without a state handles no message.
            Assert.False(new StateMachine(entity).HandleMessage(new Message()));

            // ChangeState(null) exits the current state before throwing, so the log ends with
            // "chase exit".
            Assert.Throws<NullReferenceException>(() => machine.ChangeState(null));
            Assert.Equal("chase exit", log[log.Count - 1]);
        }

        /// <summary>
        /// Counts InitializeSingleton calls, so the test can check that repeated lookups initialize
        /// only once.
        /// </summary>
        private class Registry : Singleton<Registry>
        {
            public int initializations;

            public override void InitializeSingleton()
            {
                initializations++;
            }
        }

        // Job 18
        [Fact]
        public void SingletonIsFoundUnderTheSingletonsObjectAndInitializedOnce()
        {
            Host.Reset();
            new GameObject("Loose").AddComponent<Registry>();
            // An instance outside the object tagged Singletons is not found.
            Assert.Null(Registry.Instance);

            GameObject singletons = new GameObject("Singletons");
            singletons.tag = "Singletons";
            Registry registry = Child<Registry>(singletons.transform, "Registry");
            // Found even though its object is inactive. Two lookups return the same instance,
            // which is initialized once.
            registry.gameObject.SetActive(false);

            Assert.Same(registry, Registry.Instance);
            Assert.Same(registry, Registry.Instance);
            Assert.Equal(1, registry.initializations);
        }

        // Job 19
        [Fact]
        public void GyroControlFollowsTheGyroscopeAndLabelsItsAngles()
        {
            Host.Reset();
            GyroControl gyro = new GameObject("Phone").AddComponent<GyroControl>();
            Quaternion attitude = Quaternion.Euler(10f, 20f, 30f);
            Host.SetGyroAttitude(attitude);
            Host.Step();

            // The expected rotation is the gyro attitude with z and w negated; the labels show
            // each of its Euler angles.
            Quaternion expected = new Quaternion(attitude.x, attitude.y, -attitude.z, -attitude.w);
            Assert.True(Quaternion.Angle(expected, gyro.transform.rotation) < 0.01f);
            Assert.Equal(new[] { "X: " + expected.eulerAngles.x, "Y: " + expected.eulerAngles.y, "Z: " + expected.eulerAngles.z }, Host.Labels);
        }

        // Job 20
        [Fact]
        public void DebugGuiDrawsPostedMessagesUntilTheNextFramePostsNewOnes()
        {
            Host.Reset();
            DebugGui debugPrefab = Prefab<DebugGui>("DebugGui");
            // The prefab is given a style so the test can read back the text color the drawn
            // messages leave in it.
            debugPrefab.style = new GUIStyle();
            Start("Level", Core(debugPrefab));

            DebugGui.ShowMessage("speed 12", Color.red);
            DebugGui.ShowMessage("gear 2");
            // Both messages posted before the frame are drawn as labels in it. The style ends with
            // white, the color of the last message, which gave none.
            Host.Step();
            Assert.Equal(new[] { "speed 12", "gear 2" }, Host.Labels);
            Assert.Equal(Color.white, Manager<DebugGui>().style.normal.textColor);
            // With nothing new posted, the next frame draws the same two labels again.
            Host.Step();
            Assert.Equal(2, Host.Labels.Count);

            // A new post replaces the earlier messages, and the style takes its green.
            DebugGui.ShowMessage(new DebugGuiMessage { text = "chunks", color = Color.green });
            Host.Step();
            Assert.Equal(new[] { "chunks" }, Host.Labels);
            Assert.Equal(Color.green, Manager<DebugGui>().style.normal.textColor);
        }
    }
}
