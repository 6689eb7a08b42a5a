// Stand-in for the Unibill store's UnibillState, written from its callers in src/ (not that package's code).
namespace Unibill
{
	public enum UnibillState
	{
		SUCCESS,
		SUCCESS_WITH_ERRORS,
		CRITICAL_ERROR
	}
}
