namespace Autodesk.Plant.Projects.Client.Tests
{
    using System;
    using System.Linq;
    using System.Net.Http;
    using Autodesk.Http;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.Extensions.DependencyInjection;
    using StandInServer;

    /// <summary>
    /// The stand-in started in-process on a free loopback port, and the client registered as callers do.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        private readonly WebApplication app;

        public StandIn()
        {
            // Port 0 lets the OS choose a free port; Warning level keeps test output quiet.
            this.app = Server.Create(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            this.app.StartAsync().GetAwaiter().GetResult();
            this.Store = this.app.Services.GetRequiredService<Store>();
            // The bound address is read from Urls only after StartAsync has run.
            this.Http = new HttpClient { BaseAddress = new Uri(this.app.Urls.First()) };

            this.Client = CreateClient(this.Http.BaseAddress);
        }

        public IPlantProjectsClient Client { get; }

        public Store Store { get; }

        public HttpClient Http { get; }

        /// <summary>
        /// Registers the client as callers do, with both services at the given address, and returns it.
        /// </summary>
        public static IPlantProjectsClient CreateClient(Uri baseAddress)
        {
            var services = new ServiceCollection();
            var options = new RestClientOptions { BaseAddress = baseAddress };
            // The same options go to both services, so both reach this one server.
            services.AddPlantProjectsClient(options, options);
            return services.BuildServiceProvider().GetRequiredService<IPlantProjectsClient>();
        }

        public void Dispose()
        {
            this.Client.Dispose();
            this.Http.Dispose();
            this.app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
