/*
 * Shows the 3D box model that matches a chosen box type and plays its open and close animations,
 * reporting the end of each through a callback. SelectedBoxType must run first: it hides every
 * box's objects, picks an entry of boxObjects and shows its objects, and OpenBox and CloseBox do
 * nothing while currentBox is null. Each animation sets the animator's isOpen bool and starts a
 * one-shot timer. While that timer is held in animateObserver, IsAnimating is true and further
 * open or close calls are ignored.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Util;
using Object = UnityEngine.Object;

namespace ObvaRix.Mars.Scenes.Menu.BoxOpenening
{
  public class BoxModelSelectingBehaviour : MonoBehaviour
  {
    private const string AnimationFlag = "isOpen";

    private readonly TimeSpan openAlimationSpan = TimeSpan.FromSeconds(1.4932000637054443);

    private readonly TimeSpan closeAlimationSpan = TimeSpan.FromSeconds(0.3732999861240387);

    [SerializeField]
    private BoxObj[] boxObjects;

    [SerializeField]
    private GameObject openEffectObject;

    private BoxObj currentBox;

    private IDisposable animateObserver;

    private const float DurationOpenAnimation = 1.4932001f;

    private const float DurationCloseAnimation = 0.3733f;

    public bool IsAnimating => animateObserver != null;

    public void SelectedBoxType(BoxType boxType)
    {
      DisableAllBoxes();
      // Special has no model of its own here and reuses the Soft entry; First throws if boxObjects
      // holds no entry of the resulting type.
      BoxType type = ((boxType != BoxType.Special) ? boxType : BoxType.Soft);
      currentBox = boxObjects.First((BoxObj x) => x.BoxType == type);
      GameObject[] currentBoxObjects = currentBox.BoxObjects;
      foreach (GameObject gameObject in currentBoxObjects)
      {
        gameObject.SetActive(true);
      }
      // Logs, as warnings, the names of the clips currently playing on animator layer 0.
      foreach (AnimatorClipInfo animatorClipInfo in currentBox.BoxAnimator.GetCurrentAnimatorClipInfo(0))
      {
        WxLogger.Warn(animatorClipInfo.clip.name);
      }
    }

    public void OpenBox(Action opened)
    {
      if (! IsAnimating && !(currentBox == null))
      {
        currentBox.BoxAnimator.SetBool(AnimationFlag, value: true);
        animateObserver = Observable.Timer(openAlimationSpan).Subscribe(delegate
        {
          // The observer is cleared before the callback runs, so a callback that checks
          // IsAnimating sees the box as idle; BoxOpenedBehaviour passes ShowNext here, which does
          // check it. The open effect is turned on after the callback returns.
          FinishedAnimation(opened);
          openEffectObject.SetActive(value: true);
        }, delegate(Exception ex)
        {
          WxLogger.Err(ex);
        });
      }
    }

    public void CloseBox(Action closed)
    {
      if (! IsAnimating && !(currentBox == null))
      {
        currentBox.BoxAnimator.SetBool(AnimationFlag, value: false);
        openEffectObject.SetActive(value: false);
        animateObserver = Observable.Timer(closeAlimationSpan).Subscribe(delegate
        {
          FinishedAnimation(closed);
        }, delegate(Exception ex)
        {
          WxLogger.Err(ex);
        });
      }
    }

    private void FinishedAnimation(Action endAction)
    {
      ClearAnimate();
      endAction?.Invoke();
    }

    private void DisableAllBoxes()
    {
      BoxObj[] array = boxObjects;
      foreach (BoxObj obj in array)
      {
        GameObject[] boxObjects = obj.BoxObjects;
        foreach (GameObject gameObject in boxObjects)
        {
          gameObject.gameObject.SetActive(value: false);
        }
      }
    }

    private void ClearAnimate()
    {
      animateObserver.DisposeSafe();
      animateObserver = null;
    }

    [Serializable]
    private class BoxObj
    {
      [SerializeField]
      public BoxType BoxType;

      [SerializeField]
      public GameObject[] BoxObjects;

      [SerializeField]
      public Animator BoxAnimator;
    }
  }
}
