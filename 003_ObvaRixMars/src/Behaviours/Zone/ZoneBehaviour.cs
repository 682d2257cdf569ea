/*
 * Animates a shrinking zone. Adjust takes squeeze data and stores the current and next centre and
 * diameter, placing the inner area on the next circle. Render names the objects and sets the
 * shrink duration from the stage times. FixedUpdate lerps position and scale toward the next
 * circle over shrinkTime. FrameSync snaps back to the current values when the displayed scale
 * drifts outside 0.85–1.15 of them.
 */
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Scenes.Hive;

namespace ObvaRix.Mars.Behaviours.Zone
{
    public class ZoneBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Allowed ratio of displayed x scale to currentScale.x before FrameSync resnaps.
        /// </summary>
        public const float ScaleDeltaMin = 0.85f;
        public const float ScaleDeltaMax = 1.15f;

        [SerializeField]
        private GameObject innerArea;

        private Vector3 currentPosition;
        private Vector3 currentScale;
        private Vector3 nextPosition;
        private Vector3 nextScale;
        private float shrinkTime;
        private float startTime;

        private Vector3 startPosition;
        private Vector3 startScale;
        private ZoneLineRender lineRenderer;
        private ZoneLineRender innerLineRenderer;

        [UsedImplicitly]
        private void Awake()
        {
            lineRenderer = GetComponent<ZoneLineRender>();
            innerLineRenderer = innerArea.GetComponent<ZoneLineRender>();
        }

        [UsedImplicitly]
        private void FixedUpdate()
        {
            // Skipped only when the local scale exactly equals currentScale.
            if (transform.localScale != currentScale)
            {
                var currentTime = Time.time - startTime;
                // Vector3.Lerp clamps the fraction to 0–1, so after shrinkTime the zone rests at
                // the next circle. For example, shrinkTime 10 with 4 elapsed gives 0.4.
                var lerp = currentTime / shrinkTime;
                transform.position = Vector3.Lerp(startPosition, nextPosition, lerp);
                transform.localScale = Vector3.Lerp(startScale, nextScale, lerp);
                FrameSync();
            }
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            if (null != innerArea)
            {
                Destroy(innerArea);
            }
        }

        private void FrameSync()
        {
            // Only x is compared. If currentScale.x is 200, a displayed 240 gives 1.2 and resnaps,
            // while 180 gives 0.9 and is kept.
            var deltaScaleX = transform.localScale.x / currentScale.x;
            if (deltaScaleX > ScaleDeltaMax || deltaScaleX < ScaleDeltaMin)
            {
                transform.position = startPosition = currentPosition;
                transform.localScale = startScale = currentScale;
                startTime = Time.time;
                // Restarts the lerp from the current values, using HiveUiBehaviour.Timer divided
                // by 1000 as the new duration.
                shrinkTime = HiveUiBehaviour.Timer / 1000f;
            }
        }

        public void EnableZone(bool isEnable)
        {
            gameObject.SetActive(isEnable);
            innerArea.SetActive(isEnable);
        }

        public void Render(Engine.Models.Stage stage, [CanBeNull] Engine.Models.Stage nextStage)
        {
            name = "wx:stage:" + stage.Id;
            innerArea.name = "wx:stage:inner:" + (nextStage != null ? nextStage.Id : "last");
            // The duration is the gap between the stage's shrink start and its end.
            shrinkTime = stage.EndsAfter - stage.ShrinksAfter;
            startTime = Time.time;
        }

        public void Adjust(Squeeze squeeze)
        {
            // Scale is a diameter, so each radius is doubled. The current circle is 0.1 high and
            // the next one 1 high.
            var tick = squeeze.Radius * 2;
            var nextTick = squeeze.NextRadius * 2;
            currentPosition = squeeze.Center != null ? squeeze.Center.ToVector() : Vector3.zero;
            currentScale = new Vector3(tick, 0.1f, tick);
            nextPosition = squeeze.NextCenter != null ? squeeze.NextCenter.ToVector() : Vector3.zero;
            nextScale = new Vector3(nextTick, 1, nextTick);
            // Line width is recomputed from the transform's scale as it is at this moment.
            lineRenderer.UpdateLineWidth();

            if (null != innerArea)
            {
                // The inner area marks the next circle and falls back to the origin when there is
                // no next centre.
                innerArea.transform.position = squeeze.NextCenter != null ? nextPosition : Vector3.zero;
                innerArea.transform.localScale = nextScale;
                innerLineRenderer.UpdateLineWidth();
            }
        }
    }
}
