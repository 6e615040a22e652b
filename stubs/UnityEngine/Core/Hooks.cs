// Stand-in for the engine's (UnityEngine) player loop: what runs each frame besides the scripts (physics, tweens).
namespace UnityEngine
{
    public static partial class EngineHost
    {
        static partial void FixedStepHooks()
        {
            Physics2D.Simulate(Time.fixedDeltaTime);
            Physics.Simulate();
        }

        static partial void AfterUpdateHooks()
        {
            DG.Tweening.DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}
