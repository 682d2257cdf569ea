/*
 * Sets an animator bool flag to whenEnable while the object is enabled and to its opposite when
 * disabled. It does nothing when no animator is assigned.
 */
using UnityEngine;

namespace ObvaRix.Mars.Scenes.Menu
{
  public class ManikinFlagsChangeBehaviour : MonoBehaviour
  {
    [SerializeField] private Animator manikinAnimator;
    [SerializeField] private bool whenEnable;
    [SerializeField] private string flagKey;

    private void OnEnable()
    {
      if (manikinAnimator != null)
      {
        manikinAnimator.SetBool(flagKey, whenEnable);
      }
    }

    private void OnDisable()
    {
      if (manikinAnimator != null)
      {
        manikinAnimator.SetBool(flagKey, !whenEnable);
      }
    }
  }
}
