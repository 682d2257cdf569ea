/*
 * Shows a buy button with a price for the skin being previewed, but only when that skin is not yet
 * usable and has a cost; a click buys it through CustomizationManager. For body and spray changes,
 * the matching SkinDef is found by comparing its Name with the enum's string form. Head and legs
 * changes always hide the button. curretSkinDef is the state shared between the display path and
 * the click handler. UpdatedSelectingType lets the mannequin manager re-run the check for the
 * chosen category.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Models.CustomizationActor;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Customization
{
    public class BuySkinButtonBehaviour : MetaReflectorBehaviour
    {
        [SerializeField] private Button buyButton;
        [SerializeField] private Text countText;
        [SerializeField] private GameObject allBuyButton;

        /// <summary>
        /// Skin the button would buy. It is null whenever the button is hidden, so a click then
        /// does nothing.
        /// </summary>
        private SkinDef curretSkinDef;
        
        private void Awake()
        {
            buyButton.OnClickAsObservable().Subscribe(_ => BuySkin()).AddTo(this);
        }

        private void Start()
        {
            Init(x => x.Body, x => x.Body, UpdateBody);
            Init(x => x.Legs, x => x.Legs, UpdateLegs);
            Init(x => x.Head, x => x.Head, UpdateHead);
            Init(x => x.Spray, x => x.Spray, UpdateSpray);
            // When the skins list changes, the stored skin is checked again, so the button hides
            // if that skin has become usable. If nothing is stored, the button stays hidden.
            Init(x => x.Skins, x => x.Skins, x => UpdateButton(curretSkinDef));
        }

        private void UpdateHead(HeadSkin obj)
        {
            ClearButton();
        }

        private void UpdateLegs(LegsSkin obj)
        {
            ClearButton();
        }

        private void UpdateBody(BodySkin bodySkin)
        {
            // FirstOrDefault yields null when no available skin has this name, and a null skin
            // hides the button.
            var skin = CustomizationManager.Instance.GetAvalibleSkins.FirstOrDefault(x => x.Name.Equals(bodySkin.ToString()));
            UpdateButton(skin);
        }

        private void UpdateSpray(SpraySkin spraySkin)
        {
            var skin = CustomizationManager.Instance.GetAvalibleSkins.FirstOrDefault(x => x.Name.Equals(spraySkin.ToString()));
            UpdateButton(skin);
        }

        private void UpdateButton(SkinDef skin)
        {
            WxLogger.Info(skin != null ? skin.Name : "null");
            
            // A skin that is already usable, or that has no Cost, falls through to ClearButton.
            if (skin != null && !skin.CanUse)
            {
                if (skin.Cost != null)
                {
                    curretSkinDef = skin;
                    
                    countText.text = Strings.GetFormatedNumber(skin.Cost.Value);
                    allBuyButton.gameObject.SetActive(true); 
                    return;
                }
            }
            
            ClearButton();
        }

        private void ClearButton()
        {
            curretSkinDef = null;
            allBuyButton.gameObject.SetActive(false);
        }

        private void BuySkin()
        {
            if (curretSkinDef != null)
            {
                CustomizationManager.Instance.BuySkin(curretSkinDef);
            }
        }

        public void UpdatedSelectingType(SkinType? value)
        {
            if (value != null)
            {
                switch (value.Value)
                {
                    case SkinType.Body:
                        UpdateBody(Data.Body);
                        break;
                    case SkinType.Head:
                        UpdateHead(Data.Head);
                        break;
                    case SkinType.Legs:
                        UpdateLegs(Data.Legs);
                        break;
                    case SkinType.Spray:
                        UpdateSpray(Data.Spray);
                        break;
                }
            }
        }
    }
}
