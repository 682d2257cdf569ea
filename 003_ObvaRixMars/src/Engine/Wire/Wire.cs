using System;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using JetBrains.Annotations;
using UniRx;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Engine.Wire
{
    /// <summary>
    /// The match client's connection to the realtime server: a Photon LoadBalancing client in one
    /// room. Nothing arrives until Step is called (the Hive scene calls it on its Loop); the
    /// observables below answer from inside Step.
    /// </summary>
    public class Wire
    {
        [NotNull]
        private readonly LoadBalancingClient client;

        [NotNull]
        private readonly ISubject<EventData> eventSubject = new Subject<EventData>();

        [NotNull]
        private readonly ISubject<Unit> interruptSubject = new Subject<Unit>();

        [NotNull]
        private readonly ISubject<ClientState> stateSubject = new Subject<ClientState>();

        [NotNull]
        private readonly ISubject<OperationResponse> responseSubject = new Subject<OperationResponse>();

        private readonly bool isDebug;

        private string roomName;

        private bool isLeaving;

        /// <summary>
        /// With isDebug every packet sent and received is logged.
        /// </summary>
        public Wire(bool isDebug, string userId, string nickName, string address)
        {
            this.isDebug = isDebug;
            client = new LoadBalancingClient
            {
                UserId = userId,
                NickName = nickName,
                MasterServerAddress = address
            };
            client.OnStateChangeAction += OnStateChange;
            client.OnEventAction += OnEvent;
            client.OnOpResponseAction += responseSubject.OnNext;
        }

        /// <summary>
        /// The packets the others in the room raise (the room's own join and leave notices are
        /// not passed on).
        /// </summary>
        [NotNull]
        public IObservable<EventData> EventListener
        {
            get { return eventSubject; }
        }

        /// <summary>
        /// Tells of each disconnect that Disconnect did not ask for.
        /// </summary>
        [NotNull]
        public IObservable<Unit> InterruptListener
        {
            get { return interruptSubject; }
        }

        public int Rtt
        {
            get { return client.RoundTripTime; }
        }

        public bool Connected
        {
            get { return client.IsConnected; }
        }

        public void Step()
        {
            client.Service();
        }

        /// <summary>
        /// Connects on subscribe; gives the wire once the master server is reached.
        /// </summary>
        public IObservable<Wire> Connect()
        {
            return Await(ClientState.ConnectedToMaster, () => this, () =>
            {
                isLeaving = false;
                client.Connect();
            });
        }

        /// <summary>
        /// Joins the room on subscribe, creating it with the options unless this is a rejoin; gives
        /// the room once in it.
        /// </summary>
        public IObservable<Room> Join(string name, bool isReconnect, RoomOptions options)
        {
            return Await(ClientState.Joined, () => client.CurrentRoom, () =>
            {
                roomName = name;
                if (isReconnect)
                {
                    client.OpJoinRoom(name);
                }
                else
                {
                    client.OpJoinOrCreateRoom(name, options);
                }
            });
        }

        /// <summary>
        /// Connects again and rejoins the room last joined.
        /// </summary>
        public IObservable<Wire> Reconnect()
        {
            return Connect()
                .ContinueWith(w => Join(roomName, true, null))
                .Select(room => this);
        }

        public IObservable<Unit> Disconnect()
        {
            return Await(ClientState.Disconnected, () => Unit.Default, () =>
            {
                isLeaving = true;
                client.Disconnect();
            });
        }

        /// <summary>
        /// Sent unreliably, for what is sent again and again (the actor's orientation).
        /// </summary>
        public void Event(byte code, byte[] packet)
        {
            Log("event", code, packet);
            client.OpRaiseEvent(code, packet, false);
        }

        public void Reliable(byte code, byte[] packet)
        {
            Log("reliable", code, packet);
            client.OpRaiseEvent(code, packet, true);
        }

        /// <summary>
        /// Asks on subscribe; gives the value once the client is in the awaited state, an error if
        /// the server refuses an operation first.
        /// </summary>
        private IObservable<T> Await<T>(ClientState awaited, Func<T> value, Action ask)
        {
            return Observable.Create<T>(observer =>
            {
                var reached = stateSubject
                    .Where(state => state == awaited)
                    .Subscribe(state =>
                    {
                        observer.OnNext(value());
                        observer.OnCompleted();
                    });
                var refused = responseSubject
                    .Where(response => response.ReturnCode != ErrorCode.Ok)
                    .Subscribe(response => observer.OnError(new InvalidOperationException(string.Format(
                        "operation {0} refused: {1} {2}", response.OperationCode, response.ReturnCode,
                        response.DebugMessage))));
                ask();
                return StableCompositeDisposable.Create(reached, refused);
            });
        }

        private void OnStateChange(ClientState state)
        {
            stateSubject.OnNext(state);
            if (state == ClientState.Disconnected && !isLeaving)
            {
                interruptSubject.OnNext(Unit.Default);
            }
        }

        private void OnEvent(EventData e)
        {
            if (e.Code == EventCode.Join || e.Code == EventCode.Leave)
            {
                return;
            }

            Log("received", e.Code, e.GetBytes());
            eventSubject.OnNext(e);
        }

        private void Log(string what, byte code, byte[] packet)
        {
            if (isDebug)
            {
                WxLogger.Info(string.Format("wire {0}: {1}/{2}", what, code,
                    null == packet ? string.Empty : Convert.ToBase64String(packet)));
            }
        }
    }
}
