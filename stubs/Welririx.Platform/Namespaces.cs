// Stand-in for the maker's platform: namespaces that the module's `using` lines name but that
// supply no type the module calls. A namespace exists for the module only if it holds a type,
// so each holds one internal marker.
namespace Welririx.Common { internal class NamespaceMarker { } }
namespace Welririx.CDR.Common { internal class NamespaceMarker { } }
namespace Welririx.Core.BatchProcessing.Helpers { internal class NamespaceMarker { } }
