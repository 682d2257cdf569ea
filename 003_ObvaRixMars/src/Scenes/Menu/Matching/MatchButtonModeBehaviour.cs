/*
 * Holds the selected match mode for a group of MatchButtonBehaviour buttons and publishes each
 * change through UpdatedState. It starts in Solo and wires each button's click to SelectState. In
 * collapsed mode a click first expands the group so all modes show, and the next click picks a
 * mode and collapses it again; with isShowAll set, every click picks a mode directly.
 */
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Matching
{
  public class MatchButtonModeBehaviour : MonoBehaviour
  {
    [SerializeField] private bool isShowAll;
    [SerializeField] private MatchButtonBehaviour[] stateObjects;

    private readonly Subject<MatchMode> updatedStateSubject = new Subject<MatchMode>();

    private bool isShowLayout;

    private MatchMode currentState;

    public IObservable<MatchMode> UpdatedState => this.updatedStateSubject;

    public MatchMode CurrentState
    {
      get { return this.currentState; }
      // Every assignment emits, even when the mode is unchanged, including the initial Solo set in
      // Start.
      private set
      {
        this.currentState = value;
        this.updatedStateSubject.OnNext(this.currentState);
      }
    }

    private void Start()
    {
      this.CurrentState = MatchMode.Solo;

      // If the array is empty or any button has no Button, no clicks are wired and no button state
      // is set.
      if (this.stateObjects.Length > 0 && this.stateObjects.All(x => x.Button != null))
      {
        foreach (var stateObject in this.stateObjects)
        {
          var isActive = this.CurrentState == stateObject.State;
          stateObject.Button.OnClickAsObservable().Subscribe(_ =>
          {
            this.SelectState(stateObject);
          }).AddTo(this);

          stateObject.ChangeState(isActive, this.isShowAll);
        }
      }
    }

    /// <summary>
    /// The current mode's button always stays visible; the others follow isShow.
    /// </summary>
    private void RenderAllStates(bool isShow)
    {
      foreach (var matchButtonObject in this.stateObjects)
      {
        if (matchButtonObject.State != this.currentState)
        {
          matchButtonObject.gameObject.SetActive(isShow);
        }
        else
        {
          matchButtonObject.gameObject.SetActive(true);
        }
      }
    }

    private void SelectState(MatchButtonBehaviour obj)
    {
      SoundsManagerBehaviour.PlaySoundNotDuplicate(Mars.Navigation.WxScene.Menu, Sound.ButtonClick);

      // In collapsed mode the first click only expands the group; the clicked button is not
      // selected yet.
      if (!this.isShowLayout && !this.isShowAll)
      {
        this.isShowLayout = true;
        this.RenderAllStates(this.isShowLayout);
      }
      else
      {
        if (this.stateObjects.Length > 0)
        {
          foreach (var stateObject in this.stateObjects)
          {
            var isActive = obj.State == stateObject.State;
            stateObject.ChangeState(isActive, this.isShowAll);
          }

          // The new mode is emitted only when there are buttons to update.
          this.CurrentState = obj.State;
        }

        if (!this.isShowAll)
        {
          this.isShowLayout = false;
          this.RenderAllStates(this.isShowLayout);
        }
      }
    }
  }
}
