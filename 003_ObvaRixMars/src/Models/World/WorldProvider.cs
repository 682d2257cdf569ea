using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Models.World
{
    /// <summary>
    /// The world of the last frame the match server sent, shared by the Hive scene's behaviours,
    /// and what changed for an actor since the frame before it.
    /// </summary>
    public class WorldProvider
    {
        private static WorldProvider instance;

        private Engine.Models.World.World currentWorld;

        [CanBeNull]
        private Engine.Models.World.World previousWorld;

        private WorldProvider()
        {
        }

        public static WorldProvider Instance
        {
            get { return instance ?? (instance = new WorldProvider()); }
        }

        /// <summary>
        /// Setting it keeps the world it replaces as the frame before.
        /// </summary>
        public Engine.Models.World.World CurrentWorld
        {
            get { return currentWorld; }
            set
            {
                previousWorld = currentWorld;
                currentWorld = value;
            }
        }

        /// <summary>
        /// Null before the first frame and for an actor the frame does not hold.
        /// </summary>
        [CanBeNull]
        public Actor FindActor(byte identity)
        {
            return null == currentWorld ? null : currentWorld.FindActor(identity);
        }

        /// <summary>
        /// The items on the ground within radius of the position.
        /// </summary>
        public List<WorldItem> FindItems(Vector3 position, float radius)
        {
            return Within(null == currentWorld ? null : currentWorld.Items, i => i.Orientation, position, radius);
        }

        /// <summary>
        /// The drop boxes within radius of the position.
        /// </summary>
        public List<DropBox> FindBoxes(Vector3 position, float radius)
        {
            return Within(null == currentWorld ? null : currentWorld.Boxes, b => b.Orientation, position, radius);
        }

        /// <summary>
        /// An actor the frame before did not hold counts as changed, here and below.
        /// </summary>
        public bool IsArmorValueChanged(Actor actor)
        {
            var previous = FindPreviousActor(actor);
            return null == previous || previous.Armor != actor.Armor;
        }

        public bool IsActorDollChanged(Actor actor)
        {
            var previous = FindPreviousActor(actor);
            return null == previous || DollKey(previous) != DollKey(actor);
        }

        /// <summary>
        /// With withClips a change of an item's clip size counts too.
        /// </summary>
        public bool IsActorInventoryChanged(Actor actor, bool withClips)
        {
            var previous = FindPreviousActor(actor);
            return null == previous || ItemsKey(previous.Inventory, withClips) != ItemsKey(actor.Inventory, withClips);
        }

        /// <summary>
        /// False for no actor.
        /// </summary>
        public bool IsActiveWeaponChanged([CanBeNull] Actor actor)
        {
            if (null == actor)
            {
                return false;
            }

            var previous = FindPreviousActor(actor);
            return null == previous || previous.ActiveWeapon?.Id != actor.ActiveWeapon?.Id;
        }

        private static List<T> Within<T>([CanBeNull] List<T> all, Func<T, Orientation> orientation, Vector3 position,
            float radius)
        {
            var center = new Position(position);
            return (all ?? new List<T>())
                .Where(e => null != orientation(e) && Position.Distance(orientation(e).Position, center) <= radius)
                .ToList();
        }

        [CanBeNull]
        private Actor FindPreviousActor(Actor actor)
        {
            return null == previousWorld ? null : previousWorld.FindActor(actor.Identity);
        }

        private static string DollKey(Actor actor)
        {
            var doll = actor.Doll ?? new List<DollItem>();
            return string.Join(";", doll.Select(d => d.DollType + "=" + ItemsKey(new[] {d.Item}, true)));
        }

        private static string ItemsKey([CanBeNull] IEnumerable<Item> items, bool withClips)
        {
            var keys = (items ?? new List<Item>())
                .Select(i => null == i ? string.Empty : withClips ? i.Id + ":" + i.CurrentClipSize : i.Id);
            return string.Join(";", keys);
        }
    }
}
