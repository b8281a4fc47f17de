// Stand-in for the portal framework: namespaces the contact control, the identity control and its pick list import
// but take nothing from, each with one empty internal class so that the using directives resolve; and the two
// classes ContactControl names only as alias targets.
namespace Welririx.UI.Web.Layouts { internal static class NamespaceMarker { } }
namespace Welririx.UI.Web.Services { internal static class NamespaceMarker { } }
namespace Welririx.Security.Data { internal static class NamespaceMarker { } }
namespace Welririx.UI.Common.PortletCatalog { internal static class NamespaceMarker { } }
namespace Welririx.Integration.DynamicMenu { internal static class NamespaceMarker { } }
namespace Welririx.Core.Reports { internal static class NamespaceMarker { } }
namespace Welririx.Core.Extensions.Url { internal static class NamespaceMarker { } }
namespace Welririx.AdvCRM { internal static class NamespaceMarker { } }
namespace Welririx.Core { public class ServerString { } }
namespace Welririx.UI.Web { public class ClientString { } }
