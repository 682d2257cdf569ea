using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Storage.Items;

namespace ObvaRix.Mars.Behaviours.Views.Inventory {
    /// <summary>
    /// A crafting row for a formula slot left empty: it shows the kind of frame the slot takes.
    /// </summary>
    public class AssembleEmptyListItemBehaviour : MonoBehaviour {
        [SerializeField]
        private Text itemClassText;

        public void Render(Formula formula, ObvaRix.Mars.Engine.Models.World.Actor actor) {
            itemClassText.text = ItemsNamesStorage.GetTypeNameFrame(formula.FrameDefId).ToUpper();
        }
    }
}
