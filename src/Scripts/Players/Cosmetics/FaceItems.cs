/*
 * Reports a face cosmetic's mission, ownership and new-item status. The last two are booleans read
 * from SecurePrefs under a global prefix followed by id.
 */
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
            return Five.SecurePrefs.GetBool(Global.UserOwnedFace + id);
        }

        public override bool isNewAndNotEquipped()
        {
            return Five.SecurePrefs.GetBool(Global.UserOwnedNewAndNotEquipped + id);
        }
    }
}
