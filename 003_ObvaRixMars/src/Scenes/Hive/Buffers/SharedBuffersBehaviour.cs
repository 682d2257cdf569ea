/*
 * Keeps one scene-wide holder of parent objects and object buffers for bullets, bullet effects and
 * steps, reachable through a static Instance. The parents come from the inspector, and the four
 * buffers stay null until other code assigns them.
 */
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Hive.Buffers
{
    public class SharedBuffersBehaviour : MonoBehaviour
    {
        [SerializeField]
        private GameObject bulletBufferParent;
        [SerializeField]
        private GameObject bulletEffectBufferParent;
        [SerializeField] 
        private GameObject stepsBufferParent;

        public static SharedBuffersBehaviour Instance { get; private set; }

        [UsedImplicitly]
        private void Awake()
        {
            // A second copy removes only this component, not its GameObject, and leaves the first
            // copy as Instance.
            if (null != Instance && this != Instance)
            {
                Destroy(this);
                return;
            }
            Instance = this;
        }

        public GameObject BulletBufferParent
        {
            get { return bulletBufferParent; }
        }

        public GameObject BulletEffectBufferParent
        {
            get { return bulletEffectBufferParent; }
        }

        public GameObject StepsBufferParent
        {
            get { return stepsBufferParent; }
        }

        public ObjectBuffer BulletBuffer { get; set; }
        public ObjectBuffer BulletEffectBuffer { get; set; }
        public ObjectBuffer RightStepsBuffer { get; set; }
        public ObjectBuffer LeftStepsBuffer { get; set; }
    }
}
