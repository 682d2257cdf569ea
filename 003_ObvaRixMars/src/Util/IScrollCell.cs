/*
 * Contract for a scroll-list cell: its RectTransform and a data refresh.
 */
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    public interface IScrollCell<TData>
    {
        RectTransform RectTransform { get; }

        void UpdateValue(TData data);
    }
}
