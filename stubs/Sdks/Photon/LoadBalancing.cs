// Stand-in for Photon's realtime LoadBalancing client (ExitGames.Client.Photon.LoadBalancing): an in-process
// realtime server. Rooms live in memory by name; a client connects, joins or creates a room, raises events that
// reach the other clients in its room (reliable or not, nothing is lost here), leaves and disconnects.
//
// LoadBalancingClient API:
//   MasterServerAddress                    where the real client connects; the in-process server answers at any.
//   Connect()                              connects; State becomes ConnectedToMaster.
//   OpJoinOrCreateRoom(name, options)      joins the room, creating it with the options if it is not there.
//   OpJoinRoom(name)                       joins an existing room; fails (OnOpResponseAction, ReturnCode 32758) if none.
//   OpRaiseEvent(code, content, reliable)  sends an event to the other clients of the room.
//   OpLeaveRoom(), Disconnect()            leave the room (others get EventCode.Leave) / also disconnect.
//   Service()                              delivers what arrived (events, state changes, operation responses)
//                                          through OnEventAction, OnStateChangeAction and OnOpResponseAction,
//                                          on the calling thread. Nothing is delivered until it is called.
// An empty room is kept for its EmptyRoomTtl milliseconds, then forgotten.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum ClientState
    {
        PeerCreated,
        ConnectedToMaster,
        Joined,
        Disconnected
    }

    public static class EventCode
    {
        public const byte Join = 255;
        public const byte Leave = 254;
    }

    public static class ErrorCode
    {
        public const short Ok = 0;
        public const short GameDoesNotExist = 32758;
        public const short GameFull = 32765;
    }

    public static class OperationCode
    {
        public const byte JoinGame = 226;
        public const byte Leave = 254;
    }

    public class OperationResponse
    {
        public byte OperationCode { get; set; }

        public short ReturnCode { get; set; }

        public string DebugMessage { get; set; }
    }

    public class RoomOptions
    {
        /// <summary>0: no limit.</summary>
        public byte MaxPlayers { get; set; }

        /// <summary>Milliseconds an empty room is kept.</summary>
        public int EmptyRoomTtl { get; set; }

        public Hashtable CustomRoomProperties { get; set; }
    }

    public class Player
    {
        public int ID { get; internal set; }

        public string NickName { get; internal set; }

        public string UserId { get; internal set; }

        public bool IsLocal { get; internal set; }
    }

    /// <summary>The room as one client sees it.</summary>
    public class Room
    {
        private readonly Server.RoomState state;

        internal Room(Server.RoomState state)
        {
            this.state = state;
        }

        public string Name
        {
            get { return state.Name; }
        }

        public byte MaxPlayers
        {
            get { return state.Options.MaxPlayers; }
        }

        public Hashtable CustomProperties
        {
            get { return state.Options.CustomRoomProperties ?? new Hashtable(); }
        }

        public int PlayerCount
        {
            get
            {
                lock (Server.Gate)
                {
                    return state.Clients.Count;
                }
            }
        }
    }

    public class LoadBalancingClient
    {
        private readonly Queue<Action> incoming = new Queue<Action>();
        private Server.RoomState room;

        public LoadBalancingClient()
        {
            LocalPlayer = new Player { IsLocal = true };
            State = ClientState.PeerCreated;
        }

        public event Action<ClientState> OnStateChangeAction;

        public event Action<EventData> OnEventAction;

        public event Action<OperationResponse> OnOpResponseAction;

        public string NickName
        {
            get { return LocalPlayer.NickName; }
            set { LocalPlayer.NickName = value; }
        }

        public string UserId
        {
            get { return LocalPlayer.UserId; }
            set { LocalPlayer.UserId = value; }
        }

        public string MasterServerAddress { get; set; }

        public Player LocalPlayer { get; private set; }

        public ClientState State { get; private set; }

        public bool IsConnected
        {
            get { return State == ClientState.ConnectedToMaster || State == ClientState.Joined; }
        }

        public Room CurrentRoom { get; private set; }

        /// <summary>Milliseconds; in process there is no delay.</summary>
        public int RoundTripTime
        {
            get { return 0; }
        }

        public bool Connect()
        {
            // Always returns true and ignores MasterServerAddress; the state jumps to
            // ConnectedToMaster at the next Service, without the connecting and authenticating
            // states that Photon's client passes through first.
            Enqueue(() => ChangeState(ClientState.ConnectedToMaster));
            return true;
        }

        public bool OpJoinOrCreateRoom(string roomName, RoomOptions options)
        {
            return Join(roomName, options ?? new RoomOptions());
        }

        public bool OpJoinRoom(string roomName)
        {
            return Join(roomName, null);
        }

        public bool OpRaiseEvent(byte eventCode, object customEventContent, bool sendReliable)
        {
            lock (Server.Gate)
            {
                if (room == null)
                {
                    return false;
                }

                Broadcast(room, eventCode, customEventContent);
                return true;
            }
        }

        public bool OpLeaveRoom()
        {
            lock (Server.Gate)
            {
                if (room == null)
                {
                    return false;
                }

                Leave();
            }

            // Photon's client goes back through the master server after leaving a room; here the
            // state turns to ConnectedToMaster at the next Service.
            Enqueue(() =>
            {
                CurrentRoom = null;
                ChangeState(ClientState.ConnectedToMaster);
            });
            return true;
        }

        public void Disconnect()
        {
            lock (Server.Gate)
            {
                if (room != null)
                {
                    Leave();
                }
            }

            Enqueue(() =>
            {
                CurrentRoom = null;
                ChangeState(ClientState.Disconnected);
            });
        }

        public void Service()
        {
            while (true)
            {
                Action next;
                lock (incoming)
                {
                    if (incoming.Count == 0)
                    {
                        return;
                    }

                    next = incoming.Dequeue();
                }

                next();
            }
        }

        private bool Join(string roomName, RoomOptions createWith)
        {
            lock (Server.Gate)
            {
                if (room != null)
                {
                    Leave();
                }

                var target = Server.Find(roomName);
                if (target == null && createWith != null)
                {
                    target = new Server.RoomState(roomName, createWith);
                    Server.Rooms[roomName] = target;
                }

                var full = target != null && target.Options.MaxPlayers > 0 &&
                           target.Clients.Count >= target.Options.MaxPlayers;
                if (target == null || full)
                {
                    Respond(OperationCode.JoinGame, full ? ErrorCode.GameFull : ErrorCode.GameDoesNotExist);
                    return true;
                }

                LocalPlayer.ID = ++target.LastActor;
                target.Clients.Add(this);
                target.EmptySince = null;
                room = target;
                Broadcast(target, EventCode.Join, null);
                var joined = new Room(target);
                Enqueue(() =>
                {
                    CurrentRoom = joined;
                    ChangeState(ClientState.Joined);
                });
                Respond(OperationCode.JoinGame, ErrorCode.Ok);
                return true;
            }
        }

        private void Leave()
        {
            Broadcast(room, EventCode.Leave, null);
            room.Clients.Remove(this);
            if (room.Clients.Count == 0)
            {
                room.EmptySince = Stopwatch.StartNew();
            }

            room = null;
        }

        private void Broadcast(Server.RoomState target, byte code, object content)
        {
            var sender = LocalPlayer.ID;
            // The sender never gets its own event. That matches raised events, which Photon sends
            // to the others by default, but Photon also sends a joining client its own Join event,
            // which never happens here.
            foreach (var client in target.Clients.Where(c => c != this))
            {
                var data = new EventData { Code = code, CustomData = content, Sender = sender };
                client.Enqueue(() => Raise(client.OnEventAction, data));
            }
        }

        private void Respond(byte operation, short returnCode)
        {
            var response = new OperationResponse { OperationCode = operation, ReturnCode = returnCode };
            Enqueue(() => Raise(OnOpResponseAction, response));
        }

        private void ChangeState(ClientState state)
        {
            State = state;
            Raise(OnStateChangeAction, state);
        }

        private void Enqueue(Action action)
        {
            lock (incoming)
            {
                incoming.Enqueue(action);
            }
        }

        private static void Raise<T>(Action<T> handler, T value)
        {
            if (handler != null)
            {
                handler(value);
            }
        }
    }

    /// <summary>The in-process realtime server: its rooms, shared by all clients of this process.</summary>
    internal static class Server
    {
        public static readonly object Gate = new object();
        public static readonly Dictionary<string, RoomState> Rooms = new Dictionary<string, RoomState>();

        public static RoomState Find(string name)
        {
            RoomState found;
            if (!Rooms.TryGetValue(name, out found))
            {
                return null;
            }

            if (found.EmptySince != null && found.EmptySince.ElapsedMilliseconds > found.Options.EmptyRoomTtl)
            {
                Rooms.Remove(name);
                return null;
            }

            return found;
        }

        public sealed class RoomState
        {
            public readonly string Name;
            public readonly RoomOptions Options;
            public readonly List<LoadBalancingClient> Clients = new List<LoadBalancingClient>();
            public int LastActor;
            public Stopwatch EmptySince;

            public RoomState(string name, RoomOptions options)
            {
                Name = name;
                Options = options;
            }
        }
    }
}
