/*
 * Holds the Item shown by a weapon model and exposes its root, output point and skinned mesh to
 * other scripts. SetRootColliderEnabled snaps the root back to its parent's origin with identity
 * rotation and unit scale, swaps the mesh to activeMaterial, and shows blobImage only for traps.
 */
using UnityEngine;
using ObvaRix.Mars.Engine.Models.Commons;

namespace ObvaRix.Mars.Behaviours.Items
{
    public class WeaponBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Transform rootTransform;

        [SerializeField]
        private Transform outputTransform;

        [SerializeField]
        private SkinnedMeshRenderer skinnedMesh;

        [SerializeField]
        private Material activeMaterial;

        [SerializeField]
        private GameObject blobImage;

        public Transform RootTransform
        {
            get { return rootTransform; }
        }

        public Transform OutputTransform
        {
            get { return outputTransform; }
        }

        public SkinnedMeshRenderer SkinnedMesh
        {
            get { return skinnedMesh; }
        }

        public Item CurrentItem { get; private set; }

        public WeaponBehaviour()
        {
        }

        public void Initialize(Item item)
        {
            CurrentItem = item;
        }

        public void SetRootColliderEnabled(bool isTrap = false)
        {
            if (null != rootTransform)
            {
                // Skipped when no root is assigned; the material and blob steps still run and need
                // skinnedMesh and blobImage set.
                rootTransform.localPosition = Vector3.zero;
                rootTransform.localRotation = Quaternion.identity;
                rootTransform.localScale = Vector3.one;
            }

            skinnedMesh.material = activeMaterial;
            blobImage.SetActive(isTrap);
        }
    }
}
