/*
 * Creates HUD parts from the prefabs in the HudParts list, placing them under a Hud child of the
 * GUI root, and indexes the instances by prefab type. The Hud transform is moved to local z 5
 * before any part is instantiated. Static lookups go through the manager singleton, so any code
 * can fetch a part by type.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Hud.Parts;

namespace AwesomeEngine.Gui.Hud
{
	public class HudManager : Manager<HudManager>
	{
		public List<HudPart> HudParts = new List<HudPart>();

		/// <summary>
		/// Keyed by the prefab's runtime type, so it holds one instance per concrete type; a second
		/// prefab of the same type is skipped and AddHudPartByPrefab returns null.
		/// </summary>
		private Dictionary<Type, HudPart> hudParts = new Dictionary<Type, HudPart>();

        public Transform HudTransform { get; protected set; }

		protected override void AwakeManager() 
		{
			HudTransform = VerifyTransformChild(CoreTransforms.Gui, "Hud");
			
			Vector3 localPosition = HudTransform.localPosition;
			localPosition.z = 5f;
			HudTransform.localPosition = localPosition;
			
			LoadHuds();
		}

		private void LoadHuds()
        {
            hudParts = new Dictionary<Type, HudPart>();

			foreach (HudPart hudPart in HudParts)
			{
				AddHudPartByPrefab(hudPart);
			}
        }

        public T AddHudPartByPrefab<T>(T prefab) where T : HudPart
        {
            if (hudParts.ContainsKey(prefab.GetType()))
            {
                return null;
            }

            // Each instance takes the Hud transform's world position and rotation as it is
            // parented.
            var instance = (T)Instantiate(prefab);
            instance.transform.parent = HudTransform;
            instance.transform.position = HudTransform.position;
            instance.transform.rotation = HudTransform.rotation;

            hudParts[prefab.GetType()] = instance;

            return instance;
        }

		public static T GetHudPart<T>() where T : HudPart
        {
            if (Manager<HudManager>.Instance == null)
            {
                return null;
            }
            if (Manager<HudManager>.Instance.hudParts.ContainsKey(typeof(T)))
            {
                // The lookup uses the exact type T, so a part stored under a subclass type isn't
                // found by asking for its base class.
                return (T)Manager<HudManager>.Instance.hudParts[typeof(T)];
            }

            return null;
        }

        public static HudPart GetHudPart(Type type)
        {
            if (Manager<HudManager>.Instance.hudParts.ContainsKey(type))
            {
                return Manager<HudManager>.Instance.hudParts[type];
            }

            return null;
        }

		public static HudPart[] GetHudParts()
		{
			return Manager<HudManager>.Instance.hudParts.Values.ToArray();
		}

		/// <summary>
		/// Toggles the whole Hud object, so every part is shown or hidden together.
		/// </summary>
		public void SetHudEnabled(bool enabled)
		{
            HudTransform.gameObject.SetActive(enabled);
		}
    }
}
