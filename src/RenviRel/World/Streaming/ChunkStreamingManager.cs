namespace RenviRel.World.Streaming
{
    using AwesomeEngine.Core.Managers;
    using AwesomeEngine.World;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using UnityEngine;

    /*
     * ChunkStreamingManager visibility map is created by iterating through the maximum amount of chunks in view.   
     * Each map position refers to a raster position in the world, each unit in the raster translates to a unique chunk in the city
     * To prevent unloading/loading chunks within 1 cycle, we store the last map in memory which is called the 'cleared buffer'. 
     * The next time we're updating the chunks we can use this buffer and store the chunks again into our list,
     * any remaining chunks get cleared before updating the map memory.
     */
    public class ChunkStreamingManager : Manager<ChunkStreamingManager>
    {
        #region Delegates
        public delegate void StreamingEventHandler();
        #endregion

        #region Events
        public event StreamingEventHandler OnChunksLoaded;
        #endregion

        #region Enums
        public enum VisibilityShape
        {
            Auto,
            Cross
        }
        #endregion

        #region Fields
        // Level layout text file
        public TextAsset levelLayout;
        // The shape of the visibility map
        public VisibilityShape visibilityShape = VisibilityShape.Cross;
        // The size of each grid section that makes of the chunk layout
        public Vector3 gridSize = new Vector3(10, 10, 10);
        // The direction the chunks are layed out from (top-down) world-space
        public Vector2 layoutDirection = new Vector2(-1, 1);
        // Keeps track of the chunks that are not yet moved to its position.
        Queue<Chunk> newChunkInstances = new Queue<Chunk>();
        // Chunks visibility from camera includes chunkMargin
        public int chunkMargin = 1;
        // How often we update the visibility map
        public float visibilityUpdateInterval = 0.5f;
        // How often we load chunks
        public float chunkLoadInterval = 0.30f;
        // AsyncOperation thread priority
        public ThreadPriority chunkLoadPriority = ThreadPriority.Normal;
        // Activate physics on chunks within the set distance
        public float physicsActivationDistance = 1f;
        // To which we calculate chunk & visibility
        public bool targetPlayer = false;
        public Transform target;
        // Draw debug circles
        public bool drawTestSpheres = false;
        #endregion

        #region Internal Variables
        // Visibility map tick
        float currentVismapTime = 0f;
        // Chunk load tick
        float currentChunkLoadTime = 0f;
        // Make sure only 1 chunk is being loaded at a time (synchronous)
        bool chunkLoadLocked = false;
        // The currently active chunks in the game
        Dictionary<Vector2, Chunk> activeChunks = new Dictionary<Vector2, Chunk>();
        // The currently visible chunk rasters based on players position
        Dictionary<Vector2, float> visibilityMap = new Dictionary<Vector2, float>();
        // Chunk(s) that are to be loaded at the next chunk load interval 
        public Dictionary<Vector2, bool> pendingChunks = new Dictionary<Vector2, bool>();
        #endregion

        #region Generated variables
        // The unit dimensions of the chunk map
        Vector2 raster;
        // Indices corresponding to a .unity3d file stored in StreamingAssets
        int[,] indices;
        // Indices for chunk rotation   { U, R, D, L }
        int[,] rotations;
        #endregion

        #region Buffers
        // Buffer used to store chunks from the last visibility map
        Dictionary<Vector2, Chunk> activeChunksBuffer = new Dictionary<Vector2, Chunk>(20);
        // Keep track of which chunks are loading at the moment
        HashSet<Vector2> chunksCurrentlyLoading = new HashSet<Vector2>();
        // Buffer for cleaning up the pending chunks that are not visible anymore
        List<Vector2> pendingChunkCleanupBuffer = new List<Vector2>(20);
        // Buffer for comparing chunk lightmaps
        Dictionary<int, LightmapData> lightmapDiffBuffer = new Dictionary<int, LightmapData>(5);
        // Buffer for lightmap index translations
        Dictionary<int, int> lightmapIndexTranslationBuffer = new Dictionary<int, int>(30);
        #endregion

        #region Camera related variables
        float lastCamFov;
        float lastCamFarClip;
        float circularCameraRange;
        #endregion

        Transform transformChunks;
        Transform transformColliders;
        
        // Direction to integers
        Dictionary<char, int> cardinalDirections = new Dictionary<char,int>()
        {
            { 'n', 0 },
            { 'e', 1 },
            { 's', 2 },
            { 'w', 3 }
        };
        // Preset rotations for chunks
        Quaternion[] presetRotations = new Quaternion[]
        {
            Quaternion.Euler(new Vector3(0, 180, 0)),
            Quaternion.Euler(new Vector3(0, 270, 0)),
            Quaternion.Euler(new Vector3(0, 0, 0)),
            Quaternion.Euler(new Vector3(0, 90, 0)),
        };

        // Build a map of colliders at raster position
        Dictionary<Vector2, Collider> colliders = new Dictionary<Vector2, Collider>();

        // Save game objects by chunk raster
        Dictionary<Vector2, List<GameObject>> gameObjectsPerChunks = new Dictionary<Vector2, List<GameObject>>();

        // Because GameObject.name cannot be changed
        Dictionary<GameObject, Vector2> gameObjectRegistry = new Dictionary<GameObject, Vector2>();

        protected override void AwakeManager()
        {
            Initialize();

            // Create container for loading chunk colliders
            transformChunks = VerifyTransformChild(this.transform, "Chunks");
            transformColliders = VerifyTransformChild(this.transform, "Colliders");

            GameObject go = new GameObject("Dummy");
            go.transform.position = new Vector3(-300, 0);
            AddGameObject(go);
        }

        void Initialize()
        {
            Application.backgroundLoadingPriority = chunkLoadPriority;

            ReadLevelLayout();
        }

        protected override void UpdateManager()
        {
            UpdateVisibilityInterval();
            UpdateChunkInterval();
        }

        // Construct a visibility map for chunks within users range
        void UpdateVisibilityInterval()
        {
            if ((currentVismapTime += Time.deltaTime) < visibilityUpdateInterval)
                return;

            currentVismapTime = 0;

            if (targetPlayer)
            {
                Player player = WorldManager.Instance.MainPlayer;
                target = player.GetTransform();
            }

            visibilityMap.Clear();

            if (target != null)
                UpdateVisibility(target.position);

            CompareVisibilityMaps();
        }

        // Calculate raster positions for different shapes
        void UpdateVisibility(Vector3 position)
        {
            UpdateCameraRelated();

            // Origin
            Vector2 rasterPos = GetRasterPosition(position);

            switch (visibilityShape)
            {
                case VisibilityShape.Auto:
                    UpdateVisibilityMapAuto(rasterPos);
                break;

                case VisibilityShape.Cross:
                    UpdateVisibilityMapCross(rasterPos);
                break;
            }
        }

        void UpdateCameraRelated()
        {
            Camera mainCamera = Camera.main;

            // Update Camera Related
            float fieldOfView = mainCamera.fieldOfView;
            float farClipPlane = mainCamera.farClipPlane;

            if (lastCamFov != fieldOfView || lastCamFarClip != farClipPlane)
            {
                OnCameraPropertiesChanged(mainCamera);

                lastCamFov = fieldOfView;
                lastCamFarClip = farClipPlane;
            }
        }

        // Cross-shaped visibility map
        void UpdateVisibilityMapCross(Vector2 rasterPos)
        {
            Vector2 chunkRange = GetChunkRange();
            Vector2 maximumSteps = chunkRange * 2;
            Vector2 center = new Vector2(Mathf.RoundToInt(maximumSteps.x / 2), Mathf.RoundToInt(maximumSteps.y / 2));

            // Y-axis stride
            for (int y = 0; y <= maximumSteps.y; y++)
            {
                Vector2 currentPos = new Vector2(rasterPos.x, rasterPos.y + (y - center.y));
                RegisterVisibilityMapPosition(currentPos, rasterPos);
            }

            // X-axis stride 
            for (int x = 0; x <= maximumSteps.x; x++)
            {
                Vector2 currentPos = new Vector2(rasterPos.x + (x - center.x), rasterPos.y);
                RegisterVisibilityMapPosition(currentPos, rasterPos);
            }
        }

        // Square-shaped visibility map
        void UpdateVisibilityMapAuto(Vector2 rasterPos)
        {
            Vector2 chunkRange = GetChunkRange();
            Vector2 maximumSteps = new Vector2(Mathf.RoundToInt(chunkRange.x * 2), Mathf.RoundToInt(chunkRange.y * 2));

            maximumSteps.x = maximumSteps.x % 2 == 0 ? maximumSteps.x + 1 : maximumSteps.x;
            maximumSteps.y = maximumSteps.y % 2 == 0 ? maximumSteps.y + 1 : maximumSteps.y;

            Vector2 center = new Vector2(Mathf.FloorToInt(maximumSteps.x / 2), Mathf.FloorToInt(maximumSteps.y / 2));

            for (int y = 0; y < maximumSteps.y; y++)
            {
                for (int x = 0; x < maximumSteps.x; x++)
                {
                    // Iterator
                    Vector2 current = new Vector2(x - center.x, y - center.y);

                    // Raster position
                    Vector2 currentPos = new Vector2(rasterPos.x + current.x, rasterPos.y + current.y);

                    RegisterVisibilityMapPosition(currentPos, rasterPos);
                }
            }
        }
        
        // Compare last visibility map with current one (by this point it's already updated)
        void CompareVisibilityMaps()
        {
            // Check the keys of the visibility map with the last one
            // If there is a match try to put the items in the buffer instead of destroying
            // Otherwise unload the chunk
            // Pending chunks are exempt because the visibility map is synchronous
            
            foreach (Vector2 key in visibilityMap.Keys)
            {
                if (activeChunks.ContainsKey(key))
                {
                    activeChunksBuffer[key] = activeChunks[key];
                    activeChunks.Remove(key);
                    continue;
                }

                if (!IsChunkLoadPending(key) && !IsChunkLoading(key))
                    EnqueueChunkForLoading(key);
            }
            
            // These chunks are not detected in the current visibility map
            // Thus we destroy them (unless they are pending for loading which is cancelled in the visibility map check)
            List<Vector2> keys = new List<Vector2>(activeChunks.Keys);
            foreach (Vector2 key in keys)
            {
                DestroyChunk(key);
            }

            // Swap the activeChunks with the activeChunksBuffer (which now only contains the visible chunks)
            Dictionary<Vector2, Chunk> temp = activeChunks;
            activeChunks = activeChunksBuffer;
            activeChunksBuffer = temp;
        }

        // Registering a chunk as visible
        void RegisterVisibilityMapPosition(Vector2 chunkRasterPos, Vector2 targetRasterPos)
        {
            if (visibilityMap.ContainsKey(chunkRasterPos))
                return;

            if (IsPositionOnRaster(chunkRasterPos))
            {
                // Cache values for chunk load sorting
                visibilityMap[chunkRasterPos] = Vector2.Distance(chunkRasterPos, targetRasterPos);                
            }
        }
        
        public bool IsChunkVisible(Vector2 chunkPos)
        {
            return visibilityMap.ContainsKey(chunkPos);
        }

        Vector2 GetChunkRange()
        {
            return new Vector2(
                Mathf.CeilToInt(circularCameraRange / gridSize.x) + chunkMargin, 
                Mathf.CeilToInt(circularCameraRange / gridSize.z) + chunkMargin);
        }

        public Vector3 GetRasterWorldPosition(Vector2 rasterPos)
        {
            return new Vector3(
                rasterPos.x * gridSize.x * layoutDirection.x, 
                0, 
                rasterPos.y * gridSize.z * layoutDirection.y);
        }
       
        public Vector2 GetRasterPosition(Vector3 worldPosition)
        {
            return new Vector2(
                Mathf.RoundToInt(worldPosition.x / gridSize.x * layoutDirection.x), 
                Mathf.RoundToInt(worldPosition.z / gridSize.z) * layoutDirection.y);
        }

        float GetRasterPosAngleRelToTarget(Vector2 chunkPos)
        {
            return Vector3.Angle(target.forward, GetRasterWorldPosition(chunkPos) - target.position);
        }
        
        public bool IsPositionOnRaster(Vector2 chunkPos)
        {
            return chunkPos.x >= 0 && chunkPos.x < raster.x && chunkPos.y >= 0 && chunkPos.y < raster.y;
        }

        public bool IsRasterPositionWithinCameraRange(Vector2 chunkPos)
        {
            Vector3 chunkWorldPosition = GetRasterWorldPosition(chunkPos);
            float distance = Vector3.Distance(chunkWorldPosition, target.position);
            return distance <= circularCameraRange;
        }

        int GetChunkIndex(Vector2 chunkPos)
        {
            return indices[(int)chunkPos.x, (int)chunkPos.y];
        }
        
        Quaternion GetChunkRotation(Vector3 chunkPos)
        {
            int presetIter = rotations[(int)chunkPos.x, (int)chunkPos.y];
            return presetRotations[presetIter];
        }

        // Loads a single chunk from the pending chunk dictionary
        void UpdateChunkInterval()
        {
            if ((currentChunkLoadTime += Time.deltaTime) < chunkLoadInterval || chunkLoadLocked)
                return;

            currentChunkLoadTime = 0;

            
            // We only update the loading since we need to update the physics even if no chunk is being loaded (due to the visibilityMap update)
            UpdateChunkLoading();
            

            // Chunk physics
            foreach(KeyValuePair<Vector2, Chunk> pair in activeChunks)
            {
                Vector2 chunkPos = pair.Key;
                Chunk chunk = pair.Value;

                float chunkDistance = visibilityMap.ContainsKey(chunkPos) ? visibilityMap[chunkPos] : float.MaxValue;
                
                // Activate chunk physics if chunk is within settings
                if (chunkDistance <= physicsActivationDistance && !chunk.ArePhysicsActive)
                    chunk.SetPhysicsEnabled(true);
                // Deactivate chunk physics otherwise
                else if (chunkDistance > physicsActivationDistance && chunk.ArePhysicsActive)
                    chunk.SetPhysicsEnabled(false);
            }
        }

        void UpdateChunkLoading()
        {
            // Clean up pending chunks that are not visible
            CleanupPendingChunks();

            // Skip if nothing to load
            if (pendingChunks.Count == 0)
                return;
            
            // Sort by angle relative to the target & load chunk with the LOWEST angle value
            Vector2 first = (from c in pendingChunks.Keys
                             orderby GetRasterPosAngleRelToTarget(c) ascending
                             select c).First();

            // Remove pending chunk array and transfer the chunk to an actual object in the world ~
            pendingChunks.Remove(first);
            LoadChunk(first);                      
        }
        
        // Queues a chunk for loading
        void EnqueueChunkForLoading(Vector2 chunkRasterPos)
        {
            if (IsChunkLoadPending(chunkRasterPos))
            {
                Debug.LogWarning("Ignoring chunk load because it is already loading (" + chunkRasterPos + ").");
                return;
            }
            
            GameObject collider = new GameObject("Collider_" + chunkRasterPos.x + "_" + chunkRasterPos.y);
            collider.transform.position = GetRasterWorldPosition(chunkRasterPos);
            collider.transform.parent = transformColliders;

            // Temporary physics until the chunk is loaded
            BoxCollider boxCollider = collider.AddComponent<BoxCollider>();
            boxCollider.size = gridSize;

            // Rigidbody to enable collision
            Rigidbody rigidbody = boxCollider.gameObject.AddComponent<Rigidbody>();

            rigidbody.isKinematic = true;
            rigidbody.useGravity = false;

            // Replace the placeholder left by an earlier load that registered no chunk
            if (colliders.ContainsKey(chunkRasterPos) && colliders[chunkRasterPos] != null)
                Destroy(colliders[chunkRasterPos].gameObject);

            // Assign collider to map
            colliders[chunkRasterPos] = boxCollider;

            pendingChunks.Add(chunkRasterPos, false);
        }

        void LoadChunk(Vector2 chunkPos)
        {
            // Keep track of which chunks are loading
            chunksCurrentlyLoading.Add(chunkPos);
            StartCoroutine(AsyncLoadChunk(chunkPos));
        }
        
        IEnumerator AsyncLoadChunk(Vector2 chunkPos)
        {
            // Lock parallel chunk loading
            chunkLoadLocked = true;

            int chunkIndex = indices[(int)chunkPos.x, (int)chunkPos.y];
            string chunkSceneName = "Chunk" + chunkIndex;

            float startingTime = Time.time;

            LightmapData[] oldLightmaps = LightmapSettings.lightmaps;

            AsyncOperation async = Application.LoadLevelAdditiveAsync(chunkSceneName);
            yield return async;

            // Logging
            float duration = Time.time - startingTime;
            Debug.Log("Chunk \"" + chunkSceneName + "\" loaded at position " + chunkPos + " in " + duration + "s. Rot: " + GetChunkRotation(chunkPos).eulerAngles);

            if (newChunkInstances.Count > 1)
            {
                Debug.LogWarning("Chunk load desync detected. Did you manually add a Chunk to the scene?");
            }

            if (newChunkInstances.Count == 0)
            {
                Debug.LogError("Unable to find chunk in scene \"" + chunkSceneName + "\".");
            }
            else
            {
                // Get the newly added chunk
                Chunk chunk = newChunkInstances.Dequeue();

                RemoveFromPendingChunks(chunkPos);

                OnChunkLoaded(chunk, chunkPos);

                FixLightmaps(chunk, oldLightmaps);
                
                // Register as active chunk
                activeChunks[chunkPos] = chunk;
            }
            
            chunksCurrentlyLoading.Remove(chunkPos);

            // Unlock parallel loading
            chunkLoadLocked = false;

            if (pendingChunks.Count == 0 && OnChunksLoaded != null)
                OnChunksLoaded();
        }

        void OnChunkLoaded(Chunk chunk, Vector2 chunkPos)
        {
            Vector3 rasterPosWorld = GetRasterWorldPosition(chunkPos);
            chunk.transform.position = rasterPosWorld;
            chunk.transform.rotation = GetChunkRotation(chunkPos);
            chunk.transform.parent = transformChunks;
            chunk.name = "Chunk(" + chunkPos.x + ":" + chunkPos.y + ")-i" + GetChunkIndex(chunkPos);
            chunk.gameObject.SetActive(true);

            if (gameObjectsPerChunks.ContainsKey(chunkPos))
            {
                List<GameObject> gos = gameObjectsPerChunks[chunkPos];
                foreach (GameObject go in gos)
                {
                    go.gameObject.SetActive(true);
                }
            }

            // Enable physics on chunks close to the target (a chunk that left the visibility map while loading is far)
            float chunkDistance = visibilityMap.ContainsKey(chunkPos) ? visibilityMap[chunkPos] : float.MaxValue;
            if (chunkDistance < physicsActivationDistance)
            {
                chunk.SetPhysicsEnabled(true);
            }
        }
               
        void OnChunkDestroyed(Vector2 chunkPos)
        {
            if (gameObjectsPerChunks.ContainsKey(chunkPos))
            {
                List<GameObject> gos = gameObjectsPerChunks[chunkPos];
                foreach (GameObject go in gos)
                {
                    go.gameObject.SetActive(false);
                }
            }
        }

        void CleanupPendingChunks()
        {
            if (pendingChunks.Count == 0)
                return;

            pendingChunkCleanupBuffer.Clear();
            
            // Remove chunks that are not visible anymore
            foreach (Vector2 chunkPos in pendingChunks.Keys)
            {
                if (!IsChunkVisible(chunkPos))
                    pendingChunkCleanupBuffer.Add(chunkPos);
            }

            if (pendingChunkCleanupBuffer.Count > 0)
            {
                Debug.Log("Cleaning up " + pendingChunkCleanupBuffer.Count + " pending chunk(s) that were out of the visibility map.");

                foreach (Vector2 pos in pendingChunkCleanupBuffer)
                {
                    RemoveFromPendingChunks(pos);
                }
            }

            pendingChunkCleanupBuffer.Clear();
        }

        // Remove pending chunk IO
        void RemoveFromPendingChunks(Vector2 chunkPos)
        {
            if (pendingChunks.ContainsKey(chunkPos))
                pendingChunks.Remove(chunkPos);

            if (colliders.ContainsKey(chunkPos))
            {
                Collider collider = colliders[chunkPos];
                Destroy(collider.gameObject);
            }
        }
        
        public void RegisterNewChunkInstance (Chunk chunk)
        {
            newChunkInstances.Enqueue(chunk);
        }

        public bool IsChunkLoadPending(Vector2 chunkPos)
        {
            return pendingChunks.ContainsKey(chunkPos);
        }

        public bool IsChunkLoading(Vector2 chunkPos)
        {
            return chunksCurrentlyLoading.Contains(chunkPos);
        }
        
        void DestroyChunk(Vector2 chunkPos)
        {
            Chunk chunk = activeChunks[chunkPos];

            Destroy(chunk.gameObject);
            activeChunks.Remove(chunkPos);

            OnChunkDestroyed(chunkPos);
        }

        // Check new lightmaps for duplicates (bug in unity) and reassign the indices in the renderers
        void FixLightmaps(Chunk chunk, LightmapData[] oldLightmaps)
        {
            if (chunk.renderers.Count == 0)
            {
                Debug.LogWarning("Chunk renderers are not cached. Aborting lightmap fix.");
                return;
            }
            
            // Lightmap only contains those of the most recent chunk :-(
            LightmapData[] newLightmaps = LightmapSettings.lightmaps;

            // Find out which of the lightmaps are attributed to the newest chunk that was load additively
            lightmapDiffBuffer.Clear();
            for (int i = oldLightmaps.Length; i < newLightmaps.Length; i++)
            {
                lightmapDiffBuffer[i] = newLightmaps[i];
            }

            lightmapIndexTranslationBuffer.Clear();
            
            List<LightmapData> newLightmapList = new List<LightmapData>(oldLightmaps);
            foreach (KeyValuePair<int, LightmapData> diff in lightmapDiffBuffer)
            {
                int diffKey = diff.Key;
                LightmapData diffLightmapData = diff.Value;

                // Check for duplicates
                int cachedLightmapIndex = newLightmapList.FindIndex(lmd => lmd.lightmapNear == diffLightmapData.lightmapNear && lmd.lightmapFar == diffLightmapData.lightmapFar);

                // Cache translation if exact match was found
                if (cachedLightmapIndex != -1)
                {
                    lightmapIndexTranslationBuffer[diffKey] = cachedLightmapIndex;
                    continue;
                }

                // Else append the new one to the list
                newLightmapList.Add(diffLightmapData);

                // Cache translation
                lightmapIndexTranslationBuffer[diffKey] = newLightmapList.Count - 1;
            }

            // Re-assign (since it got copied by value earlier)
            LightmapSettings.lightmaps = newLightmapList.ToArray();

            // Correct chunks renderer lightmap indices
            foreach (MeshRenderer renderer in chunk.renderers)
            {
                int lightmapIndex = renderer.lightmapIndex;
                if (lightmapIndex != -1)
                    renderer.lightmapIndex = lightmapIndexTranslationBuffer[renderer.lightmapIndex];
            }
        }

        // Read city layout as defined in the txt asset
        public void ReadLevelLayout()
        {
            string text = levelLayout.text;

            // Split lines by either line ending, skipping empty lines (such as after a last line break)
            string[] lines = text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            
            // Dimensions
            if (lines.Length == 0)
            {
                Debug.LogWarning("Level layout file is empty!");
                return;
            }

            string[] firstLine = lines[0].Split(',');

            raster = new Vector2(firstLine.Length, lines.Length);
            indices = new int[(int)raster.x, (int)raster.y];
            rotations = new int[(int)raster.x, (int)raster.y];

            int c = 0;
            foreach (string line in lines)
            {                
                string[] columns = line.Split(',');
                
                for (int i = 0; i < columns.Length; i++)
                {
                    string column = columns[i];
                    
                    indices[i, c] = int.Parse(column[0].ToString());

                    int presetIter = cardinalDirections[column[1]];
                    rotations[i, c] = presetIter;
                }
                            
                c++;
            }
        }
        
        public void AddGameObject(GameObject go)
        {
            if (gameObjectRegistry.ContainsKey(go))
                return;

            go.SetActive(false);

            Vector2 rasterPos = GetRasterPosition(go.transform.position);

            // Add game object to existing array
            if (gameObjectsPerChunks.ContainsKey(rasterPos))
            {
                List<GameObject> gos = gameObjectsPerChunks[rasterPos];
                gos.Add(go);
            }
            // Create array for raster
            else
            {
                List<GameObject> gos = new List<GameObject>();
                gos.Add(go);

                gameObjectsPerChunks[rasterPos] = gos;
            }

            gameObjectRegistry[go] = rasterPos;
        }

        public void RemoveGameObject(GameObject go)
        {
            if (!gameObjectRegistry.ContainsKey(go))
                return;

            Vector2 position = gameObjectRegistry[go];

            if (!gameObjectsPerChunks.ContainsKey(position))
                return;

            List<GameObject> gos = gameObjectsPerChunks[position];
            gos.Remove(go);

            gameObjectRegistry.Remove(go);
        }
               
        [ContextMenu("Reset")]
        void Reset()
        {
            // Destroy active chunks
            List<Vector2> keys = new List<Vector2>(activeChunks.Keys);
            foreach (Vector2 key in keys)
            {
                DestroyChunk(key);
            }

            activeChunks.Clear();
            activeChunksBuffer.Clear();
            visibilityMap.Clear();

            Initialize();
        }

        // Update certain variables when the camera changes
        void OnCameraPropertiesChanged(Camera camera)
        {
            float farClipPlane = camera.farClipPlane;
            float fieldOfView = camera.fieldOfView;

            // Compute radius of circle
            circularCameraRange = farClipPlane / Mathf.Cos(Mathf.Deg2Rad * (fieldOfView / 2));
        }
               
        void OnDrawGizmos()
        {
            if (!drawTestSpheres)
                return;

            Camera mainCamera = Camera.main;

            if (mainCamera == null)
                return;

            // Position of main camera
            Color redTransp = Color.red;
            redTransp.a = 0.4f;
            Gizmos.color = redTransp;
            Gizmos.DrawSphere(mainCamera.transform.position, 2);

            // Max circular visibility
            Color greenTransp = Color.green;
            greenTransp.a = 0.1f;
            Gizmos.color = greenTransp;
            Gizmos.DrawSphere(mainCamera.transform.position, circularCameraRange);
        }

        void ShowDebugMessages()
        {
            StringBuilder strBuilder = new StringBuilder();

            // Chunk range
            string str = "Chunk range: " + GetChunkRange() + "\n";
            DebugGui.ShowMessage(str);

            // Visibility map
            DebugGui.ShowMessage("Visibility map:", Color.green);
            foreach (Vector2 visplot in visibilityMap.Keys)
            {
                strBuilder.AppendLine(visplot.ToString());
            }
            DebugGui.ShowMessage(strBuilder.ToString());

            strBuilder = new StringBuilder();

            // Pending chunk queue
            DebugGui.ShowMessage("Pending chunks:", Color.yellow);
            foreach (bool chunkState in pendingChunks.Values)
            {
                strBuilder.AppendLine(chunkState.ToString());
            }
            DebugGui.ShowMessage(strBuilder.ToString());
        }
    }
}
