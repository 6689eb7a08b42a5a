/*
 * Holds a Chunk reference for a scene, with no behaviour of its own.
 */
using UnityEngine;

namespace RenviRel.World.Streaming{
	public class ChunkSceneInfo : MonoBehaviour {
		public Chunk Chunk;
	}
}
