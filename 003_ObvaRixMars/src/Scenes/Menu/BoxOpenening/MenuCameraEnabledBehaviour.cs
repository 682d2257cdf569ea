/*
 * Turns the menu camera and its flare layer off while the linked navigation item is open and back
 * on when it closes, so this camera does not render while the item is open. Both event
 * subscriptions last as long as this object. The camera keeps its current state until the first
 * event arrives.
 */
using System;
using UnityEngine;
using UniRx;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.BoxOpenening
{
  public class MenuCameraEnabledBehaviour : MonoBehaviour
  {
    [SerializeField]
    private FlareLayer flareLayer;

    [SerializeField]
    private Camera currentCamera;

    [SerializeField]
    private UiNavogationItemBehaviour navifationItem;

    private void Reset()
    {
      // Unity calls Reset in the editor when the component is added or reset, and it fills both
      // fields from the same GameObject. navifationItem has to be assigned by hand.
      flareLayer = GetComponent<FlareLayer>();
      currentCamera = GetComponent<Camera>();
    }

    private void Awake()
    {
      Observable.FromEvent<UiNavogationItemBehaviour>(delegate(Action<UiNavogationItemBehaviour> x)
      {
        navifationItem.Opened += x;
      }, delegate(Action<UiNavogationItemBehaviour> x)
      {
        navifationItem.Opened -= x;
      }).Subscribe(delegate
      {
        UpdateActive(isActive: false);
      }, delegate(Exception ex)
      {
        WxLogger.Err(ex);
      }).AddTo(this);
      Observable.FromEvent<UiNavogationItemBehaviour>(delegate(Action<UiNavogationItemBehaviour> x)
      {
        navifationItem.Closed += x;
      }, delegate(Action<UiNavogationItemBehaviour> x)
      {
        navifationItem.Closed -= x;
      }).Subscribe(delegate
      {
        UpdateActive(isActive: true);
      }, delegate(Exception ex)
      {
        WxLogger.Err(ex);
      }).AddTo(this);
    }

    private void UpdateActive(bool isActive)
    {
      flareLayer.enabled = isActive;
      currentCamera.enabled = isActive;
    }
  }
}
