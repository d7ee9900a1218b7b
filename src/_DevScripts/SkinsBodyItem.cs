/*
 * Points the SkinsItem base at the body skins: the Skins.allBody list, Global.PathBodySprite, and
 * the owned-prefix and equipped keys for bodies.
 */
namespace Follower
{
    public class SkinsBodyItem : SkinsItem
    {
        protected override Skins.Item[] All { get { return Skins.allBody; } }
        protected override string SpritePath { get { return Global.PathBodySprite; } }
        protected override string OwnedPrefix { get { return Global.UserSkinBodyPrefix; } }
        protected override string EquippedKey { get { return Global.UserEquippedBody; } }
    }
}
