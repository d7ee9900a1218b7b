using UnityEngine;

namespace Five.Module.Launcher
{
    // An SDK start-up step run by EzLauncher: Launch on its host object, then GetProgress from 0 to 1.
    public interface ILauncher
    {
        void Launch(GameObject host);

        float GetProgress();
    }
}
