/*
 * A view for a blueprint the player does not own. SetCard fills in the name, icon, level, both
 * resource counts and the rarity colours. A button opens the blueprint's details in the main menu.
 * A comment line says whether the collection level is still too low or the card must be found in a
 * chest.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;
using UniRx;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class NotAvalibleCardBehaviour : MonoBehaviour
    {
        [SerializeField] private Text nameText;
        [SerializeField] private Image cardIconImage;
        [SerializeField] private Text levelText;
        [SerializeField] private Text resourceOneText;
        [SerializeField] private Text resourceTwoText;
        [SerializeField] private Image topImage;
        [SerializeField] private Image leftImage;
        [SerializeField] private Button blueprintButton;
        [SerializeField] private Text commentText;
        
        private BlueprintDef currentBlueprint;

        private void Awake()
        {
            // The button opens whichever blueprint was set last.
            blueprintButton.OnClickAsObservable().Subscribe(_ => ShowInfo());
        }

        public void SetCard(BlueprintDef blueprint)
        {
            // A null blueprint is stored, but the old texts and colours stay on screen.
            currentBlueprint = blueprint;
            if (blueprint != null)
            {
                UpdatedTexts(blueprint);
                UpdateColor(blueprint);
            }
        }

        private void ShowInfo()
        {
            // The menu's selection is reset before this blueprint's info is shown.
            MainMenuBehaviour.Instance.ResetSelectedState();
            MainMenuBehaviour.Instance.SlotInformation = currentBlueprint;
        }

        private void UpdatedTexts(BlueprintDef blueprint)
        {
            levelText.text = blueprint.Level.ToString();
            nameText.text = blueprint.Token.Type.GetLocalizationName();
            cardIconImage.sprite = MenuItemStorageBehaviour.Instance.GetTockenIcon(blueprint.Token.Type);
            resourceOneText.text = blueprint.Token.CountResource1.ToString();
            resourceTwoText.text = blueprint.Token.CountResource2.ToString();

            var powerLevel = MetaManager.Instance.MetaData.PowerLevel;
            // With LevelAvailable 5 and PowerLevel 3, this shows "5 " plus the upper-cased
            // "Collection level" string; at PowerLevel 5 or above, it shows the upper-cased
            // "Search in chest" string.
            commentText.text = currentBlueprint.LevelAvailable > powerLevel ? $"{currentBlueprint.LevelAvailable} {_.GetString("Collection level").ToUpper()}" : _.GetString("Search in chest").ToUpper();
        }

        private void UpdateColor(BlueprintDef blueprint)
        {
            // Both edge images get the same colour, chosen by the token's rarity.
            var color = MenuStylingBehaviour.Istance.GetCardColor(blueprint.Token.Rarity, 1);

            leftImage.color = color;
            topImage.color = color;
        }
    }
}
