/*
 * Unity component holding the DropBox passed to Initialize, readable afterwards through Box.
 */
using UnityEngine;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Behaviours.Boxes
{
    public class DropBoxBehaviour : MonoBehaviour
    {
        public DropBox Box { get; private set; }

        public DropBoxBehaviour()
        {
        }

        public void Initialize(DropBox box)
        {
            Box = box;
        }
    }
}
