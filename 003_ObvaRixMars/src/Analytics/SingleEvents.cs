/*
 * Tracks a set of analytics event values, serialized as a JSON "events" array, and builds string
 * names for them. The extension methods turn an enum value into its plain name or a prefixed one.
 * SingleEvents keeps each value at most once and can assign itself to PrefsStorage as the sent
 * set.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Storage;

namespace ObvaRix.Mars.Analytics
{    
    public static class SingleAnalyticEventsExtensions
    { 
        private static string SingePrefix = "Single";

        public static string GetRegularEventName(this SingleAnalyticEvents eventItem)
        {
            return eventItem.ToString();
        }


        public static string GetSingleEventName(this SingleAnalyticEvents eventItem)
        {
            // Prefixes the enum name, so a value whose name is X yields "SingleX".
            return $"{SingePrefix}{eventItem.ToString()}";
        }
    }

    public class SingleEvents: IJsonSerializable
    {
        [JsonProperty("events")]
        private SingleAnalyticEvents[] events;

        public SingleEvents()
        {
        }

        public bool HaveEvents(SingleAnalyticEvents eventItem)
        {
            return events == null ? false : events.Contains(eventItem);
        }

        public void AddEvent(SingleAnalyticEvents eventItem)
        {
            // Duplicates are ignored. The array is rebuilt through a list, which also covers the
            // null array before the first add.
            if (!HaveEvents(eventItem))
            {
                List<SingleAnalyticEvents> list = events == null ?
                    new List<SingleAnalyticEvents>() :
                    events.ToList<SingleAnalyticEvents>();
                list.Add(eventItem);
                events = list.ToArray();
            }            
        }

        public void SaveEventsAsSended()
        {
            PrefsStorage.Instance.SendedSingleEvents = this;
        }
    }
}
