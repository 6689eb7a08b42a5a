/*
 * Checks the engine core through the test Host: how the core starts from a scene and keeps or
 * replaces managers across scene changes, how level loads pass through a loading scene, how
 * pausing stops time, how the pooling manager hands out and takes back instances, and how the
 * world manager adds players. Each test begins with Host.Reset, builds prefabs and scenes with the
 * EngineScenes helpers, and reads managers back through Manager<T>. Settings on a manager prefab,
 * such as prefabsToPool or playerPrefab, are made before Start, so the managers made from them
 * carry those settings.
 */
using System.Collections.Generic;
using AwesomeEngine.Audio;
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Core.Pooling;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.World;
using UnityEngine;
using Xunit;
using static Tests.AwesomeEngine.EngineScenes;

namespace Tests.AwesomeEngine
{
    public class CoreTests
    {
        // Job 1
        [Fact]
        public void CoreStartsFromTheScenePrefabAndSwapsSceneManagersOnSceneChange()
        {
            Host.Reset();
            // a scene without an AwesomeScene gets no core: no instance, no managers, nothing made
            Host.RegisterScene("Bare", () => { });
            Host.LoadScene("Bare");
            Host.Step();
            Assert.True(AwesomeCore.Instance == null);
            Assert.Null(Manager<WorldManager>());
            Assert.Null(GameObject.Find("CoreManagers"));

            // Scene A is started with a core holding a WorldManager prefab and adds a GameManager
            // object of its own to managerInstances.
            AwesomeCore core = Core(Prefab<WorldManager>("WorldManager"));
            GameManager sceneA = null;
            Start("A", core, scene => scene.managerInstances.Add(sceneA = new GameObject("Game").AddComponent<GameManager>()));

            // The core is expected to build these four holder objects, found by name.
            foreach (string name in new[] { "CoreManagers", "SceneManagers", "Gui", "Players" })
            {
                Assert.NotNull(GameObject.Find(name));
            }
            // The core-level WorldManager is initialized, carries the prefab's name and sits under
            // the Managers transform, while the scene's GameManager goes under SceneManagers.
            WorldManager world = Manager<WorldManager>();
            Assert.True(world.Initialized);
            Assert.Equal("WorldManager", world.name);
            Assert.Same(AwesomeCore.GetTransform(CoreTransforms.Managers), world.transform.parent);
            Assert.Same(sceneA, Manager<GameManager>());
            Assert.Same(AwesomeCore.GetTransform(CoreTransforms.SceneManagers), sceneA.transform.parent);

            AudioManager sceneB = null;
            // Scene B is only registered here, with the same core and an AudioManager of its own;
            // LoadScene and one Step switch to it.
            Scene("B", core, scene => scene.managerInstances.Add(sceneB = new GameObject("Audio").AddComponent<AudioManager>()));
            Host.LoadScene("B");
            Host.Step();

            // A's scene manager is gone and B's takes its place. The core's WorldManager is the
            // same object, and only one AwesomeCore exists, even though scene B was set up with
            // the core too.
            Assert.Null(Manager<GameManager>());
            Assert.Same(sceneB, Manager<AudioManager>());
            Assert.Same(world, Manager<WorldManager>());
            Assert.Single(Object.FindObjectsOfType(typeof(AwesomeCore)));
        }

        /// <summary>
        /// Set when the LoadingScreen scene is built, so the tests can read the bar its loading
        /// manager drives.
        /// </summary>
        private Bar bar;

        private void RegisterLoadingScene()
        {
            // LoadLevel is expected to pass through this scene, as the bar found afterwards shows.
            Host.RegisterScene("LoadingScreen", () =>
            {
                bar = new GameObject("Bar").AddComponent<Bar>();
                new GameObject("Loading").AddComponent<SceneLoadingManager>().progressBar = bar;
            });
        }

        // Job 2
        [Fact]
        public void LoadLevelPassesThroughTheLoadingSceneWhileItsBarShowsProgress()
        {
            Host.Reset();
            RegisterLoadingScene();
            Host.RegisterScene("Target", () => { });
            Start("Level", Core());

            // The core is paused first to show that LoadLevel lifts the pause; the target is
            // stored as PendingScene at once, before any frame.
            AwesomeCore.Instance.SetPaused(true);
            AwesomeCore.Instance.LoadLevel("Target");
            Assert.Equal("Target", AwesomeCore.PendingScene);
            Assert.False(AwesomeCore.Instance.IsPaused);
            // 0.3 s carries the load through the loading scene: the target is loaded, and the bar
            // reads full progress with an x scale matching that 1.
            Host.Run(0.3f);

            Assert.Equal("Target", Application.loadedLevelName);
            Assert.NotNull(bar);
            Assert.Equal(1f, bar.Progress);
            Assert.Equal(1f, bar.transform.localScale.x);
        }

        [Fact]
        public void LoadingWithoutAPendingSceneFallsBackAndRestartLoadsTheCurrentLevelAgain()
        {
            Host.Reset();
            RegisterLoadingScene();
            Host.RegisterScene("MainMenu", () => { });
            Start("Level", Core());

            // An empty name leaves no pending scene, so the load ends in MainMenu and the core
            // logs that the pending scene was not set.
            AwesomeCore.Instance.LoadLevel("");
            Host.Run(0.3f);
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.True(Logged("Pending scene not set!"));

            // After a fresh start, RestartLevel sets the current level, Level, as the pending
            // scene and loads it again.
            Start("Level", Core());
            AwesomeCore.Instance.RestartLevel();
            Assert.Equal("Level", AwesomeCore.PendingScene);
            Host.Run(0.3f);
            Assert.Equal("Level", Application.loadedLevelName);
        }

        // Job 3
        [Fact]
        public void PauseStopsGameTime()
        {
            Host.Reset();
            Start("Level", Core());
            AwesomeCore core = AwesomeCore.Instance;

            // While paused, a 0.1 s step gives a deltaTime of 0.
            core.SetPaused(true);
            Host.Step(0.1f);
            Assert.True(core.IsPaused);
            Assert.Equal(0f, Time.deltaTime);

            // Clearing IsPaused through the property restores timeScale 1, so a 0.1 s step is seen
            // as 0.1.
            core.IsPaused = false;
            Host.Step(0.1f);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0.1f, Time.deltaTime, 4);
        }

        // Job 14
        [Fact]
        public void PoolHandsOutInstancesInTurnAndDisposesNowOrAfterADelay()
        {
            Host.Reset();
            // Coin is listed in prefabsToPool before Start, so its pool exists from the start,
            // unlike the lazy case in the next test.
            GameObject coin = Prefab("Coin");
            PoolingManager poolPrefab = Prefab<PoolingManager>("PoolingManager");
            poolPrefab.prefabsToPool = new List<GameObject> { coin };
            Start("Level", Core(poolPrefab));
            PoolingManager pool = Manager<PoolingManager>();

            // GetInstance with a position places and activates the instance, which sits one level
            // below pool.Pools, hence the parent of its parent.
            GameObject first = pool.GetInstance(coin, new Vector3(1f, 2f, 3f), Quaternion.identity);
            GameObject second = pool.GetInstance(coin);
            Assert.NotSame(first, second);
            Assert.True(first.activeSelf);
            Assert.Equal(new Vector3(1f, 2f, 3f), first.transform.position);
            Assert.Same(pool.Pools.transform, first.transform.parent.parent);

            // Dispose without a delay deactivates at once. With a delay of 0.5 s the instance is
            // still active at 0.3 s and inactive by 0.6 s.
            pool.Dispose(first);
            Assert.False(first.activeSelf);
            pool.Dispose(second, 0.5f);
            Host.Run(0.3f, 0.1f);
            Assert.True(second.activeSelf);
            Host.Run(0.3f, 0.1f);
            Assert.False(second.activeSelf);

            // ten instances by default, handed out in turn
            GameObject third = pool.GetInstance(coin);
            // first and second took indices 0 and 1 of the ten, third takes 2 and this loop takes
            // 3 to 9, so the next call wraps back to first.
            for (int i = 3; i < 10; i++)
            {
                pool.GetInstance(coin);
            }
            Assert.Same(first, pool.GetInstance(coin));

            // one still in use is passed over while another is free
            pool.Dispose(first);
            // With first freed again, the next turn is second, which has been free since its
            // delayed disposal. Indices 2 to 9 are all still in use, so the turn after that wraps
            // round to first, and third stays active.
            Assert.Same(second, pool.GetInstance(coin));
            Assert.Same(first, pool.GetInstance(coin));
            Assert.True(third.activeSelf);
        }

        [Fact]
        public void PoolRegistersUnknownTemplatesLazilyWarnsOnBadDisposalsAndGrows()
        {
            Host.Reset();
            PoolingManager poolPrefab = Prefab<PoolingManager>("PoolingManager");
            // With an empty list, Gem has no pool until it is first asked for.
            poolPrefab.prefabsToPool = new List<GameObject>();
            Start("Level", Core(poolPrefab));
            PoolingManager pool = Manager<PoolingManager>();
            GameObject gem = Prefab("Gem");

            // The first request registers the template, logs the lazy loading and fills a pool of
            // 10 under one parent.
            GameObject instance = pool.GetInstance(gem);
            Assert.True(pool.IsTemplateRegistered(gem));
            Assert.True(pool.IsInstanceRegistered(instance));
            Assert.True(Logged("Lazy loading GameObject \"Gem\""));
            Assert.Equal(10, instance.transform.parent.childCount);

            // A second Dispose of the same instance only logs a warning, as does disposing an
            // object the pool never made.
            pool.Dispose(instance);
            pool.Dispose(instance);
            Assert.True(Logged("already disposed"));
            pool.Dispose(new GameObject("Stranger"));
            Assert.True(Logged("hasn't been registered"));

            // with all ten in use, the auto-expanding pool grows by half and hands out a new instance
            var inUse = new HashSet<GameObject>();
            // instance was disposed above, so these ten calls take all ten pooled objects; the
            // eleventh finds none free, and the pool grows from 10 to 15 children.
            for (int i = 0; i < 10; i++)
            {
                inUse.Add(pool.GetInstance(gem));
            }
            Assert.DoesNotContain(pool.GetInstance(gem), inUse);
            Assert.Equal(15, instance.transform.parent.childCount);
        }

        // Job 15
        [Fact]
        public void WorldManagerAddsCreatesAndFindsPlayers()
        {
            Host.Reset();
            // Hero is the default player prefab, yet the players are named Player1 and Player2 by
            // the order in which they join.
            WorldManager worldPrefab = Prefab<WorldManager>("WorldManager");
            worldPrefab.playerPrefab = Prefab<Player>("Hero");
            Start("Level", Core(worldPrefab));
            WorldManager world = Manager<WorldManager>();
            Transform spawn = new GameObject("Spawn").transform;
            spawn.position = new Vector3(5f, 0f, 2f);

            // AddPlayer and CreateDefaultPlayer share one list and one numbering: the added player
            // is first and is the main player, and the created one is second, at the spawn's
            // position under PlayersTransform.
            Player added = world.AddPlayer<Player>();
            Player created = world.CreateDefaultPlayer(spawn);

            Assert.Equal("Player1", added.name);
            Assert.Equal("Player2", created.name);
            Assert.Equal(spawn.position, created.transform.position);
            Assert.Same(world.PlayersTransform, created.transform.parent);
            Assert.Same(added, world.MainPlayer);
            // GetPlayer counts from 0 and gives null past the end; CreateDefaultPlayer with no
            // spawn gives null and adds no player, leaving the count at 2.
            Assert.Same(created, world.GetPlayer<Player>(1));
            Assert.Null(world.GetPlayer<Player>(2));
            Assert.Null(world.CreateDefaultPlayer(null));
            Assert.Equal(2, world.Players.Count);
        }
    }
}
