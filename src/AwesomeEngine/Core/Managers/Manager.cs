/*
 * Generic base for managers. A static accessor per manager type fetches the instance registered
 * with AwesomeCore. Initialization runs AwakeManager once, whether Unity calls Awake or the core
 * calls Initialize, and Unity's Start and Update forward to overridable hooks. The helpers find or
 * create a named child transform, or find or add a component, under a given transform or a core
 * root.
 */
using UnityEngine;

namespace AwesomeEngine.Core.Managers
{
    public abstract class Manager<T> : CoreComponent where T : CoreComponent
    {
        /// <summary>
        /// Static fields exist per closed generic type, so Manager&lt;WorldManager&gt; and
        /// Manager&lt;PoolingManager&gt; each cache their own instance.
        /// </summary>
        private static T instance;
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    // A null result is not cached, so the lookup runs again on the next access.
                    instance = AwesomeCore.GetManager<T>();
                }

                return instance;
            }
        }

        public override void Initialize()
        {
            Awake();
        }

        private void Awake()
        {
            // Unity's Awake and the core's Initialize both arrive here, and the flag makes
            // AwakeManager run only once.
            if (Initialized) {
                return;
            }

            AwakeManager();
            Initialized = true;
        }

        // INFO :: initialization

        private void Start()
        {
            StartManager();
        }

        private void Update()
        {
            UpdateManager();
        }

        protected virtual void AwakeManager()
        {
        }

        protected virtual void StartManager()
        {
        }

        protected virtual void UpdateManager()
        {
        }
        
        // INFO :: transform verification functions

        protected Transform VerifyTransformChild(CoreTransforms coreTransform, string childName)
        {
            return VerifyTransformChild(AwesomeCore.GetTransform(coreTransform), childName);
        }

        protected Transform VerifyTransformChild(Transform transform, string childName)
        {
            Transform transformChild = transform.FindChild(childName);

            // A missing child is created at the parent's position and rotation.
            if (transformChild == null)
            {
                // create node when it doesn't exist
                return new GameObject(childName) { transform = { parent = transform, position = transform.position, rotation = transform.rotation } }.transform;
            }

            return transformChild;
        }

        protected C VerifyTransformComponent<C>(CoreTransforms coreTransform) where C : Component
        {
            return VerifyTransformComponent<C>(AwesomeCore.GetTransform(coreTransform));
        }

        protected C VerifyTransformComponent<C>(Transform transform) where C : Component
        {
            C component = transform.gameObject.GetComponent<C>();

            if (component == null)
            {
                return transform.gameObject.AddComponent<C>();
            }

            return component;
        }
    }
}
