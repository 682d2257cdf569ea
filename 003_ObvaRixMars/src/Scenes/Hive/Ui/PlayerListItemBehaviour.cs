/*
 * Fills one row of the player list with the actor's name, level and country flag. The name is
 * tinted to mark the local player or an ally.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Util;
using RichUnity = ObvaRix.Mars.Util.RichUnity;

// ReSharper disable once CheckNamespace
namespace ObvaRix.Mars.Scenes.Hive.Ui
{
	public class PlayerListItemBehaviour : MonoBehaviour
	{
		private const string SelfColor = "#FEBE00";
		private const string AllyColor = "#00C7FF";

		[SerializeField] private Image backgroundImage;
		[SerializeField] private Text titleText;
		[SerializeField] private Image flagImage;
		[SerializeField] private Text levelText;

		public void Render(HiveActor actor, bool isLocal, bool isAlly)
		{
			string name = actor.DisplayName;
			// A null name becomes an empty string.
			string displayName = string.IsNullOrEmpty(name) ? string.Empty : name;

			int level = actor.Level;

			titleText.text = displayName;
			// The local-player colour wins over the ally colour. Everyone else is drawn in white.
			titleText.color = isLocal ? RichUnity.TryParseColor(SelfColor)
				: isAlly ? RichUnity.TryParseColor(AllyColor) : Color.white;

			// The text from _.GetString is upper-cased before the level number is inserted.
			levelText.text = string.Format(_.GetString("Level {0}").ToUpper(), level);

			// The flag sprite comes from the shared MenuItemStorageBehaviour instance, looked up
			// by the actor's country code.
			flagImage.sprite = MenuItemStorageBehaviour.Instance.GetFlagIcon(actor.CountryCode);
		}
	}
}
