// Stand-in for Unity's AudioMixer: named exposed parameters that SetFloat and GetFloat keep.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
        public bool ClearFloat(string name) { return parameters.Remove(name); }
    }

    public class AudioMixerGroup : Object { }
}
