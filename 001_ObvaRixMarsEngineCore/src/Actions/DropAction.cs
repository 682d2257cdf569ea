/*
 * Carries an actor identity, the ids of items to drop and whether resources drop too; the list is
 * kept by reference.
 */
using System.Collections.Generic;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class DropAction : IdentityAction
    {
        public DropAction(byte identity, List<string> itemIds, bool dropResources) : base(identity)
        {
            ItemIds = itemIds;
            DropResources = dropResources;
        }

        public List<string> ItemIds { get; private set; }
        public bool DropResources { get; private set; }
    }
}
