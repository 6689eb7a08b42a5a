// The city's chunk scenes "Chunk<index>" that ChunkStreamingManager loads additively: a baked chunk (inactive,
// its renderers, props and lightmap listed) and the helper that hands it to the streamer.
using System.Collections.Generic;
using RenviRel.World.Streaming;
using UnityEngine;

namespace Example
{
    public static class City
    {
        public const float Size = 80f;  // the grid size of a chunk

        static readonly Dictionary<int, Texture2D> lightmaps = new Dictionary<int, Texture2D>();

        // The chunk indices the shipped layout names.
        public static SortedSet<int> Indices()
        {
            SortedSet<int> indices = new SortedSet<int>();
            foreach (string cell in Parts.Data("RenviRel/World/Streaming/LevelLayout.txt").text.Split(',', '\n', '\r'))
            {
                if (cell.Length > 0)
                {
                    indices.Add(cell[0] - '0');
                }
            }
            return indices;
        }

        public static void Chunk(int index)
        {
            Chunk chunk = Parts.Add<Chunk>("Chunk" + index, null);
            MeshRenderer floor = Mesh("Floor", chunk.transform, new Vector3(0f, -0.05f, 0f), new Vector3(Size, 0.1f, Size));
            MeshRenderer building = Mesh("Building" + index, chunk.transform, new Vector3(25f, 5f + 5f * index, 25f), new Vector3(20f, 10f + 10f * index, 20f));
            BoxCollider crate = Parts.Box("Crate", chunk.transform, new Vector3(-25f, 0.5f, -25f), Vector3.one);
            Rigidbody prop = crate.gameObject.AddComponent<Rigidbody>();
            prop.isKinematic = true;
            prop.useGravity = false;

            chunk.floor = floor;
            chunk.Bounds = new Bounds(new Vector3(0f, 15f, 0f), new Vector3(Size, 30f, Size));
            chunk.renderers = new List<MeshRenderer> { floor, building };
            chunk.meshFilters = new List<MeshFilter> { floor.GetComponent<MeshFilter>(), building.GetComponent<MeshFilter>() };
            chunk.meshes = new List<Mesh> { chunk.meshFilters[0].sharedMesh, chunk.meshFilters[1].sharedMesh };
            chunk.colliders = new List<Collider> { crate };
            chunk.props = new List<Rigidbody> { prop };
            crate.enabled = false;

            // the chunk's lightmap joins the loaded ones, as an additive load brings it
            Texture2D map;
            if (!lightmaps.TryGetValue(index, out map))
            {
                map = lightmaps[index] = new Texture2D(256, 256) { name = "Lightmap-Chunk" + index };
            }
            List<LightmapData> maps = new List<LightmapData>(LightmapSettings.lightmaps);
            maps.Add(new LightmapData { lightmapFar = map, lightmapNear = map });
            LightmapSettings.lightmaps = maps.ToArray();
            floor.lightmapIndex = building.lightmapIndex = maps.Count - 1;

            chunk.gameObject.SetActive(false);
            Parts.Add<ChunkActivationHelper>("ChunkActivationHelper", null).chunk = chunk;
        }

        static MeshRenderer Mesh(string name, Transform parent, Vector3 center, Vector3 size)
        {
            GameObject go = Parts.Obj(name, parent, center.x, center.y, center.z);
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name, bounds = new Bounds(Vector3.zero, size) };
            return go.AddComponent<MeshRenderer>();
        }
    }
}
