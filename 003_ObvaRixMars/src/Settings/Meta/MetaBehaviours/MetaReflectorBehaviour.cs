using ObvaRix.Mars.Behaviours.Reflectors;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Settings.Meta.MetaBehaviours
{
    /// <summary>
    /// Base of the views that follow the player's data.
    /// </summary>
    public abstract class MetaReflectorBehaviour : BaseDataReflectorBehaviour<MetaData>
    {
        protected override MetaData Data
        {
            get { return MetaManager.Instance.MetaData; }
        }
    }

    /// <summary>
    /// Base of the views that follow one value of the player's data.
    /// </summary>
    public abstract class MetaPropertyReflectorBehaviour<TProperty> : BasePropertyReflectorBehaviour<MetaData, TProperty>
    {
        protected MetaManager Manager
        {
            get { return MetaManager.Instance; }
        }

        protected override MetaData Data
        {
            get { return Manager.MetaData; }
        }
    }
}
