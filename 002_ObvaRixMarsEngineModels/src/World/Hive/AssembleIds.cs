/*
 * Builds and reads a colon-separated id of the form prefix:generatedId:outputItemDefId. ToString
 * writes that shape and Parse reads it back, so a string produced by ToString parses into the same
 * two ids.
 */
using JetBrains.Annotations;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.World.Hive
{
    public class AssembleIds
    {
        [CanBeNull]
        public static AssembleIds Parse(string assembleIds)
        {
            if (string.IsNullOrEmpty(assembleIds))
            {
                return null;
            }

            string[] splits = assembleIds.Split(':');

            // Exactly three parts are required, so an output def id that itself contains a colon
            // splits into more parts and yields null. The prefix part is not checked here;
            // IsAssembleId checks it.
            if (splits.CountSafe() != 3)
            {
                return null;
            }

            return new AssembleIds(splits[2], splits[1]);
        }

        public const string AssembleItemPrefix = "__wx_assemble";

        public static bool IsAssembleId(string id)
        {
            return !string.IsNullOrEmpty(id) && id.StartsWith(AssembleItemPrefix);
        }
        
        public AssembleIds(string outputItemDefId, string generatedId = null)
        {
            OutputItemDefId = outputItemDefId;
            // A null or empty generated id is replaced with Randoms.RandomStringSimple(6). For
            // example, parsing "x::def" gives a freshly generated id rather than an empty one.
            GeneratedId = string.IsNullOrEmpty(generatedId) ? Randoms.RandomStringSimple(6) : generatedId;
        }

        public string OutputItemDefId { get; private set; }
        
        public string GeneratedId { get; private set; }
        
        public override string ToString()
        {
            return $"{AssembleItemPrefix}:{GeneratedId}:{OutputItemDefId}";
        }
        
    }
    
    
}
