/*
 * A circle cosmetic whose mission, owned and new-not-equipped states are looked up by its id, in
 * the current mission set and in SecurePrefs flags that read false when unset.
 */
namespace Follower
{
    public class CircleItems : CosmeticsBase
    {
        public int index;
        public float opacity = Global.meshRenderOpacityPercentage;

        public override bool isMission()
        {
            return MissionSet.Current.HasMission(id);
        }

        public override bool isUnlocked()
        {
            return Five.SecurePrefs.GetBool(Global.UserOwnedCircle + id);
        }

        public override bool isNewAndNotEquipped()
        {
            return Five.SecurePrefs.GetBool(Global.UserOwnedNewAndNotEquipped + id);
        }
    }
}
