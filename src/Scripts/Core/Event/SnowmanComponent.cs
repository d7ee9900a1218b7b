/*
 * Holds a sprite and an audio clip set in the Unity inspector.
 */
using UnityEngine;

namespace Follower
{
    public class SnowmanComponent : MonoBehaviour
    {
        public Sprite icon;
        public AudioClip sfxExplode;
    }
}
