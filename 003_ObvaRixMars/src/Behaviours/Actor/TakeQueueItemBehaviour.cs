/*
 * Fills one slot view from a key/value pair. The resource, armor and ammo keys each pick an icon
 * from resIcon by fixed index (0 to 3) and write a text. Any other key is treated as an item key:
 * its name is shown in upper case and tinted by its rarity token when one exists. resIcon
 * therefore needs at least four sprites for the known keys.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels.Settings;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage.Items;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Actor
{
    public class TakeQueueItemBehaviour : MonoBehaviour
    {
        public const string Resource1Key = "res1";
        public const string Resource2Key = "res2";
        public const string ArmorKey = "armor";
        public const string AmmoKey = "ammo";
        public const string ItemKey = "item";
        public const string AmmoIdKey = "6000";

        private const string ZeroLevel = "0";

        [SerializeField]
        private Image slotIcon;
        [SerializeField]
        private Text currentText;
        [SerializeField]
        private Sprite[] resIcon;

        public void Init(string key, string value)
        {
            // Every key starts with the Frame rarity colour at 0.8; only the default branch can
            // replace it.
            currentText.color = MenuStylingBehaviour.Istance.GetCardColor(RarityToken.Frame, 0.8f);
            switch (key)
            {
                // Resource keys show the upper-cased string that _.GetString returns, then the
                // value in brackets. For example, value "12" gives that string followed by "
                // [12]".
                case Resource1Key:
                    slotIcon.sprite = resIcon[0];
                    currentText.text = string.Format("{0} [{1}]", _.GetString("Bolt").ToUpper(), value);
                    slotIcon.gameObject.SetActive(true);
                    break;
                case Resource2Key:
                    slotIcon.sprite = resIcon[1];
                    currentText.text = string.Format("{0} [{1}]", _.GetString("Spring").ToUpper(), value);
                    slotIcon.gameObject.SetActive(true);
                    break;
                // Armor and ammo show the raw value with no label in front.
                case ArmorKey:
                    slotIcon.sprite = resIcon[2];
                    currentText.text = value;
                    slotIcon.gameObject.SetActive(true);
                    break;
                case AmmoKey:
                    slotIcon.sprite = resIcon[3];
                    currentText.text = value;
                    slotIcon.gameObject.SetActive(true);
                    break;
                // Unknown keys hide the icon. If GetToken returns null, the Frame colour set above
                // stays and only the name is written.
                default:
                    slotIcon.gameObject.SetActive(false);
                    TokenModelDef token = MetaSettings.Settings.RarityTokens.GetToken(key);
                    if(token != null)
                    {
                        RarityToken rarityToken = token.Rarity;
                        Color color = MenuStylingBehaviour.Istance.GetCardColor(rarityToken, 0.8f);
                        currentText.color = color;
                    }
                    currentText.text = ItemsNamesStorage.GetItemName(key).ToUpper();
                    break;
            }
        }
    }
}
