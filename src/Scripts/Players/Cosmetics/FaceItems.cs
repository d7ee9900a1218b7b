using UnityEngine;

namespace Follower
{
    public class FaceItems : CosmeticsBase
    {
        public int index;

        public override bool isMission()
        {
            return MissionSet.Current.HasMission(id);
        }

        public override bool isUnlocked()
        {
            return Five.SecurePrefs.GetBool("user_face_" + id);
        }

        public override bool isNewAndNotEquipped()
        {
            return Five.SecurePrefs.GetBool("user_new_equipped" + id);
        }
    }
}
