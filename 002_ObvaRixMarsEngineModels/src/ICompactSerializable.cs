namespace ObvaRix.Mars.Engine.Models
{
    /// <summary>
    /// Marks a protobuf-net [ProtoContract] model: AsCompact and FromCompact turn it into bytes and
    /// back.
    /// </summary>
    public interface ICompactSerializable
    {
    }
}
