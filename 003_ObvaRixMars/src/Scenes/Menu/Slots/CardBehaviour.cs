/*
 * Adds slot actions to the base card: info, select and remove. It also has a collapsible info
 * panel and an "in use" marker. The clicks pass the card's blueprint to the main menu singleton.
 * VisibleInfo either selects the card at once for an already chosen slot or resets that choice and
 * opens the info panel.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class CardBehaviour : BaseCardBehaviour
    {
        [Header("CardBehaviour")]
        [SerializeField] private InfoSlotBehaviour infoSlot;
        [SerializeField] protected GameObject usingState;

        [UsedImplicitly]
        public void InfoClick()
        {
            MainMenuBehaviour.Instance.SlotInformation = Blueprint;            
            infoSlot.gameObject.SetActive(false);

            if (Blueprint != null)
            {
                // Opening the info view clears the blueprint's "new" flag.
                Blueprint.IsNew = false;
            }
        }

        [UsedImplicitly]
        public void SelectClick()
        {
            MainMenuBehaviour.Instance.SelectCardForSlot(Blueprint);
            infoSlot.gameObject.SetActive(false);

            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
        }

        [UsedImplicitly]
        public void DeleteClick()
        {
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            MainMenuBehaviour.Instance.RemoveCard(Blueprint);
        }

        [UsedImplicitly]
        public void VisibleInfo()
        {
            // A card goes straight into the chosen slot only if it exists and is not already in
            // use.
            if (MainMenuBehaviour.Instance.HaveSelectedSlot && Blueprint != null && !Blueprint.IsUsing)
            {
                SelectClick();
            }
            else
            {
                MainMenuBehaviour.Instance.ResetSelectedState();
            	infoSlot.gameObject.SetActive(true);
            }
        }

        public override void SetCard(BlueprintDef blueprintInfo = null)
        {
            base.SetCard(blueprintInfo);
            // The using marker and the info panel's in-use flag change only for a non-null
            // blueprint when usingState is assigned.
            if (blueprintInfo != null && usingState != null)
            {
                usingState.SetActive(blueprintInfo.IsUsing);
                infoSlot.IsUsing = blueprintInfo.IsUsing;
            }

            // Every SetCard call closes the info panel.
            infoSlot.gameObject.SetActive(false);
        }

        public void CloseInfoSlot()
        {
            infoSlot.gameObject.SetActive(false);
        }
    }
}
