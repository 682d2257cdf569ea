/*
 * Forwards each MetaData.BoxOpened event, with its loot and box type, to
 * BoxOpenedBehaviour.OpenLoot. The handler is attached in Awake and detached through AddTo when
 * this object is destroyed; errors are logged.
 */
using System;
using UnityEngine;
using UniRx;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.BoxOpenening
{
  public class InitiatorOpeningBoxBehaviour : MonoBehaviour
  {
    [SerializeField]
    private BoxOpenedBehaviour boxOpenedBehaviour;

    private void Awake()
    {
      MetaData metaData = MetaManager.Instance.MetaData;
      Observable.FromEvent<Tuple<LootDef, BoxType>>(delegate(Action<Tuple<LootDef, BoxType>> x)
      {
        metaData.BoxOpened += x;
      }, delegate(Action<Tuple<LootDef, BoxType>> x)
      {
        metaData.BoxOpened -= x;
      }).Subscribe(boxOpenedBehaviour.OpenLoot, delegate(Exception ex)
      {
        WxLogger.Err(ex);
      }).AddTo(this);
    }
  }
}
