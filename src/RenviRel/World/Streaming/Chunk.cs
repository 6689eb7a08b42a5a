using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using AwesomeEngine.Core.Managers;

namespace RenviRel.World.Streaming {
	public class Chunk : MonoBehaviour {
		public MeshRenderer floor;
		
		/// <summary>
		/// The bounds of this chunk.
		/// </summary>
		public Bounds Bounds;
		
		/// <summary>
		/// Container for all collidable objects.
		/// </summary>
		[HideInInspector]	
		public Transform collidersRoot;
		
		/// <summary>
		/// Collection of all renderers in this chunk.
		/// </summary>
		public List<MeshRenderer> renderers;
		
		/// <summary>
		/// Collection of all mesh filters in this chunk.
		/// </summary>
		public List<MeshFilter> meshFilters;
		
		/// <summary>
		/// Collection of all colliders in this chunk.
		/// </summary>
		public List<Collider> colliders;
		
		/// <summary>
		/// Collection of all props in this chunk.
		/// </summary>
		public List<Rigidbody> props;

		/// <summary>
		/// Collection of all meshes used in this chunk.
		/// </summary>
		public List<Mesh> meshes;

		/// <summary>
		/// Whether the colliders' physics should be set up while baking.
		/// </summary>
		public bool optimizeColliders = true;

		bool _isVisible;
		bool arePhysicsActive;
		
		public bool IsVisible{
			get{
				return _isVisible;
			}
			
			set{
				SetVisible(value);
			}
		}

		/// <summary>
		/// Get whether or not the physics are active on this chunk.
		/// This does not indicate that a chunk is visible.
		/// </summary>
		/// <value><c>true</c> if are physics active; otherwise, <c>false</c>.</value>
		public bool ArePhysicsActive {
			get { 
				return arePhysicsActive; 
			}
		}

		#region Unity callbacks
		void Awake () {
			UpdateBounds();
		}

		#endregion

		/// <summary>
		/// Registers the chunk to the streaming manager.
		/// This should be called at the first frame of chunk in scene.
		/// </summary>
		public void RegisterToStreamer(){
			var cm = Manager<ChunkStreamingManager>.Instance;

			if(!cm){
				return;
			}

			cm.RegisterNewChunkInstance(this);
		}

		/// <summary>
		/// Update the bounds of the chunk.
		/// </summary>
		[ContextMenu("Update bounds")]
		void UpdateBounds(){
			if(Bounds.size == Vector3.zero){
				RecalculateBounds();
			}else{
				Bounds.center = new Vector3(transform.position.x, transform.position.y + Bounds.size.y / 2,transform.position.z);
			}
		}
		
		/// <summary>
		/// Generate the required references for this chunk.
		/// That includes the following:
		/// 
		/// - Bounds;
		/// - Renderers;
		/// - Colliders;
		/// - Props.
		/// </summary>
		[ContextMenu("Bake")]
		public void Bake(){
			// Process all required information.
			renderers = new List<MeshRenderer>(GetComponentsInChildren<MeshRenderer>(true));
			meshFilters = new List<MeshFilter>(GetComponentsInChildren<MeshFilter>(true));
			colliders = new List<Collider>(GetComponentsInChildren<Collider>(true));

			if (optimizeColliders) {
				OptimizePhysics ();
			}

			CollectMeshes ();
			CollectProps ();
			RecalculateBounds();

			SetPhysicsEnabled (false);

			// Translate to make the pivot at the bottom.
			Vector3 targetPivot = Bounds.center;
			targetPivot.y = Bounds.min.y;
			SetPivot(targetPivot);

			// Create and parent the event-catcher.
			CreateActivationHelper();
			
			// Disable at the end of the heavy computations.
			gameObject.SetActive(false);

			Debug.Log("Baking completed for chunk \"" + name + "\".");
		}

		void OptimizePhysics(){
			foreach( var col in colliders) {
				// Check that all of them have a rigidbody on them.
				if (col.rigidbody == null) {
					col.gameObject.AddComponent<Rigidbody>();
				}

				// Set rigidbody to non-kinematic for all non-static gameobjects.
				bool isStatic = col.gameObject.isStatic;
				col.rigidbody.useGravity = !isStatic;
				col.rigidbody.isKinematic = isStatic;
			}
		}

		/// <summary>
		/// Recalculates the bounds of this chunk.
		/// </summary>
		void RecalculateBounds(){
			Bounds = floor.bounds;
		}
		/// <summary>
		/// Replace static colliders with box colliders under one root container.
		/// </summary>
		void SeparateColliders(){
			var allColliders = new List<Collider>(GetComponentsInChildren<Collider>(true));

			var physicBounds = new List<Bounds>();
			
			foreach(var coll in allColliders){
				// If the collider is static, keep its bounds and remove it.
				if(coll.gameObject.isStatic){
					physicBounds.Add(coll.bounds);
					DestroyImmediate(coll);
				}else{
					continue;
				}
			}
			
			// Create the container object
			var collidersContainer = new GameObject("Colliders");
			collidersContainer.transform.parent = transform;
			collidersRoot = collidersContainer.transform;
			
			foreach(var pb in physicBounds){
				// Create the BoxCollider from the bounding box.
				var col = collidersContainer.AddComponent<BoxCollider>();
				col.center = pb.center;
				col.size = pb.size;
			}
		}

		/// <summary>
		/// Base method to recalculate the chunk's bounds,
		/// based on its the existing child bounds.
		/// </summary>
		/// <param name="childBounds"></param>
		protected void ExpandBounds(Bounds childBounds){    
			var min = Bounds.min;
			var max = Bounds.max;
			var childMin = childBounds.min;
			var childMax = childBounds.max;
			var minVector = new Vector3(Mathf.Min(min.x, childMin.x), Mathf.Min(min.y, childMin.y), Mathf.Min(min.z, childMin.z));
			var maxVector = new Vector3(Mathf.Max(max.x, childMax.x), Mathf.Max(max.y, childMax.y), Mathf.Max(max.z, childMax.z));
			Bounds = new Bounds();
			Bounds.min = minVector;
			Bounds.max = maxVector;
		}

		/// <summary>
		/// Sets the visibility of the chunk.
		/// </summary>
		/// <param name="visible"><c>true</c>to set the chunk visible, <c>false</c> to set it non-visible.</param>
		public void SetVisible(bool visible){
			foreach(var rend in renderers){
				rend.enabled = visible;
			}
			
			_isVisible = visible;
		}

		/// <summary>
		/// Activates the physics on this chunk.
		/// </summary>
		/// <param name="enabled"></param>
		public void SetPhysicsEnabled(bool enabled){
			foreach(var prop in props){

				prop.collider.enabled = enabled;
				prop.isKinematic = !enabled;
			}

			arePhysicsActive = enabled;
		}

		void SetPivot(Vector3 targetPivot){
			Vector3 deltaPivot = targetPivot - transform.position;
			transform.position = targetPivot;
			
			foreach(Transform child in transform){
				Vector3 newPosition = child.transform.position;
				newPosition -= deltaPivot;
				
				child.transform.position = newPosition;
			}
		}

		/// <summary>
		/// Gets all the meshes in the chunk and caches them into a list.
		/// </summary>
		void CollectMeshes(){
			var uniqueMeshes = new Dictionary<Mesh, bool>();

			foreach( var meshFilter in meshFilters ) {
				uniqueMeshes[meshFilter.sharedMesh] = true;
			}

			meshes = uniqueMeshes.Keys.ToList<Mesh>();
		}

		/// <summary>
		/// Gets all the props in the chunk and caches them into a list.
		/// </summary>
		void CollectProps(){
			props = new List<Rigidbody>();
			var allProps = new List<Rigidbody>(GetComponentsInChildren<Rigidbody>(true));
			
			foreach(var prop in allProps){
				if(!prop.gameObject.isStatic){
					props.Add(prop);
				}
				
			}
		}

		void CreateActivationHelper(){
			var helper = FindObjectsOfType<ChunkActivationHelper>().FirstOrDefault(h => h.chunk == null || h.chunk == this);

			if(helper == null){
				var helperGo = new GameObject("ChunkActivationHelper");
				helper = helperGo.AddComponent<ChunkActivationHelper>();
			}

			helper.chunk = this;	
		}

		public virtual void DrawBounds(Color color){
			Gizmos.color = color;
			Gizmos.DrawWireCube(Bounds.center, Bounds.size);           
		}

		public virtual void OnDrawGizmos(){
			DrawBounds(Color.yellow);
		}
	}
}
