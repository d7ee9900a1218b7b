// Stand-in glue (no Unity counterpart): hooks the per-frame work of the ECS systems, the physics (bodies move,
// triggers meet) and the renderers' visibility into the engine loop after Update, again after every reset.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class FrameHooks
    {
#pragma warning disable CA2255 // the stand-in engine registers itself when the assembly loads
        [ModuleInitializer]
        internal static void Init()
        {
            EngineLoop.OnReset.Add(() =>
            {
                Unity.Entities.Systems.Reset();
                Physics.Reset();
                Renderer.Reset();
                Register();
            });
            Register();
        }
#pragma warning restore CA2255

        static void Register()
        {
            EngineLoop.AfterUpdate.Add(Unity.Entities.Systems.Step);
            EngineLoop.AfterUpdate.Add(Physics.Step);
            EngineLoop.AfterUpdate.Add(Renderer.Step);
        }
    }
}
