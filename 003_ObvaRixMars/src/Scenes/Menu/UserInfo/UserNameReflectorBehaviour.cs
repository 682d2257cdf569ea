/*
 * Shows the user name in a UI Text; Start hands two UserName selectors and UpdatedUi to the
 * inherited Init.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.UserInfo
{
	public class UserNameReflectorBehaviour : MetaReflectorBehaviour
	{
		[SerializeField] private Text userNameText;
	
		/// <summary>
		/// Unity's editor hook, which wires the sibling Text here.
		/// </summary>
		private void Reset()
		{
			userNameText = GetComponent<Text>();
		}

		private void Start()
		{
			Init(x => x.UserName, x => x.UserName, UpdatedUi);
		}

		private void UpdatedUi(string userName)
		{
			userNameText.text = userName;
		}
	}
}
