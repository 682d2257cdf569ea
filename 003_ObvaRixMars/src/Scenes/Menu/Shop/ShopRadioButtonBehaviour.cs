/*
 * Makes shop tab buttons act as a radio group. Every live instance registers in a static list, and
 * the public Selected method colors the caller as selected and every other registered button as
 * unselected. Because the list is static, buttons under different parents still deselect each
 * other.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
	public class ShopRadioButtonBehaviour : MonoBehaviour
	{
		/// <summary>
		/// Shared by all instances. OnDestroy removes each button from it, so destroyed buttons are
		/// never recolored.
		/// </summary>
		private static readonly List<ShopRadioButtonBehaviour> Buttons = new List<ShopRadioButtonBehaviour>(); 

		[SerializeField] private Color selectedImageColor;
		[SerializeField] private Color unSelectedImageColor;
		[SerializeField] private Color selectedTextColor;
		[SerializeField] private Color unSelectedTextColor;

		[SerializeField] private Text title;
		[SerializeField] private Image image;

		[SerializeField] private ProductType productType;
		
		public ProductType ProductType
		{
			get { return productType; }
		}

		private void Awake()
		{
			if (!Buttons.Contains(this))
			{
				Buttons.Add(this);	
			}
		}

		private void OnDestroy()
		{
			Buttons.Remove(this);
		}

		[UsedImplicitly]
		public void Selected()
		{
			UpdatedSelected(true);
			foreach (var x in Buttons.Where(x => x != this))
			{
				x.UpdatedSelected(false);
			}
		}
		
		private void UpdatedSelected(bool select)
		{
			// A missing image or title is skipped, so a button may recolor only one of them.
			if (image != null)
			{
				image.color = select ? selectedImageColor : unSelectedImageColor;
			}

			if (title != null)
			{
				title.color = select ? selectedTextColor : unSelectedTextColor;
			}
		}
	}
}
