/*
 * Holds the Text of one reward widget; SetRevardText replaces its whole content, including any
 * rich-text color tags.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Scenes.Menu.LevelUp
{
    public class ReawardBehaviour : MonoBehaviour
    {
        [SerializeField] private Text countRevardText;

        public void SetRevardText(string text)
        {
            countRevardText.text = text;
        }
    }
}
