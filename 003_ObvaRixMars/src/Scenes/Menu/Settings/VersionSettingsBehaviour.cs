/*
 * Shows the localized word Version with a fixed build string and the current account's id and
 * type, or unknown when there is no current account.
 */
namespace ObvaRix.Mars.Scenes.Menu.Settings
{
    using JetBrains.Annotations;
    using UnityEngine;
    using UI = UnityEngine.UI;
    using Accounts;
    using Util;

    public class VersionSettingsBehaviour : MonoBehaviour
    {
        [SerializeField]
        private UI.Text versionText;

        [UsedImplicitlyAttribute]
        private void Start()
        {
            var account = AuthorizationManager.Instance.CurrentAccount;
            var id = account != null
                ? $"Id: ({account.Id}, {account.AccountType})"
                : $"Id: unknown";
            versionText.text = _.GetString("Version") + ": 0.10.4-104 (Android) " + id;
        }
    }
}
