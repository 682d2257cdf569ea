/*
 * Runs the game simulation through two paths. Dispatch sends each action to the reducer whose
 * action type it matches, and that reducer gets this engine, so it can reach World, Db, Tracker
 * and Kills. A repeating main-thread timer steps every trigger in array order; a trigger may
 * itself dispatch actions, as DeathTrigger does, and publishes its events to subscribers. The
 * Active flag gates both paths, and Dispose stops the polling. Reducer exceptions are reported on
 * ExceptionListener instead of being thrown to the caller.
 */
using System;
using System.Linq;
using UniRx;
using ObvaRix.Mars.Engine.Analytics;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Reducers;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Engine.Utils;
using Action = ObvaRix.Mars.Engine.Core.Actions.Action;
using World = ObvaRix.Mars.Engine.Models.World.World;

namespace ObvaRix.Mars.Engine.Core
{
    public class Engine : IDisposable
    {

        /// <summary>
        /// Polling period of the trigger loop: 125 ms gives eight Step passes per second.
        /// </summary>
        private static readonly TimeSpan TriggersDelay = TimeSpan.FromMilliseconds(125.0);

        /// <summary>
        /// Receives exceptions thrown by reducers during Dispatch; as a plain Subject it does not
        /// replay, so a subscriber only sees errors raised after it subscribes.
        /// </summary>
        private readonly ISubject<Exception> exceptionSubject = new Subject<Exception>();
        /// <summary>
        /// Republishes every action that Dispatch accepts while Active, after its reducer has run
        /// or failed.
        /// </summary>
        private readonly ISubject<Action> dispatchSubject = new Subject<Action>();

        /// <summary>
        /// Subscription of the trigger loop; null when looping was not requested or after Dispose.
        /// </summary>
        private IDisposable loopDisposable;

        /// <summary>
        /// Typed as object because the reducers share no common type here. GetReducer finds entries
        /// by exact type name, so each reducer class should appear once, and a class missing from
        /// this array makes its lookup throw.
        /// </summary>
        private readonly object[] reducers =
        {
            new OrientationReducer(),
            new ProjectileReducer(),
            new ProjectileBufferReducer(),
            new WaveReducer(),
            new TakeReducer(),
            new EquipReducer(),
            new DropReducer(),
            new MeleeReducer(),
            new ConsumeReducer(),
            new ThrowReducer(),
            new TrapReducer(),
            new ExplodeReducer(),
            new AssembleReducer(),
            new PositionReducer(),
            new KillReducer(),
            new DynamicReducer(),
            new SprayReducer(),
            new DisarmReducer()
        };

        /// <summary>
        /// Stepped in this order on each tick, so actions dispatched by an earlier trigger are
        /// already reduced when later triggers run in the same tick.
        /// </summary>
        private readonly ITrigger[] triggers =
        {
            new StartTrigger(),
            new EndTrigger(),
            new DeathTrigger(),
            new WaveTrigger(),
            new StageTrigger(),
            new KillTrigger(),
            new ProjectileTrigger(),
            new TakeTrigger(),
            new EquipTrigger(),
            new DropTrigger(),
            new NoclipTrigger(),
            new ThrowTrigger(),
            new ConsumeTrigger(),
            new TrapTrigger(),
            new ExplodeTrigger(),
            new SqueezeTrigger(),
            new AssembleTrigger(),
            new PositionTrigger(),
            new DynamicTrigger(),
            new SprayTrigger(),
            new DisarmTrigger(),
            new SurfaceTrigger()
        };

        public Db Db { get; private set; }
        public World World { get; private set; }

        public Tracker Tracker { get; private set; }
        public Kills Kills { get; private set; }

        /// <summary>
        /// Checked by Dispatch and by each loop tick. While false, actions are dropped without
        /// being published and no trigger steps, but the timer keeps firing.
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// Optional sink for Log; when it is null, messages are discarded.
        /// </summary>
        public Action<string> LogAction { get; set; }

        public Engine(Db db, World world, Tracker tracker, Kills kills, bool loopTriggers = true)
        {
            Db = db;
            World = world;
            Tracker = tracker;
            Kills = kills;

            // Starts active, so actions dispatched right after construction are applied.
            Active = true;

            // With loopTriggers false no timer is started, and this class never calls any
            // trigger's Step.
            if (loopTriggers)
            {
                LoopTriggers();
            }
        }

        public IObservable<Action> DispatchListener
        {
            get { return dispatchSubject; }
        }

        public IObservable<Exception> ExceptionListener
        {
            get { return exceptionSubject; }
        }

        /// <summary>
        /// Runs synchronously on the caller's thread. The reducer runs first, and any exception it
        /// throws goes to ExceptionListener. The action is published on DispatchListener in either
        /// case, including an action that matches no reducer.
        /// </summary>
        public void Dispatch(Action action)
        {
            if (!Active)
            {
                return;
            }

            try
            {
                DispatchImpl(action);
            }
            catch(Exception ex)
            {
                exceptionSubject.OnNext(ex);
            }

            dispatchSubject.OnNext(action);
        }

        public void Log(string message)
        {
            if (LogAction != null)
            {
                LogAction(message);
            }
        }

        /// <summary>
        /// Calls the callback once after the delay, on the main thread through UniRx; disposing the
        /// returned subscription before then cancels it.
        /// </summary>
        public static IDisposable Timer(TimeSpan delay, System.Action callback)
        {
            return Observable.Timer(delay).ObserveOnMainThread().Subscribe(_ => callback());
        }

        /// <summary>
        /// Calls the callback after every delay on the main thread until the returned subscription
        /// is disposed.
        /// </summary>
        public static IDisposable Interval(TimeSpan delay, System.Action callback)
        {
            return Observable.Interval(delay).ObserveOnMainThread().Subscribe(_ => callback());
        }

        /// <summary>
        /// Virtual, so a subclass can substitute its own clock; the base version returns
        /// Time.UnixTime().
        /// </summary>
        public virtual long CurrentMillis()
        {
            return Time.UnixTime();
        }

        /// <summary>
        /// Matches on the full type name, so only the exact class is found and never a subclass.
        /// First throws InvalidOperationException when no reducer matches. Example:
        /// GetReducer&lt;WaveReducer&gt;() returns the fourth array entry.
        /// </summary>
        public T GetReducer<T>()
        {
            return (T)reducers.First(r => (typeof(T).FullName == r.GetType().FullName));
        }

        /// <summary>
        /// Uses the same exact-name lookup over triggers, casting through object to reach T.
        /// </summary>
        public T GetTrigger<T>()
        {
            return (T)(object)triggers.First(r => (typeof(T).FullName == r.GetType().FullName));
        }

        /// <summary>
        /// Only stops trigger polling; clearing the field makes repeated calls harmless.
        /// </summary>
        public void Dispose()
        {
            if (loopDisposable != null)
            {
                loopDisposable.Dispose();
                loopDisposable = null;
            }
        }

        /// <summary>
        /// Chain of type checks in which the first matching branch wins, because `is` also matches
        /// derived classes. An action of any other type falls through and changes nothing.
        /// </summary>
        private void DispatchImpl(Action action)
        {
            if (action is OrientationAction)
            {
                GetReducer<OrientationReducer>().Reduce(this, (OrientationAction)action);
            }
            else if (action is ProjectileAction)
            {
                GetReducer<ProjectileReducer>().Reduce(this, (ProjectileAction)action);
            }
            else if (action is ProjectileBufferAction)
            {
                GetReducer<ProjectileBufferReducer>().Reduce(this, (ProjectileBufferAction)action);
            }
            else if (action is WaveAction)
            {
                GetReducer<WaveReducer>().Reduce(this, (WaveAction)action);
            }
            else if (action is TakeAction)
            {
                GetReducer<TakeReducer>().Reduce(this, (TakeAction)action);
            }
            else if (action is EquipAction)
            {
                GetReducer<EquipReducer>().Reduce(this, (EquipAction)action);
            }
            else if (action is DropAction)
            {
                GetReducer<DropReducer>().Reduce(this, (DropAction)action);
            }
            else if (action is MeleeAction)
            {
                GetReducer<MeleeReducer>().Reduce(this, (MeleeAction)action);
            }
            else if (action is ConsumeAction)
            {
                GetReducer<ConsumeReducer>().Reduce(this, (ConsumeAction)action);
            }
            else if (action is ThrowAction)
            {
                GetReducer<ThrowReducer>().Reduce(this, (ThrowAction)action);
            }
            else if (action is TrapAction)
            {
                GetReducer<TrapReducer>().Reduce(this, (TrapAction)action);
            }
            else if (action is ExplodeAction)
            {
                GetReducer<ExplodeReducer>().Reduce(this, (ExplodeAction)action);
            }
            else if (action is AssembleAction)
            {
                GetReducer<AssembleReducer>().Reduce(this, (AssembleAction)action);
            }
            else if (action is PositionAction)
            {
                GetReducer<PositionReducer>().Reduce(this, (PositionAction)action);
            }
            else if (action is KillAction)
            {
                GetReducer<KillReducer>().Reduce(this, (KillAction)action);
            }
            else if (action is DynamicAction)
            {
                GetReducer<DynamicReducer>().Reduce(this, (DynamicAction)action);
            }
            else if (action is SprayAction)
            {
                GetReducer<SprayReducer>().Reduce(this, (SprayAction)action);
            }
            else if (action is DisarmAction)
            {
                GetReducer<DisarmReducer>().Reduce(this, (DisarmAction)action);
            }
        }

        /// <summary>
        /// Each tick skips every trigger while the engine is inactive, and skips any trigger whose
        /// Off is set, such as EndTrigger after it has fired.
        /// </summary>
        private void LoopTriggers()
        {
            loopDisposable = Interval(TriggersDelay, () =>
            {
                if (!Active)
                {
                    return;
                }

                foreach (ITrigger trigger in triggers)
                {
                    if (trigger.Off)
                    {
                        continue;
                    }

                    trigger.Step(this);
                }
            });
        }

    }
}
