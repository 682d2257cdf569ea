/*
 * Filters blueprints by weapon type. It closes info slots and raises FilterUpdated once in Start
 * and each time FilterType is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine.EventSystems;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;

namespace ObvaRix.Mars.Scenes.Menu.Slots.Filters
{
    public class WeaponTypeCardFilterBehaviourBehaviour : CloseInfoSlotsBehaviour, IFilter<BlueprintDef>
    {
        public event Action FilterUpdated;
        private WeaponType filterType = WeaponType.All;
        public WeaponType FilterType
        {
            get { return filterType; }
            // Every assignment notifies listeners, even one with an unchanged value.
            set
            {
                filterType = value;
                UpdateType();
            }
        }
        
        private void Start()
        {
            UpdateType();
        }

        public IEnumerable<BlueprintDef> Filtering(IEnumerable<BlueprintDef> collection)
        {
            IEnumerable<BlueprintDef> col = collection;
            // The query is lazy, so FilterType is read when the result is enumerated, not when
            // Filtering is called.
            col = col.Where(x => FilterType.HasFlag(x.Token.Type.GetWeaponType()));
            return col;
        }

        private void UpdateType()
        {
            // Open info panels are closed before listeners redraw the cards.
            CloseAllInfoSlot();
            
            if (FilterUpdated != null)
            {
                FilterUpdated();
            }
        }
    }
}
