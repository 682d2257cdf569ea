// Stand-in for the Amplitude analytics SDK (global class Amplitude): records events and user properties in memory.
using System.Collections.Generic;

public class Amplitude
{
    private static readonly Amplitude instance = new Amplitude();

    public static Amplitude Instance
    {
        get { return instance; }
    }

    public string ApiKey { get; private set; }

    /// <summary>Logged events in order: name and properties (null when none were given).</summary>
    public List<KeyValuePair<string, Dictionary<string, object>>> Events { get; } =
        new List<KeyValuePair<string, Dictionary<string, object>>>();

    public Dictionary<string, object> UserProperties { get; } = new Dictionary<string, object>();

    public void init(string apiKey)
    {
        ApiKey = apiKey;
    }

    public void logEvent(string eventType, Dictionary<string, object> eventProperties)
    {
        lock (Events)
        {
            Events.Add(new KeyValuePair<string, Dictionary<string, object>>(eventType, eventProperties));
        }
    }

    public void setUserProperty(string property, string value)
    {
        UserProperties[property] = value;
    }

    public void setUserProperties(Dictionary<string, object> properties)
    {
        foreach (var pair in properties)
        {
            UserProperties[pair.Key] = pair.Value;
        }
    }
}
