/*
 * Points the SkinsItem base at the head skins: the Skins.allHead list, Global.PathHeadSprite, and
 * the owned-prefix and equipped keys for heads.
 */
namespace Follower
{
    public class SkinsHeadItem : SkinsItem
    {
        protected override Skins.Item[] All { get { return Skins.allHead; } }
        protected override string SpritePath { get { return Global.PathHeadSprite; } }
        protected override string OwnedPrefix { get { return Global.UserSkinHeadPrefix; } }
        protected override string EquippedKey { get { return Global.UserEquippedHead; } }
    }
}
