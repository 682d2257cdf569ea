/*
 * Coroutines and a setter for the "_Opacity" float on a component's SkinnedMeshRenderer material;
 * the coroutines step it once per frame over half a second and stop when it reaches the end value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    public static class OpacityShaderAction
    {
        private const string ShaderOpacityKey = "_Opacity";

        public static IEnumerator DoFadeOut(Component mesh)
        {
            var meshRenderer = mesh.GetComponent<SkinnedMeshRenderer>();
            float currentTime = 0.0f;

            // The ramp starts at 0 whatever the current value, and Lerp clamps, so after 0.5 s it
            // sets 1 and the next check ends the loop; a missing renderer or opacity already at 1
            // runs no frames.
            while (null != meshRenderer && meshRenderer.material.GetFloat(ShaderOpacityKey) < 1)
            {
                meshRenderer.material.SetFloat(ShaderOpacityKey, Mathf.Lerp(0, 1f, currentTime / 0.5f));
                currentTime += Time.deltaTime;

                yield return null;
            }
        }

        public static IEnumerator DoFadeIn(Component mesh)
        {
            var meshRenderer = mesh.GetComponent<SkinnedMeshRenderer>();
            float currentTime = 0.0f;

            while (null != meshRenderer && meshRenderer.material.GetFloat(ShaderOpacityKey) > 0)
            {
                meshRenderer.material.SetFloat(ShaderOpacityKey, Mathf.Lerp(1, 0, currentTime / 0.5f));
                currentTime += Time.deltaTime;

                yield return null;
            }
        }

        public static void Visible(Component mesh, bool isVisible)
        {
            var meshRenderer = mesh.GetComponent<SkinnedMeshRenderer>();
            meshRenderer.material.SetFloat(ShaderOpacityKey, isVisible ? 1 : 0);
        }
    }
}
