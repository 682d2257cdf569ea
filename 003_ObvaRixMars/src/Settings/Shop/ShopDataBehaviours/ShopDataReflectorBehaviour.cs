using ObvaRix.Mars.Behaviours.Reflectors;

namespace ObvaRix.Mars.Settings.Shop.ShopDataBehaviours
{
    /// <summary>
    /// Base of the views that follow the shop's data.
    /// </summary>
    public abstract class ShopDataReflectorBehaviour : BaseDataReflectorBehaviour<ShopData>
    {
        protected override ShopData Data
        {
            get { return ShopManager.Instance.ShopData; }
        }
    }
}
