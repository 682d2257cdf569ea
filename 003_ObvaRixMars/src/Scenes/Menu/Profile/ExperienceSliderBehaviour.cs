/*
 * Drives a level progress bar and an optional XP label from the player's level and experience.
 * Start registers handlers for both values through the base class's Init. A level change
 * recomputes progress from the current experience. Each recompute animates the slider toward the
 * new fraction in a coroutine and replaces any animation still running. lastUpdateLevel remembers
 * the level last drawn, so a repeated level notification does not redraw.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.Profile {
    public class ExperienceSliderBehaviour : MetaReflectorBehaviour {
        [SerializeField]
        private Slider levelProgress;

        [SerializeField]
        private Text subscriptionProgressText;

        private int lastUpdateLevel;


        void Start() {
            Init<int>(x => x.Experience, x => x.Experience, UpdatedExperience);
            Init<int>(x => x.Level, x => x.Level, UpdatedLevel);
        }

        private void UpdatedLevel(int level) {
            if (level != lastUpdateLevel) {
                UpdatedExperience(Data.Experience);
            }

            lastUpdateLevel = level;
        }

        private void UpdatedExperience(int experience) {
            // Level 0 draws nothing. Otherwise the bar measures experience between this level's
            // MinXp and the next level's; for example, MinXp 100, next 200 and experience 150 give
            // 50/100, a half bar, and the label 150/200 XP.
            if (Data.Level != 0) {
                var level = MetaSettings.Settings.PowerLevels.FirstOrDefault(x => x.LevelId == Data.Level);
                var nextLevel = MetaSettings.Settings.PowerLevels.FirstOrDefault(x => x.LevelId == Data.Level + 1);
                if (level != null) {
                    var minXp = level.MinXp;
                    // With no next level the range is zero, and the bar always shows full.
                    var nextMinXp = nextLevel?.MinXp ?? minXp;
                    var maxXp = nextMinXp - minXp;
                    var relativeXp = experience - minXp;

                    // Clamps progress to at most 1; for example minXp 100, next 200, experience
                    // 250 gives 150/150. A zero range that remains after the clamp counts as a
                    // full bar.
                    if (maxXp < relativeXp) {
                        maxXp = relativeXp;
                    }
                    var progress = maxXp == 0 ? 1f : (float)relativeXp / maxXp;

                    if (coroutine != null) {
                        StopCoroutine(coroutine);
                        coroutine = null;
                    }

                    coroutine = RenderLevelProgress(progress);
                    StartCoroutine(coroutine);

                    if (subscriptionProgressText != null) {
                        var exp = string.Format("{0}/{1} XP", experience, nextMinXp);
                        subscriptionProgressText.text = exp;
                    }
                }
            }

            lastUpdateLevel = Data.Level;
        }

        private IEnumerator coroutine;

        /// <summary>
        /// Raises the bar by Time.deltaTime each frame, one full bar per second, and then snaps to
        /// the target. A target below the current value skips the loop and jumps straight down.
        /// </summary>
        private IEnumerator RenderLevelProgress(float value) {
            float current = levelProgress.value;
            while (current < value) {
                current += Time.deltaTime;
                levelProgress.value = current;

                yield return null;
            }

            levelProgress.value = value;
            coroutine = null;
        }
    }
}
