/*
 * Checks that the engine rejects bad input without changing the world. The cases are unknown
 * actors or items, actions by a dead actor, actions sent while the engine is inactive, and a
 * reducer that throws. Each test starts a match, subscribes to listeners with Listen, dispatches
 * actions, then asserts both what the listeners received and the world state.
 */
using System;
using System.Linq;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Reducers;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.Packets.Projectiles;
using ObvaRix.Mars.Engine.Models.World;
using Xunit;

namespace ObvaRix.Mars.Tests.Engine
{
    [Collection("PlayerLoop")]
    public class ErrorTests : EngineTest
    {
        [Fact]
        public void UnknownActorsAndItemsChangeNothing()
        {
            Start();
            var takes = Listen(Engine.GetTrigger<TakeTrigger>().Listener);
            var equips = Listen(Engine.GetTrigger<EquipTrigger>().Listener);
            var consumes = Listen(Engine.GetTrigger<ConsumeTrigger>().Listener);

            // Actor 9 is not in the hive, which has only 1 and 2, and "unknown" names no ground
            // item, so each action points at something absent.
            Dispatch(new TakeAction(1, "unknown"), new TakeAction(9, "i1"), new EquipAction(1, 1, "unknown"),
                new ConsumeAction(9, ConsumeAction.StatesStarted, "i4"), new MeleeAction(1, 9));

            // The failed take still fires its trigger once, with ResultError and identity 0.
            Assert.Equal((TakeReducer.ResultError, 0), (takes.Single().Result, takes.Single().Identity));
            Assert.NotNull(World.FindItem("i1"));
            Assert.False(equips.Single().Success);
            Assert.Empty(consumes);
            Assert.All(World.Actors, a => Assert.Equal(100, a.Health));
        }

        [Fact]
        public void DeadActorsNeitherShootNorDieTwice()
        {
            Start();
            var kills = Listen(Engine.GetTrigger<KillTrigger>().Listener);
            // Actor 1 is killed by actor 2 right after taking the pistol, so its clip still holds
            // the start_clip of 2.
            Dispatch(new TakeAction(1, "i1"), new KillAction(1, 2));

            Dispatch(new ProjectileAction(1, 2, new Projectile(Projectile.Melee, 2, 0f)), new MeleeAction(1, 2), new KillAction(1, 2));

            Assert.Equal(100, Actor(2).Health);
            Assert.Equal(2, Actor(1).ActiveWeapon.CurrentClipSize);
            // Only the first KillAction is reported; the one after death adds no second kill.
            Assert.Single(kills);
        }

        [Fact]
        public void AnInactiveEngineDropsActions()
        {
            Start();
            var dispatched = Listen(Engine.DispatchListener);

            Engine.Active = false;
            Dispatch(new KillAction(2, 1));

            Assert.Equal(100, Actor(2).Health);
            Assert.Empty(dispatched);
        }

        [Fact]
        public void AReducersExceptionGoesToTheExceptionListener()
        {
            Start();
            var errors = Listen(Engine.ExceptionListener);
            var dispatched = Listen(Engine.DispatchListener);

            // A null item list makes the drop reducer throw. The exception must arrive on
            // ExceptionListener while the action itself still reaches DispatchListener.
            Dispatch(new DropAction(1, null, false));

            Assert.IsType<ArgumentNullException>(errors.Single());
            Assert.IsType<DropAction>(dispatched.Single());
        }
    }
}
