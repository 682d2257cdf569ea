/*
 * Replaces the world's items with those the hive lists for a wave, pairing each with its
 * definition from the world settings. A null wave, or a null or empty item list, leaves the
 * current world items unchanged.
 */
using System.Linq;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Utils;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class WaveReducer : Reducer<WaveAction>
    {
        public override void Reduce(Engine current, WaveAction action)
        {
            var wave = action.Wave;
            if (wave == null) return;

            var itemsDefs = current.World.SettingsDef.Items;
            var waveItems = current.World.Hive.Items.GetSafe(wave.Id);
            if (!waveItems.IsNullOrEmpty())
            {
                var items = waveItems.Select(i =>
                {
                    // An item whose definition id matches none in the settings gets a null
                    // definition; on duplicate ids the first match wins.
                    var d = itemsDefs.FirstOrDefault(def => def.Id == i.ItemDefId);
                    return new WorldItem(i, d);
                }).ToList();

                current.World.Items = items;
            }
        }
    }
}
