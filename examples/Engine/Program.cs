/*
 * Runs a scripted two-actor match against the engine and prints each event. It reads the hive and
 * settings from match.json, inflates a world, wires console listeners to the engine's triggers and
 * places both actors. It then drives the player loop until an end event or a time limit, and the
 * exit code tells which came first. The start listener launches the scripted actions, and the kill
 * listener stops the firing they set up.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityPlayer;
using ObvaRix.Mars.Engine.Analytics;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Projectiles;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Engine.Utils;
using MatchEngine = ObvaRix.Mars.Engine.Core.Engine;

namespace ObvaRix.Mars.Examples
{
    /// <summary>
    /// Two actors land, the first picks up a pistol (which equips it) and fires at the second
    /// until it dies. The engine's timers and its trigger loop run on the player loop in real time.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            var match = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "match.json")));
            // Each section is turned back into text and parsed into its own typed model.
            var hive = match["hive"].ToString().FromJson<Hive>();
            var settings = match["settings"].ToString().FromJson<SettingsDef>();

            var world = WorldDefines.Inflate(hive, settings, Time.UnixTime());
            // Kills is refreshed with the world's start and an identity-keyed actor map before the
            // engine is built; ToDictionary throws if two actors share an identity.
            Kills.Instance.Refresh(world.StartsAt(), world.Actors.ToDictionary(a => a.Identity));
            var engine = new MatchEngine(new Db(hive, settings), world, Tracker.Instance, Kills.Instance);

            var done = false;
            // Set by the start listener and disposed by the kill listener; the null-conditional
            // call there covers a kill that arrives before start.
            IDisposable firing = null;
            engine.ExceptionListener.Subscribe(ex => Console.WriteLine($"error: {ex.Message}"));
            engine.GetTrigger<PositionTrigger>().Listener.Subscribe(identity =>
                Console.WriteLine($"actor {identity} lands at {Describe(world.FindActor(identity).Orientation.Position)}"));
            engine.GetTrigger<TakeTrigger>().Listener.Subscribe(take =>
                Console.WriteLine($"take: actor {take.Identity} {take.ItemId} result {take.Result}"));
            engine.GetTrigger<EquipTrigger>().Listener.Subscribe(equip =>
                Console.WriteLine($"equip: actor {equip.Identity} {equip.ItemId} in slot {equip.Doll} success {equip.Success}"));
            engine.GetTrigger<ProjectileTrigger>().Listener.Subscribe(hit =>
                Console.WriteLine($"hit: {hit.Emitter} -> {hit.Target} for {hit.Health}, target has {Describe(world.FindActor(hit.Target))}"));
            engine.GetTrigger<StageTrigger>().Listener.Subscribe(stage =>
                Console.WriteLine($"stage {stage.Stage.Id} state {stage.State}"));
            engine.GetTrigger<KillTrigger>().Listener.Subscribe(kill =>
            {
                Kills.Instance.Track(kill.Killer, kill.Target);
                Console.WriteLine($"kill: {kill.Killer} killed {kill.Target} with {kill.Item?.Id}");
                firing?.Dispose();
            });
            engine.GetTrigger<DeathTrigger>().Listener.Subscribe(identity => Console.WriteLine($"death: actor {identity}"));
            engine.GetTrigger<EndTrigger>().Listener.Subscribe(winner =>
            {
                Console.WriteLine($"end: actor {winner} wins");
                done = true;
            });
            engine.GetTrigger<StartTrigger>().Listener.Subscribe(_ =>
            {
                Console.WriteLine("start");
                engine.Dispatch(new TakeAction(1, "pistol-1"));
                var shot = new ProjectilesBuffer(new[] { new Projectile(Projectile.Melee, 2, 0f) });
                // Dispatches the same one-projectile buffer from actor 1 every 200 ms until the
                // kill listener disposes the subscription.
                firing = MatchEngine.Interval(TimeSpan.FromMilliseconds(200), () => engine.Dispatch(new ProjectileBufferAction(1, shot)));
            });

            // All listeners are subscribed before these first dispatches, so events raised by them
            // reach the printers.
            engine.Dispatch(new PositionAction(1, new Position(0f, 0f, 0f)));
            engine.Dispatch(new PositionAction(2, new Position(10f, 0f, 0f)));

            // The limit is 15000 units of Time.UnixTime after now; the loop stops at whichever
            // comes first, an end event or that limit.
            var deadline = Time.UnixTime() + 15000;
            PlayerLoop.Run(() => done || Time.UnixTime() > deadline, 60);
            engine.Dispose();

            // Prints each actor's final health, armor and inventory with current clip sizes after
            // the engine is disposed.
            world.Actors.ForEach(actor => Console.WriteLine($"actor {actor.Identity}: {Describe(actor)}, inventory [{string.Join(", ", actor.Inventory.Select(i => $"{i.Id} clip {i.CurrentClipSize}"))}]"));
            // Returns 0 when an end event arrived and 1 when the time limit ran out.
            return done ? 0 : 1;
        }

        private static string Describe(Position position)
        {
            return $"({position.x}, {position.y}, {position.z})";
        }

        private static string Describe(Actor actor)
        {
            return $"health {actor.Health} armor {actor.Armor}";
        }
    }
}
