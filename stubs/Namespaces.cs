// Stand-in for the portal framework: namespaces the module's files import but take nothing from. Each holds one
// empty internal class so that the using directives resolve.
namespace Welririx.Core.Language { internal static class NamespaceMarker { } }
namespace Welririx.Core.UserPreference { internal static class NamespaceMarker { } }
namespace Welririx.Core.Security { internal static class NamespaceMarker { } }
namespace Welririx.Core.Error { internal static class NamespaceMarker { } }
namespace Welririx.Core.DynamicFramework { internal static class NamespaceMarker { } }
namespace Welririx.Security.Authentication { internal static class NamespaceMarker { } }
namespace Welririx.Security.Authorization { internal static class NamespaceMarker { } }
namespace Welririx.Security.Business { internal static class NamespaceMarker { } }
namespace Welririx.UI.Web.Data { internal static class NamespaceMarker { } }
namespace Welririx.UI.Web.Security { internal static class NamespaceMarker { } }
