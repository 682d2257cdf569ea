using System.Collections.Generic;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Settings.Shop
{
    /// <summary>
    /// What the shop shows: its tiles and the current offers. Both are null before the first load.
    /// </summary>
    public class ShopData : BaseNotifyPropertyChanged
    {
        private IEnumerable<ShopElementIdentificator> items;
        private OfferDef[] offers;

        public IEnumerable<ShopElementIdentificator> Items
        {
            get { return items; }
            set
            {
                items = value;
                OnPropertyChanged();
            }
        }

        public OfferDef[] Offers
        {
            get { return offers; }
            set
            {
                offers = value;
                OnPropertyChanged();
            }
        }
    }
}
