/*
 * Turns INotifyPropertyChanged events into UniRx observables, either for every change or for one
 * property named by an expression. Each subscription attaches its own PropertyChanged handler and
 * removes it on dispose. Emitted values are read from the source when the event fires, not taken
 * from the event args.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using UniRx;

namespace ObvaRix.Mars.Util
{
  public static class NotifyPropertyChangedExtensions
  {
    public static IObservable<T> OnAnyPropertyChanges<T>(this T source) where T : INotifyPropertyChanged
    {
      // Emits the source object itself on each PropertyChanged event, whatever property name the
      // event carries.
      return Observable
        .FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(ToPropertyChangedHandler<T>, h => source.PropertyChanged += h, h => source.PropertyChanged -= h)
        .Select(_ => source);
    }

    public static IObservable<TProperty> OnPropertyChanges<T, TProperty>(this T source, Expression<Func<T, TProperty>> propertyExpression, Func<T, TProperty> propertySelector)
      where T : INotifyPropertyChanged
    {
      return Observable
        .Create<TProperty>(o =>
        {
          // The name is resolved per subscription, inside Create, not when the observable is
          // built.
          System.Reflection.PropertyInfo info = NotifyPropertyChangedExtensions.GetPropertyInfo<T, TProperty>(propertyExpression);
          string propertyName = info.Name;

          return Observable
            .FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(h => new PropertyChangedEventHandler(h.Invoke), h => source.PropertyChanged += h, h => source.PropertyChanged -= h)
            .Where(e => e.EventArgs.PropertyName == propertyName)
            .Select(e => propertySelector(source))
            .Subscribe(o);
        });
    }

    /// <summary>
    /// Gets the <see cref="PropertyInfo" /> of the property. Property must be a direct child of the expression's parameter
    /// </summary>
    private static PropertyInfo GetPropertyInfo<TSource, TValue>(this Expression<Func<TSource, TValue>> property)
    {
      if (property == null)
        throw new ArgumentNullException(nameof(property));

      // Only a member-access body passes, so x => x.Prop works, while a body wrapped in a
      // conversion, such as a value-type property read as object, throws here.
      if (!(property.Body is MemberExpression member))
        throw new ArgumentException("Expression is not a property", nameof(property));

      if (!(member.Member is PropertyInfo propInfo))
        throw new ArgumentException("Expression is not a property", nameof(property));

      return propInfo;
    }

    private static PropertyChangedEventHandler ToPropertyChangedHandler<T>(EventHandler<PropertyChangedEventArgs> handler) where T : INotifyPropertyChanged
    {
      return new PropertyChangedEventHandler(handler.Invoke);
    }
  }
}
