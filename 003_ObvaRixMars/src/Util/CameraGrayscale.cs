/*
 * Blends the camera image toward grayscale through a material whose _bwBlend parameter is set from
 * intensity on every frame. It also runs in edit mode, and each OnRenderImage call first emits on
 * DamageCountListener.
 */
using System;
using UniRx;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    [ExecuteInEditMode]
    public class CameraGrayscale : MonoBehaviour
    {
        public const float MinHealthForGrayscale = 250f;

        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float intensity ;
        [SerializeField]
        private Material material;

        /// <summary>
        /// Does no clamping. Range only limits the inspector, which is why OnRenderImage caps
        /// values above 1.
        /// </summary>
        public void SetValue(float value)
        {
            intensity = value;
        }

        private readonly ISubject<Unit> damageCountSubject = new Subject<Unit>();

        public IObservable<Unit> DamageCountListener
        {
            get { return damageCountSubject; }
        }

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            damageCountSubject.OnNext(Unit.Default);
            // Zero intensity copies the image unchanged. Values above 1 become a full blend of 1,
            // and anything else goes straight to the shader.
            if (RichNumber.IsZeroFloat(intensity))
            {
                Graphics.Blit(source, destination);
            }
            else
            {
                if (intensity > 1.0f)
                {
                    material.SetFloat("_bwBlend", 1);
                    Graphics.Blit(source, destination, material);
                }
                else
                {
                    material.SetFloat("_bwBlend", intensity);
                    Graphics.Blit(source, destination, material);
                }
            }
        }
    }
}
