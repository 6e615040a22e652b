// Stand-in for Cinemachine: src only names the namespace in a using line.
namespace Cinemachine
{
    internal static class CinemachineNamespace
    {
    }
}
