/*
 * Sets the outline width of a zone's LineRenderer to LineWidth divided by the object's x scale,
 * keeping the visible width fixed as the zone is scaled. The width is zero until UpdateLineWidth
 * first runs.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace ObvaRix.Mars.Behaviours.Zone
{
    public class ZoneLineRender : MonoBehaviour
    {
        private const float LineWidth = 3f;
        private const int SegmentsCount = 64;

        [SerializeField]
        private LineRenderer line;

        private void Start()
        {
            line.startWidth = 0;
            line.endWidth = 0;
        }

        public void UpdateLineWidth()
        {
            // Example: an x scale of 300 gives a width of 0.01, which the scale then multiplies
            // back to 3.
            var tickness = LineWidth / transform.localScale.x;
            var curve = new AnimationCurve();
            curve.AddKey(0f, tickness);
            curve.AddKey(1f, tickness);

            line.widthCurve = curve;
        }
    }
}
