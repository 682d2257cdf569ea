/*
 * Spawns a spray decal one unit forward of a network position, resting just above the ground below
 * it, and reveals it by animating the material's _Threshold from 1 to 0 over half a second.
 * sprayIds and sprayOverlays are parallel arrays: the index of the id picks the sprite.
 */
using System.Collections;
using Newtonsoft.Json.Utilities;
using UnityEngine;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Sources.Behaviours.Items
{
    public class SprayBehaviour : MonoBehaviour
    {
        private const float DrawingTime = 0.5f;
        private const string ShaderDrawKey = "_Threshold";

        private const float SprayPositionOverlay = 0.01f;
        private const float MinSprayPositionY = 0.1f;

        [SerializeField]
        private GameObject sprayBasePrefab;

        [SerializeField]
        private Sprite[] sprayOverlays;

        [SerializeField]
        private string[] sprayIds;

        public GameObject Render(Position position, string sprayId)
        {
            var spawnPosition = new Vector3(
                position.x, CalculateYPosition(position), position.z) + Vector3.forward;

            var sprayObject = Instantiate(sprayBasePrefab, spawnPosition, transform.rotation);
            var decalSprayRender = sprayObject.GetComponent<SprayRenderBehaviour>();
            // An unknown sprayId gives the index -1, and the array access then throws.
            var layer = sprayOverlays[sprayIds.IndexOf(sId => sId == sprayId)];
            decalSprayRender.Initialize(layer);

            // Reading .material gives this renderer its own material instance, so the reveal
            // affects only this decal.
            var sprayMaterial = decalSprayRender.SpriteRenderer.material;
            StartCoroutine(DoDraw(sprayMaterial));

            return sprayObject;
        }

        private IEnumerator DoDraw(Material sprayMaterial)
        {
            var currentTime = 0f;
            sprayMaterial.SetFloat(ShaderDrawKey, 1f);

            // Lerp clamps its factor, so once currentTime reaches 0.5 the value is 0 and the loop
            // ends; after 0.25 s it is 0.5.
            while (sprayMaterial.GetFloat(ShaderDrawKey) > 0)
            {
                var step = currentTime / DrawingTime;
                sprayMaterial.SetFloat(ShaderDrawKey, Mathf.Lerp(1f, 0f, step));
                currentTime += Time.deltaTime;
                yield return null;
            }
        }

        private float CalculateYPosition(Position position)
        {
            RaycastHit hitInfo;
            var optimisedPosition = position.ToVector() + Vector3.forward;
            var nextGroundPosition = MinSprayPositionY;

            // Casts one unit straight down from the forward-shifted point; a hit at y 0.5 gives
            // 0.51, a hit at 0.05 gives 0.06, which the floor below raises to 0.1, and a miss
            // gives 0.1.
            if (Physics.Linecast(optimisedPosition, optimisedPosition - Vector3.up, out hitInfo))
            {
                nextGroundPosition = hitInfo.point.y + SprayPositionOverlay;
            }

            return Mathf.Max(nextGroundPosition, MinSprayPositionY);
        }
    }
}
