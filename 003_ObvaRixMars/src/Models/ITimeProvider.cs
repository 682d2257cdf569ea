/*
 * Exposes one read-only long LocalTime for implementers to supply.
 */
namespace ObvaRix.Mars.Models
{
    public interface ITimeProvider
    {
        long LocalTime { get; }
    }
}
