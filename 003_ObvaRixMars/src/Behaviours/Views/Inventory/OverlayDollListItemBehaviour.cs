/*
 * Drives one equipment slot in an inventory overlay. dollType is set in the Inspector to one of
 * the UI constants below. At Start it chooses the placeholder type icon, and every button click
 * pushes it through ClickListener. Render shows an item's icon, level badge and count, UpdateText
 * refreshes only the count, and Empty goes back to the placeholder. The UI constants are not the
 * engine's slot numbers, so UiDollTypeToDollType converts between them.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Views.Inventory
{
    using Actor = ObvaRix.Mars.Engine.Models.World.Actor;
	public class OverlayDollListItemBehaviour : MonoBehaviour
	{
		private const string NormalOutlineColor = "#FFFFFF90";
		private const string SelectedOutlineColor = "#FFBA00";

		public const int Weapon = 1;
		public const int Weapon2 = 5;
		public const int Consumable = 2;
		public const int Throwable = 3;
		public const int Trap = 4;

		[Header("Must be one of above constants")]
		[SerializeField]
		private int dollType;

		[SerializeField]
		private Image typeIcon;

		[SerializeField]
		private Image outlineImage;

		[SerializeField]
		private Button layoutButton;

		[SerializeField]
		private Image iconImage;

		[SerializeField]
		private Text noticeText;

		[SerializeField]
		private Text levelText;

		[SerializeField]
		private GameObject levelObject;

		/// <summary>
		/// Emits this slot's dollType on every click, so a single subscriber can tell slots apart.
		/// </summary>
		private readonly ISubject<int> clickSubject = new Subject<int>();

		public int DollType => dollType;

		public byte EngineDollType => UiDollTypeToDollType(dollType);

		/// <summary>
		/// Maps UI constants to engine slot bytes: Weapon 1→1, Weapon2 5→8, Throwable 3→5,
		/// Consumable 2→6, Trap 4→7. Any other value gives 0, which is also what the type icon
		/// lookup receives.
		/// </summary>
		public static byte UiDollTypeToDollType(int uiDollType)
		{
			switch (uiDollType)
			{
				case Weapon:
					return 1;
				case Weapon2:
					return 8;
				case Throwable:
					return 5;
				case Consumable:
					return 6;
				case Trap:
					return 7;
				default:
					return 0;
			}
		}

		public IObservable<int> ClickListener => clickSubject;

		[UsedImplicitly]
		private void Start()
		{
			var db = SimpleStorage.Instance.Db;
			var config = ItemsStorageBehaviour.Instance;
			typeIcon.sprite = config.TypeIcon(UiDollTypeToDollType(dollType));

			// Clicks are forwarded as the slot's dollType rather than the click event itself.
			layoutButton.onClick.AsObservable().Subscribe(_ => clickSubject.OnNext(dollType));
		}

		public void Render(Actor actor, Item item)
		{
			var db = SimpleStorage.Instance.Db;
			var config = ItemsStorageBehaviour.Instance;

			var itemDef = db.FindItemDef(item);
			// Slots without a level badge skip only the level update.
			if (null != levelObject)
			{
				// The badge is shown only when the item has a definition with a non-zero level.
				levelObject.SetActive(itemDef != null && 0 != itemDef.Level);
				if (itemDef != null)
				{
					levelText.text = itemDef.Level.ToString();
				}
			}
			if (itemDef != null)
			{
				iconImage.sprite = config.IconByDefId(itemDef.Id);
				// Weapons show the rounds left in the clip. Other kinds show the total stack size
				// the definition has in the actor's inventory.
				noticeText.text = itemDef.Kind == "weapon" ? item.CurrentClipSize.ToString() : db.CurrentItemStackSize(itemDef, actor.Inventory).ToString();
			}

			// Swaps the placeholder type icon for the item icon and count; Empty does the reverse.
			GameObjects.Active(iconImage, noticeText);
			GameObjects.NotActive(typeIcon);
		}

		public void UpdateText(Actor actor, Item item)
		{
			var db = SimpleStorage.Instance.Db;
			var itemDef = db.FindItemDef(item);
			if (itemDef != null)
			{
				noticeText.text = itemDef.Kind == "weapon" ? item.CurrentClipSize.ToString() : db.CurrentItemStackSize(itemDef, actor.Inventory).ToString();
			}
		}

		public void Empty()
		{
			GameObjects.NotActive(iconImage, noticeText);
			GameObjects.Active(typeIcon);
			if (null != levelObject)
			{
				levelObject.SetActive(false);
			}
		}

		public void SetSelected(bool isSelected)
		{
			// Picks between the two outline colour constants; selection state itself is not stored
			// here.
			outlineImage.color = isSelected ? RichUnity.TryParseColor(SelectedOutlineColor) : RichUnity.TryParseColor(NormalOutlineColor);
		}
	}
}
