// Stand-in for the Unibill store's UnibillUnityUtil, written from its callers in src/ (not that package's code):
// the object Unibiller.Initialise makes; it does nothing here.
using UnityEngine;

namespace Unibill.Impl
{
	public class UnibillUnityUtil : MonoBehaviour
	{
	}
}
