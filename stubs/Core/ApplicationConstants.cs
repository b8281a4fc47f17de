// Stand-in for the portal framework (Welririx.Core): constants of the portal's applications.
namespace Welririx.Core
{
	public enum ApplicationConstants
	{
		/// <summary>The key of "no record", that a panel shows when its key finds nothing.</summary>
		ResetForeignKey = 1
	}
}
