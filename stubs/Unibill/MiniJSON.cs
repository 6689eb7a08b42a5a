// Stand-in for the Unibill store's Unibill.Impl.MiniJSON, written from its callers in src/ (not that package's
// code): jsonEncode hands on to System.Text.Json.
using System.Text.Json;

namespace Unibill.Impl
{
	public static class MiniJSON
	{
		public static string jsonEncode(object json)
		{
			return JsonSerializer.Serialize(json);
		}
	}
}
