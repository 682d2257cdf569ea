/*
 * Exposes the shared friends data from FriendMonitorBehaviour as the data source for the base
 * reflector.
 */
using ObvaRix.Mars.Behaviours.Reflectors;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Scenes.Menu.Friends.FriendsInformation;

namespace ObvaRix.Mars.Scenes.Menu.Friends
{
    public class FriendsReflectorBehaviour : BaseDataReflectorBehaviour<FriendsData>
    {
        protected override FriendsData Data => FriendMonitorBehaviour.FriendsData;
    }
}
