// Part of the stand-in game server: builds the app on a loopback address and maps every area's endpoints.
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public static class Server
    {
        public const string DefaultUrl = "http://localhost:5080";

        /// <summary>
        /// Builds and starts the server on the port of the given URL (0 picks a free one), always on
        /// loopback. Settings come from args, as on the command line (e.g. "--ClientVersion=1.0").
        /// </summary>
        public static (WebApplication App, string Address) Start(string url, params string[] args)
        {
            // The address comes only from url: an "--urls" setting would be overridden by the loopback binding.
            var builder = WebApplication.CreateBuilder(args.Where(x => !x.StartsWith("--urls")).ToArray());
            var port = new Uri(url).Port;
            builder.WebHost.UseKestrel(options => options.Listen(IPAddress.Loopback, port));
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.AddSingleton(new Store(builder.Configuration["ClientVersion"] ?? Store.ClientVersion));
            var app = builder.Build();
            StartChain.Map(app);
            Menu.Map(app);
            Social.Map(app);
            Match.Map(app);
            app.StartAsync().GetAwaiter().GetResult();
            var address = app.Services.GetRequiredService<Microsoft.AspNetCore.Hosting.Server.IServer>()
                .Features.Get<IServerAddressesFeature>().Addresses.First();
            return (app, address);
        }

        public static async Task Main(string[] args)
        {
            var config = new ConfigurationBuilder().AddCommandLine(args).AddEnvironmentVariables().Build();
            var started = Start(config["urls"] ?? DefaultUrl, args);
            Console.WriteLine("Game server stand-in listening on " + started.Address);
            await started.App.WaitForShutdownAsync();
        }
    }
}
