// Stand-in for the portal framework (Welririx.Core.Data.Paging): paged result sets. No code in the build pages
// results yet; the namespace is imported by ContractorLookupApplet.
namespace Welririx.Core.Data.Paging
{
	internal static class PagingNamespace
	{
	}
}
