// Stand-in for namespaces of outside SDKs that the game only imports: each is made to exist, nothing more.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class SdkNamespaceMarker { }
}

namespace Stores
{
    internal static class SdkNamespaceMarker { }
}

namespace Assets._Project.Scripts.Monkey
{
    internal static class SdkNamespaceMarker { }
}
