using System;
using System.Collections.Generic;

namespace ObvaRix.Mars.Scenes.Menu.Slots.Filters
{
    /// <summary>
    /// A filter of a shown collection, which says when its choice changes.
    /// </summary>
    public interface IFilter<T>
    {
        event Action FilterUpdated;

        IEnumerable<T> Filtering(IEnumerable<T> collection);
    }
}
