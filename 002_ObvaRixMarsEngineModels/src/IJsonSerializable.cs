namespace ObvaRix.Mars.Engine.Models
{
    /// <summary>
    /// Marks a Json.NET model ([JsonProperty] keys, often private constructors and setters): read it
    /// with SerializableExtensions.FromJson.
    /// </summary>
    public interface IJsonSerializable
    {
    }
}
