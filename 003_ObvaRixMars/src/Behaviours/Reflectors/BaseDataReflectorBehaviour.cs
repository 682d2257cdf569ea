/*
 * Base for components that mirror a property of an observable data object. Init calls the action
 * at once with the current value, then subscribes it to later changes of that property. The
 * subscription is tied to this component's lifetime through AddTo.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Reflectors {
    public abstract class BaseDataReflectorBehaviour<TData> : MonoBehaviour
    where TData : INotifyPropertyChanged {

        protected abstract TData Data { get; }

        protected void Init<TProperty>(
            Expression<Func<TData, TProperty>> propertyExpression,
            Func<TData, TProperty> propertySelector,
            Action<TProperty> action) {

            // The immediate call means the action runs even if the property never changes
            // afterwards.
            action.Invoke(propertySelector.Invoke(Data));

            Data.OnPropertyChanges(propertyExpression, propertySelector)
                .Subscribe(action)
                .AddTo(this);
        }
    }
}
