using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World.Hive;

namespace ObvaRix.Mars.Engine.Models.World.ExtensionMethods
{
    public static class ItemExtensions
    {
        /// <summary>
        /// A weapon with no round left in its clip; an item with no definition is none.
        /// </summary>
        public static bool IsEmptyWeapon(this Item item, Db db)
        {
            var itemDef = db.FindItemDef(item);
            return null != itemDef && ItemDef.TypeWeapon == itemDef.Kind && item.CurrentClipSize <= 0;
        }
    }
}
