using UnityEngine;

namespace Follower
{
    // The example scenes, each opened on its own as one opens it in the editor.
    public static partial class SceneTable
    {
        static partial void RegisterExampleScenes()
        {
            EngineLoop.Scenes["Example"] = () =>
            {
                GameObject example = new GameObject("Example");
                example.AddComponent<Five.Examples.Example>().localization = example.AddComponent<Five.Localization>();
            };
            EngineLoop.Scenes["FPSDisplay"] = () => new GameObject("FPSDisplay").AddComponent<FPSDisplay>();
            EngineLoop.Scenes["Pay"] = () => new GameObject("Pay").AddComponent<Facebook.Unity.Example.Pay>();
        }
    }
}
