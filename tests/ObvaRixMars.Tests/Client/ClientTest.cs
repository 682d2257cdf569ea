using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using UniRx;
using UnityPlayer;
using Xunit;
using ObvaRix.Mars.Settings;
using Store = GameServer.Store;

namespace ObvaRix.Mars.Tests.Client
{
    /// <summary>
    /// A fresh client: new prefs, the player loop reset, every static of the client back to its first
    /// value, and the stand-in game server in-process (shared, or a test's own).
    /// </summary>
    [Collection("PlayerLoop")]
    public abstract class ClientTest : IDisposable
    {
        private static readonly Lazy<(WebApplication App, string Address)> SharedServer =
            new Lazy<(WebApplication, string)>(() => GameServer.Server.Start("http://127.0.0.1:0"));

        private static Dictionary<FieldInfo, object> firstValues;

        private readonly string prefsFolder = Path.Combine(Path.GetTempPath(), "obvarix-tests", Guid.NewGuid().ToString("N"));
        private WebApplication ownServer;

        protected ClientTest()
        {
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_FILE", Path.Combine(prefsFolder, "prefs.json"));
            PlayerLoop.Reset();
            ResetStatics();
            UseServer(SharedServer.Value.App, SharedServer.Value.Address);
        }

        protected WebApplication ServerApp { get; private set; }

        protected Store ServerStore
        {
            get { return ServerApp.Services.GetRequiredService<Store>(); }
        }

        /// <summary>
        /// Points the client at a server of this test's own, started with the given settings.
        /// </summary>
        protected void StartOwnServer(params string[] args)
        {
            var started = GameServer.Server.Start("http://127.0.0.1:0", args);
            ownServer = started.App;
            UseServer(started.App, started.Address);
        }

        /// <summary>
        /// Runs the player loop until the condition holds; false when it doesn't within the time.
        /// </summary>
        protected static bool RunUntil(Func<bool> condition, double seconds = 10)
        {
            return PlayerLoop.RunUntil(condition, TimeSpan.FromSeconds(seconds));
        }

        /// <summary>
        /// Subscribes and runs the loop until the source ends; gives its last value or throws its
        /// error.
        /// </summary>
        protected static T Await<T>(IObservable<T> source, double seconds = 10)
        {
            var values = new List<T>();
            Exception error = null;
            var done = false;
            source.Subscribe(values.Add, ex =>
            {
                error = ex ?? new Exception("error without exception");
                done = true;
            }, () => done = true);
            Assert.True(RunUntil(() => done, seconds), "the observable did not end");
            if (error != null)
            {
                throw error;
            }
            return values.LastOrDefault();
        }

        public virtual void Dispose()
        {
            PlayerLoop.Reset();
            ownServer?.StopAsync().GetAwaiter().GetResult();
            if (Directory.Exists(prefsFolder))
            {
                Directory.Delete(prefsFolder, true);
            }
        }

        private void UseServer(WebApplication app, string address)
        {
            ServerApp = app;
            Servers.Instance.Initialize();
            Servers.Instance.Setup(address);
        }

        /// <summary>
        /// The client keeps its singletons and caches in statics: each test starts them as a new run
        /// of the game does.
        /// </summary>
        private static void ResetStatics()
        {
            var fields = typeof(Servers).Assembly.GetTypes()
                .Where(type => !type.ContainsGenericParameters)
                .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(field => !field.IsInitOnly && !field.IsLiteral);
            if (firstValues == null)
            {
                firstValues = fields.ToDictionary(field => field, field => field.GetValue(null));
                return;
            }

            foreach (var first in firstValues)
            {
                first.Key.SetValue(null, first.Value);
            }
        }
    }
}
