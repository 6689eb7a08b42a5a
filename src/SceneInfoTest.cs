/*
 * Holds a Chunk reference on the "Info" object that AsyncSceneLoadTest's cleanup loop finds and
 * destroys.
 */
using UnityEngine;
using RenviRel.World.Streaming;

public class SceneInfoTest : MonoBehaviour
{
    public Chunk prefab;
}
