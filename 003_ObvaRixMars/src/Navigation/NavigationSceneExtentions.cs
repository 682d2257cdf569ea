/*
 * Maps WxScene values to and from fixed scene-name strings through one lookup table. Neither
 * direction throws. An unknown scene logs an error and yields the first name the dictionary
 * enumerates. A null name silently yields WxScene.Root, and an unmatched name also yields Root but
 * logs an error.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Navigation {
    public static class NavigationSceneExtentions {
        private static readonly Dictionary<WxScene, string> NamesDictionary = new Dictionary<WxScene, string> {
            {WxScene.Root, "Root"},
            {WxScene.Menu, "Menu"},
            {WxScene.Hive, "Hive"},
        };

        public static string GetNameScene(this WxScene boxType) {
            string result;
            if (!NamesDictionary.TryGetValue(boxType, out result)) {
                WxLogger.Err(string.Format("Do NOT have Scene name '{0}'", boxType));
                result = NamesDictionary.Values.First();
            }
            return result;
        }
        public static WxScene GetNavigationScene(this string name) {
            var result = WxScene.Root;
            if (name != null) {
                var boxType = NamesDictionary.FirstOrDefault(x => x.Value.Equals(name));
                // On a miss, FirstOrDefault returns the default pair, whose value is null. Every
                // table entry has a non-null name, so a real match never equals that default pair.
                if (!boxType.Equals(new KeyValuePair<WxScene, string>())) {
                    result = boxType.Key;
                } else {
                    WxLogger.Err(string.Format("Do NOT have Scene name '{0}'", name));
                }
            }
            return result;
        }
    }
}
