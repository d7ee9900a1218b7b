namespace Follower
{
    // The head (hair) and body (clothes) skins of the Skins screen: the icons are
    // Global.PathHeadSprite / Global.PathBodySprite + id; a skin with no price is owned from the start.
    public static class Skins
    {
        public class Item
        {
            public int id;
            public long price;
        }

        /// <summary>
        /// Order matters: the first entry counts as equipped while no head skin is saved, before
        /// any price or ownership check, so it is in use without being bought. Keep ids unique,
        /// since price lookup takes the first match.
        /// </summary>
        public static readonly Item[] allHead =
        {
            new Item { id = 1,  price = 0 },   new Item { id = 2,  price = 0 },   new Item { id = 3,  price = 0 },   new Item { id = 4,  price = 0 },
            new Item { id = 5,  price = 100 }, new Item { id = 6,  price = 100 }, new Item { id = 7,  price = 100 }, new Item { id = 8,  price = 100 },
            new Item { id = 9,  price = 200 }, new Item { id = 10, price = 200 }, new Item { id = 11, price = 200 }, new Item { id = 12, price = 200 },
            new Item { id = 13, price = 300 }, new Item { id = 14, price = 300 }, new Item { id = 15, price = 300 }, new Item { id = 16, price = 300 },
        };

        /// <summary>
        /// Same rules as allHead: the first entry is the default equipped body skin.
        /// </summary>
        public static readonly Item[] allBody =
        {
            new Item { id = 1,  price = 0 },   new Item { id = 2,  price = 0 },   new Item { id = 3,  price = 0 },   new Item { id = 4,  price = 0 },
            new Item { id = 5,  price = 100 }, new Item { id = 6,  price = 100 }, new Item { id = 7,  price = 100 }, new Item { id = 8,  price = 100 },
            new Item { id = 9,  price = 200 }, new Item { id = 10, price = 200 }, new Item { id = 11, price = 200 }, new Item { id = 12, price = 200 },
            new Item { id = 13, price = 300 }, new Item { id = 14, price = 300 }, new Item { id = 15, price = 300 }, new Item { id = 16, price = 300 },
        };
    }
}
