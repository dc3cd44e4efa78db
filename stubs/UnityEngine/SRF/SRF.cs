// Stand-in for the SRF / SRDebugger packages and UnityEngine.Rendering.UI: the client only names the namespaces (using), calls nothing.
namespace SRF
{
    internal static class NamespaceAnchor { }
}

namespace SRDebugger.Internal
{
    internal static class NamespaceAnchor { }
}

namespace UnityEngine.Rendering.UI
{
    internal static class NamespaceAnchor { }
}
