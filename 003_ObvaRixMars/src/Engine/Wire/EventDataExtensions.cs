using ExitGames.Client.Photon;
using JetBrains.Annotations;

namespace ObvaRix.Mars.Engine.Wire
{
    public static class EventDataExtensions
    {
        /// <summary>
        /// The packet the event carries; null for an event that carries none.
        /// </summary>
        [CanBeNull]
        public static byte[] GetBytes(this EventData e)
        {
            return e.CustomData as byte[];
        }
    }
}
