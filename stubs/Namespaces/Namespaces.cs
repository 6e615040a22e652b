// Stand-in for namespaces that src only names in using lines (no type from them is used).
namespace pseudoSinCos
{
    internal static class PseudoSinCosNamespace
    {
    }
}

namespace MainCharacterData
{
    internal static class MainCharacterDataNamespace
    {
    }
}

namespace BigIndentity_InventorySystem
{
    internal static class InventorySystemNamespace
    {
    }
}

namespace DialogueTree
{
    internal static class DialogueTreeNamespace
    {
    }
}

namespace Yarn.Unity
{
    internal static class YarnUnityNamespace
    {
    }
}

namespace DarkTonic.MasterAudio
{
    internal static class MasterAudioNamespace
    {
    }
}
