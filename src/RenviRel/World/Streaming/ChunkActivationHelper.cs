/*
 * Registers its chunk with the streamer on Awake, then destroys its own object.
 */
using UnityEngine;

namespace RenviRel.World.Streaming {
	public class ChunkActivationHelper : MonoBehaviour {
		public Chunk chunk;

		void Awake () {
			chunk.RegisterToStreamer();

			Destroy(gameObject);
		}
	}
}
