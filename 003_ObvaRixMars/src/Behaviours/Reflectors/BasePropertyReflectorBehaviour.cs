/*
 * Narrows the data reflector to a single property type per subclass. Init routes the chosen
 * property into the abstract UpdatedPropertyValue, which gets the current value first and then
 * every change.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace ObvaRix.Mars.Behaviours.Reflectors {
    public abstract class BasePropertyReflectorBehaviour<TData, TProperty> : BaseDataReflectorBehaviour<TData>
    where TData : INotifyPropertyChanged {
        protected abstract void UpdatedPropertyValue(TProperty value);

        protected void Init(Expression<Func<TData, TProperty>> propertyExpression, Func<TData, TProperty> propertySelector) {
            Init(propertyExpression, propertySelector, UpdatedPropertyValue);
        }
    }
}
