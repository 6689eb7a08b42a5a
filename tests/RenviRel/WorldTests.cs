/*
 * Checks chunk streaming over a 3 by 3 raster, chunk baking, the fire-fighting zone with its hose,
 * HUD help and wheel patch, the loading splash, and small effect and demo scripts. The streaming
 * and splash tests start real scenes with Kit.Start; the others call Host.Reset and build objects
 * with the Parts helpers, or register a scene builder and load it. Time moves only through
 * Host.Step and Host.Run, so each timed check is framed by a moment before and a moment after the
 * expected change.
 */
using System.Collections.Generic;
using System.Linq;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Hud;
using AwesomeEngine.Gui.Hud.Parts;
using RenviRel.Management.GameModes.FireFighting;
using RenviRel.World.Streaming;
using UnityEngine;
using Xunit;
using Parts = global::Example.Parts;

namespace Tests.RenviRel
{
    public class WorldTests
    {
        /// <summary>
        /// Reads a chunk's raster cell back from its name: the text between index 6 and the first
        /// ')' is split on ':' into x and y. For example, a name with "1:2)" starting at index 6
        /// gives (1, 2).
        /// </summary>
        static Vector2 RasterOf(Chunk chunk)
        {
            string[] xy = chunk.name.Substring(6, chunk.name.IndexOf(')') - 6).Split(':');
            return new Vector2(float.Parse(xy[0]), float.Parse(xy[1]));
        }

        // Job 30: the chunks around the target are loaded from the layout, placed and turned on the grid; far ones dropped.
        [Fact]
        public void CityStreamsTheLayoutsChunksAroundTheTarget()
        {
            Kit.Start("TheCityGolfLane1");
            ChunkStreamingManager city = Manager<ChunkStreamingManager>.Instance;
            int loadedEvents = 0;
            city.OnChunksLoaded += () => loadedEvents++;
            // Rows are split on '\n' and cells on ','; in each cell, the first character is
            // matched against the chunk name's suffix and the second picks a turn from the table
            // below.
            string[][] layout = Parts.Data("RenviRel/World/Streaming/LevelLayout.txt").text.Split('\n').Select(l => l.Split(',')).ToArray();
            // Every cell of the 3 by 3 raster, in row order; for example, i = 5 gives (5 % 3, 5 /
            // 3) = (2, 1).
            Vector2[] grid = Enumerable.Range(0, 9).Select(i => new Vector2(i % 3, i / 3)).ToArray();
            Dictionary<char, float> turn = new Dictionary<char, float> { { 'n', 180f }, { 'e', 270f }, { 's', 0f }, { 'w', 90f } };

            // An edge cell and then a corner cell, so the set of visible chunks changes between
            // the two passes and loading and dropping are both exercised.
            foreach (Vector2 target in new[] { new Vector2(1f, 0f), new Vector2(2f, 2f) })
            {
                // The target is placed on the cell's world x and z at height 0.
                city.target = Parts.Obj("Target", null, city.GetRasterWorldPosition(target).x, 0f, city.GetRasterWorldPosition(target).z).transform;
                Host.Run(4f);

                Chunk[] chunks = Object.FindObjectsOfType<Chunk>();
                // Together with the IsChunkVisible check for each chunk below, equal counts mean
                // no visible cell lacks a chunk and no far chunk is left behind.
                Assert.Equal(grid.Count(city.IsChunkVisible), chunks.Length);
                foreach (Chunk chunk in chunks)
                {
                    Vector2 at = RasterOf(chunk);
                    // The layout is indexed by row (y) first and column (x) second.
                    string cell = layout[(int)at.y][(int)at.x];
                    Assert.True(city.IsChunkVisible(at));
                    Assert.EndsWith("-i" + cell[0], chunk.name);
                    Assert.Equal(turn[cell[1]], chunk.transform.eulerAngles.y, 3);
                    Assert.Equal(city.GetRasterWorldPosition(at), chunk.transform.position);
                    // Physics is on only within physicsActivationDistance raster units; from the
                    // target (2, 2), the cell (1, 0) is sqrt(1 + 4), about 2.24, away.
                    Assert.Equal(Vector2.Distance(at, target) <= city.physicsActivationDistance, chunk.ArePhysicsActive);
                }
            }
            // At least one load event per target pass; more are allowed.
            Assert.True(loadedEvents >= 2);
            Texture2D[] maps = LightmapSettings.lightmaps.Select(m => m.lightmapFar).ToArray();
            // No lightmap texture may appear twice in the lightmap list after chunks have been
            // loaded and dropped.
            Assert.Equal(maps.Length, maps.Distinct().Count());

            // the target turns back while a chunk loads: that chunk is dropped without an error and the chunks after it still load
            Vector3 back = city.target.position;
            // An interval of 0 makes visibility update on every frame, so a load can start within
            // the stepping loop below.
            city.visibilityUpdateInterval = 0f;
            city.target.position = city.GetRasterWorldPosition(new Vector2(0f, 0f));
            // Stepping stops as soon as some cell is loading, and the 30-frame cap ends the loop
            // if none starts.
            for (int frame = 0; frame < 30 && !grid.Any(city.IsChunkLoading); frame++)
                Host.Step();
            // Moving the target back leaves the chunk that is still loading out of range.
            city.target.position = back;
            Host.Step();
            city.visibilityUpdateInterval = 0.5f;
            Host.Run(4f);
            Assert.DoesNotContain(Host.Log, l => l.Contains("Exception"));
            Assert.Equal(grid.Count(city.IsChunkVisible), Object.FindObjectsOfType<Chunk>().Count(c => city.IsChunkVisible(RasterOf(c))));
            Assert.Equal(grid.Count(city.IsChunkVisible), Object.FindObjectsOfType<Chunk>().Length);

            // a layout saved with other line breaks and a last line break reads the same
            city.levelLayout = Host.MakeTextAsset("LevelLayout", string.Join("\r\n", layout.Select(l => string.Join(",", l))) + "\r\n");
            city.ReadLevelLayout();
            Assert.True(city.IsPositionOnRaster(new Vector2(2f, 2f)));
            // Cells (0, 3) and (3, 0) lie just past the 3 by 3 raster, so the trailing break must
            // not have added a row.
            Assert.False(city.IsPositionOnRaster(new Vector2(0f, 3f)) || city.IsPositionOnRaster(new Vector2(3f, 0f)));
        }

        // Job 30: baking a chunk lists its parts, sets up its props' physics (off) and puts its pivot at the bottom.
        [Fact]
        public void BakeListsTheChunksPartsAndPutsItsPivotAtTheBottom()
        {
            Host.Reset();
            // The chunk sits at (3, 2, 0); its floor child at local (0, -1, 0) is at world (3, 1,
            // 0).
            Chunk chunk = Parts.Add<Chunk>("Chunk", null, 3f, 2f, 0f);
            GameObject floor = Parts.Obj("Floor", chunk.transform, 0f, -1f, 0f);
            // Bounds 2 high and centred on the floor's origin put the floor's bottom at world y 0,
            // which is where the pivot must move.
            floor.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(10f, 2f, 10f)) };
            chunk.floor = floor.AddComponent<MeshRenderer>();
            BoxCollider wall = Parts.Box("Wall", chunk.transform, new Vector3(2f, 1f, 0f), Vector3.one);
            // The static wall gets a kinematic rigidbody but is not listed as a prop; the
            // non-static crate becomes the only prop.
            wall.gameObject.isStatic = true;
            BoxCollider crate = Parts.Box("Crate", chunk.transform, new Vector3(-2f, 1f, 0f), Vector3.one);

            chunk.Bake();

            Assert.Equal(new[] { chunk.floor }, chunk.renderers);
            Assert.Equal(2, chunk.colliders.Count);
            Assert.Equal(new[] { crate.rigidbody }, chunk.props);
            Assert.True(wall.rigidbody.isKinematic);
            Assert.True(crate.rigidbody.isKinematic && !crate.enabled && !chunk.ArePhysicsActive);
            // The pivot drops from y 2 to the floor's bottom at y 0.
            Assert.Equal(new Vector3(3f, 0f, 0f), chunk.transform.position);
            // The crate keeps its world position: (3 - 2, 2 + 1, 0) = (1, 3, 0) before and after
            // the bake.
            Assert.Equal(new Vector3(1f, 3f, 0f), crate.transform.position);
            Assert.False(chunk.gameObject.activeSelf);
            Assert.Same(chunk, Object.FindObjectOfType<ChunkActivationHelper>().chunk);

            // a second chunk baked in the same scene gets its own helper; the first keeps its own
            Chunk second = Parts.Add<Chunk>("Chunk2", null);
            second.floor = chunk.floor;
            second.Bake();
            // Sorting by name puts "Chunk" before "Chunk2", so each helper must point at its own
            // chunk.
            Assert.Equal(new[] { chunk, second }, Object.FindObjectsOfType<ChunkActivationHelper>().Select(h => h.chunk).OrderBy(c => c.name));
        }

        // Job 29: staying in the zone switches to the building camera; the hose puts out each fire it holds for 0.2 s;
        // all out calls back and restores the camera; the HUD help fades in and out; the rear wheels are copied.
        [Fact]
        public void FireFightingZoneHoseAndHud()
        {
            Host.Reset();
            Host.RegisterScene("Fire", () =>
            {
                HudManager hud = Parts.Manager<HudManager>();
                FireFightingHudPart part = Parts.Prefab(Parts.Add<FireFightingHudPart>("FireHud", null));
                part.textHelpSpray = Parts.Text("HelpSpray", part.transform, 0f, 0f);
                // The help text starts fully transparent.
                part.textHelpSpray.color = new Color(1f, 1f, 1f, 0f);
                hud.HudParts = new List<HudPart> { part };
                Parts.Gui();
                Parts.Scene(hud);
                Parts.Camera("Main", new Vector3(0f, 2f, -10f), true);

                ExtinguishZone zone = Parts.Add<ExtinguishZone>("Zone", null);
                // A 6 by 4 by 6 trigger around the origin; the truck body added below at (0, 1, 0)
                // lies inside it.
                zone.GetComponent<BoxCollider>().size = new Vector3(6f, 4f, 6f);
                zone.BuildingCamera = Parts.Camera("BuildingCamera", new Vector3(0f, 5f, 0f), false);
                zone.FiresRoot = Parts.Obj("Fires", zone.transform).transform;
                zone.SmokeRoot = Parts.Obj("Smoke", zone.transform).transform;
                Parts.Obj("Fire1", zone.FiresRoot, -2f, 5f, 20f);
                Parts.Obj("Fire2", zone.FiresRoot, 2f, 5f, 20f);
                Parts.Obj("Smoke1", zone.SmokeRoot, 0f, 8f, 20f);
                // There are only two fire children, so at most two fires can be active whatever
                // the maximum says.
                zone.FiresMinimum = 2;
                zone.FiresMaximum = 3;

                HoseController hose = Parts.Add<HoseController>("Hose", null);
                hose.WaterBeam = Parts.Obj("WaterBeam", hose.transform);
                hose.Splash = Parts.Obj("Splash", null);

                FireTruckWheelPatch patch = Parts.Add<FireTruckWheelPatch>("Truck", null);
                // Both rear wheels share one transform, as do both imposed wheels, so one copy
                // serves both sides.
                patch.RearLeft = patch.RearRight = Parts.Obj("Rear", null, 0f, 0.4f, 0f).transform;
                patch.ImposeRearLeft = patch.ImposeRearRight = Parts.Obj("Imposed", null, 0f, 1f, 3f).transform;
                patch.RearLeft.rotation = Quaternion.Euler(30f, 0f, 0f);
            });
            Host.LoadScene("Fire");
            ExtinguishZone zone = Object.FindObjectOfType<ExtinguishZone>();
            int inPosition = 0;
            zone.OnPlayerInPosition += z => inPosition++;
            Rigidbody truck = Parts.Add<Rigidbody>("TruckBody", null, 0f, 1f, 0f);
            truck.isKinematic = true;
            truck.gameObject.AddComponent<BoxCollider>();
            Host.Run(0.5f);
            // After 0.5 s in the zone the camera is still off, and by 1.5 s it is on.
            Assert.False(zone.BuildingCamera.enabled);
            Host.Run(1f);
            Assert.True(zone.BuildingCamera.enabled);
            Assert.True(inPosition > 0);
            Transform imposed = GameObject.Find("Imposed").transform;
            // Only the wheel's height is taken: the imposed wheel keeps x 0 and z 3 and takes y
            // 0.4 from the rear wheel, along with its 30-degree tilt.
            Assert.Equal(new Vector3(0f, 0.4f, 3f), imposed.position);
            Assert.True(Quaternion.Angle(Quaternion.Euler(30f, 0f, 0f), imposed.rotation) < 0.01f);

            // once the player is in position, the zone is done with (OnTriggerStay skips a disabled zone)
            zone.enabled = false;
            zone.SetFireAndSmokeEnabled(true);
            Assert.Equal(2, zone.ActiveFires.Count);
            HoseController hose = Object.FindObjectOfType<HoseController>();
            int allOut = 0;
            hose.OnFiresExtinguished += h => allOut++;
            Camera main = Camera.main;
            // Handing the hose the zone turns off the main camera.
            hose.SetExtinguishZone(zone);
            Assert.False(main.enabled);

            foreach (Transform fire in zone.ActiveFires.ToArray())
            {
                // The mouse is held down at the fire's screen point as seen by the building
                // camera.
                Host.SetMouse(true, zone.BuildingCamera.WorldToScreenPoint(fire.position));
                Host.Step();
                Assert.True(fire.gameObject.activeSelf);
                // 0.3 s of holding passes the 0.2 s needed to put the fire out.
                Host.Run(0.3f);
                Assert.False(fire.gameObject.activeSelf);
            }
            Host.SetMouse(false, Vector3.zero);
            // The callback is checked only after the mouse is released and a frame has run, and it
            // must fire exactly once.
            Host.Step();
            Assert.Equal(1, allOut);
            Assert.True(main.enabled);
            Assert.False(zone.BuildingCamera.enabled);
            Assert.False(GameObject.Find("Zone/Smoke").transform.GetChild(0).gameObject.activeSelf);

            FireFightingHudPart part = HudManager.GetHudPart<FireFightingHudPart>();
            TextMesh help = part.textHelpSpray;
            Assert.Equal(1f, help.color.a);
            // Three seconds after the showing, the help text has faded back out.
            Host.Run(3f);
            Assert.Equal(0f, help.color.a);

            // shown again while it stays: the earlier showing's fade-out does not hide the later one
            part.ShowSprayHelpMessage();
            Host.Run(1.5f);
            // The second showing comes 1.5 s after the first; at 3.4 s the text is still fully
            // visible, and at 5.4 s, 3.9 s after the second showing, it has faded.
            part.ShowSprayHelpMessage();
            Host.Run(1.9f);
            Assert.Equal(1f, help.color.a);
            Host.Run(2f);
            Assert.Equal(0f, help.color.a);
        }

        // Job 31: the loading splash loads its next scene after a second.
        [Fact]
        public void LoadMenuLoadsTheNextSceneAfterASecond()
        {
            Kit.Start("LoadingMainMenu");
            // At 0.8 s the splash is still loaded and at 1.2 s the menu is, so the switch falls
            // between the two.
            Host.Run(0.8f);
            Assert.Equal("LoadingMainMenu", Application.loadedLevelName);
            Host.Run(0.4f);
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        // Job 31: a click pauses the turning model and resuming turns it the other way; the effect fix replays.
        [Fact]
        public void SmallSceneScriptsDoTheirWork()
        {
            Host.Reset();
            Camera camera = Parts.Camera("Main", new Vector3(0f, 0f, -10f), true);
            GameObject model = Parts.Box("Model", null, Vector3.zero, Vector3.one).gameObject;
            model.AddComponent<Animation>().AddClip(Parts.Animation("idle1"), "idle1");
            AutoRotateObject rotate = model.AddComponent<AutoRotateObject>();
            ParticleSystem sparks = Parts.Add<ParticleSystem>("Sparks", null);
            sparks.gameObject.AddComponent<CFX_ShurikenThreadFix>();

            Host.Step();
            // A single frame is enough for the sparks to emit and play and for the model to start
            // turning.
            Assert.True(sparks.enableEmission && sparks.isPlaying);
            Assert.True(model.animation.IsPlaying("idle1"));
            Assert.True(model.transform.eulerAngles.y > 0f);

            Vector3 screen = camera.WorldToScreenPoint(Vector3.zero);
            // Two press-and-release pairs: the first pauses the turning and the second resumes it
            // in the opposite direction.
            for (int click = 0; click < 2; click++)
            {
                Host.SetMouse(true, screen);
                Host.Step();
                Host.SetMouse(false, screen);
                Host.Step();
            }
            Assert.Equal(-1, rotate.dir);
            float before = model.transform.eulerAngles.y;
            Host.Step();
            Assert.True(model.transform.eulerAngles.y < before);

            // a GUI sign locked to the middle of the Gui camera's view; an effect flying along its turned axis
            Camera gui = Parts.Camera("Gui", new Vector3(0f, 5f, -10f), false);
            LockScreenPos sign = Parts.Add<LockScreenPos>("Sign", null);
            sign.Refresh();
            // The sign goes one unit along z from the Gui camera at (0, 5, -10), which gives (0,
            // 5, -9).
            Assert.Equal(new Vector3(0f, 5f, -9f), sign.transform.position);
            CFX_Demo_Translate flame = Parts.Add<CFX_Demo_Translate>("Flame", null);
            flame.rotation = new Vector3(0f, 1f, 0f);
            flame.speed = 3f;
            Host.Run(1f);
            // At speed 3 for 1 s, the flame ends 3 units along its turned forward axis from the
            // origin.
            Assert.True(Vector3.Distance(flame.transform.forward * 3f, flame.transform.position) < 0.01f);
        }

        // Job 31: the loading checks load a scene additively, and an asset bundle from the streaming assets.
        [Fact]
        public void AsyncSceneLoadTestLoadsAnAdditiveSceneAndAnAssetBundle()
        {
            Host.Reset();
            Host.RegisterScene("Extra", () => new GameObject("Root"));
            System.IO.Directory.CreateDirectory(Application.streamingAssetsPath);
            // Writes a file under the streaming-assets path for the bundle download to read.
            System.IO.File.WriteAllText(Application.streamingAssetsPath + "/test.unity3d", "bundle");
            AsyncSceneLoadTest loader = Parts.Add<AsyncSceneLoadTest>("Loader", null);
            loader.sceneName = "Extra";
            Host.Step();

            loader.Test();
            loader.StartCoroutine(loader.DownloadFromStreamingAssetsFolder(loader.assetBundleName));
            Host.Run(1.5f);
            // At 1.5 s the additive scene's Root does not exist yet; by 2.5 s it must.
            Assert.Null(GameObject.Find("Root"));
            Host.Run(1f);

            Assert.NotNull(GameObject.Find("Root"));
            Assert.Contains("Loading complete", Host.Log);
            Assert.Contains("AssetBundle ready.", Host.Log);
        }
    }
}
