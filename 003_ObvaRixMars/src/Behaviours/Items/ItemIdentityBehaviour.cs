/*
 * Turns a comma-separated inspector string into a cached list of trimmed ids, which item prefab
 * lookups match definition ids against.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Items
{
    public class ItemIdentityBehaviour : MonoBehaviour
    {
        [Header("Comma separated list of strings.")]
        [SerializeField]
        private string definedIds;

        //not serializable, runtime usage
        private List<string> definedIdsBuffer;

        public List<string> DefinedIds
        {
            get
            {
                // The split runs on first access, and again whenever IsNullOrEmpty reports the
                // cache unset; e.g. "a, b ,c" becomes a, b and c.
                if (definedIdsBuffer.IsNullOrEmpty())
                {
                    definedIdsBuffer =
                        definedIds.Split(',')
                            .Select(id => id.Trim())
                            .ToList();
                }
                return definedIdsBuffer;
            }
        }
    }
}
