/*
 * Plays the trap animation through Start and End animator triggers, with one path for the local
 * actor, which shows the progress indicator, and one for a remote actor, which emits noise
 * instead. Components are fetched in Start, so calls made before it runs would reach null fields.
 */
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Behaviours.Noise;

namespace ObvaRix.Mars.Behaviours.Actor
{
    public class ActorTrapBehaviour : MonoBehaviour
    {
        private const float DefaultOutputStrength = 24f;

        private const string StartAnimatorKey = "TrapStart";
        private const string EndAnimatorKey = "TrapEnd";

        private Animator actorAnimator;
        private ActorUiBehaviour uiBehaviour;
        private NoiseOutputBehaviour noiseBehaviour;

        public bool Animating { get; private set; }
        
        [UsedImplicitly]
        private void Start()
        {
            actorAnimator = GetComponent<Animator>();
            uiBehaviour = GetComponent<ActorUiBehaviour>();
            noiseBehaviour = GetComponent<NoiseOutputBehaviour>();
        }
        
        /// <summary>
        /// Both triggers are reset before Start is set, so an End trigger left over from an earlier
        /// run cannot cancel the new animation at once.
        /// </summary>
        public void AnimateSelf(bool isAnimate, float progressTime = 0)
        {
            Animating = isAnimate;
            
            if (isAnimate)
            {
                actorAnimator.ResetTrigger(StartAnimatorKey);
                actorAnimator.ResetTrigger(EndAnimatorKey);
                actorAnimator.SetTrigger(StartAnimatorKey);
                uiBehaviour.RenderProgress(progressTime);
            }
            else
            {
                actorAnimator.SetTrigger(EndAnimatorKey);
                uiBehaviour.RenderProgress(0f);
            }
        }

        /// <summary>
        /// Remote version: the noise strength defaults to 24 and is emitted once when the animation
        /// begins; ending emits nothing.
        /// </summary>
        public void AnimateRemote(bool isAnimate, float outputStrength = DefaultOutputStrength)
        {
            Animating = isAnimate;
            
            if (isAnimate)
            {
                actorAnimator.ResetTrigger(StartAnimatorKey);
                actorAnimator.ResetTrigger(EndAnimatorKey);
                actorAnimator.SetTrigger(StartAnimatorKey);
                noiseBehaviour.Emit(noiseBehaviour.Id, outputStrength);
            }
            else
            {
                actorAnimator.SetTrigger(EndAnimatorKey);
            }
        }

        /// <summary>
        /// Ends the animation and clears the progress display whatever the current state.
        /// </summary>
        public void Interrupt()
        {
            actorAnimator.SetTrigger(EndAnimatorKey);
            uiBehaviour.RenderProgress(0f);
            Animating = false;
        }
    }
}
