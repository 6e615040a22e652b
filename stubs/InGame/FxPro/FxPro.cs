// Stand-in for FxPro: the post effect component keeps its bloom settings as plain values.
using UnityEngine;
using FxProNS;

namespace FxProNS
{
    public enum EffectsQuality
    {
        High,
        Normal,
        Fast,
        Fastest
    }
}

public class FxPro : MonoBehaviour
{
    public BloomHelperParams BloomParams = new BloomHelperParams();
}
