namespace ObvaRix.Mars.Scenes.Menu.Friends
{
    using UnityEngine;
    using UnityEngine.UI;

    using ObvaRix.Mars.Util;


    /// <summary>
    /// Sets the localized button captions once on Start; the texts are not refreshed later if the
    /// language changes while the object exists.
    /// </summary>
    public class FriendCellTextsBehaviour : MonoBehaviour
    {
        [SerializeField] private Text addToGroupText;
        [SerializeField] private Text seeCollectionText;
        [SerializeField] private Text uninviteText;
        [SerializeField] private Text acceptText;
        [SerializeField] private Text declineText;

        void Start()
        {
            addToGroupText.text = @_.GetString("Play").ToUpper();
            seeCollectionText.text = @_.GetString("See collection").ToUpper();
            uninviteText.text = @_.GetString("Uninvite").ToUpper();
            acceptText.text = @_.GetString("Accept").ToUpper();
            declineText.text = @_.GetString("Decline").ToUpper();
        }
    }
}
