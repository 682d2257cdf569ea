using System;

namespace ObvaRix.Mars.Util
{
    /// <summary>
    /// A long kept masked in memory, so that it cannot be found and edited by its plain value.
    /// The default value reads 0 and is not set.
    /// </summary>
    public struct SecretLongNumber
    {
        private static readonly Random Masks = new Random();

        private long mask;
        private long masked;
        private bool wasSet;

        public long Value
        {
            get { return masked ^ mask; }
            set
            {
                mask = Masks.Next() | ((long) Masks.Next() << 31);
                masked = value ^ mask;
                wasSet = true;
            }
        }

        public bool WasSet
        {
            get { return wasSet; }
        }

        /// <summary>
        /// Back to the default: the next assignment counts as the first one.
        /// </summary>
        public void ResetValue()
        {
            mask = 0;
            masked = 0;
            wasSet = false;
        }
    }
}
