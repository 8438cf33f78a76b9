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
            this.app = Server.Create(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            this.app.StartAsync().GetAwaiter().GetResult();
            this.Store = this.app.Services.GetRequiredService<Store>();
            this.Http = new HttpClient { BaseAddress = new Uri(this.app.Urls.First()) };

            var services = new ServiceCollection();
            var options = new RestClientOptions { BaseAddress = this.Http.BaseAddress };
            services.AddPlantProjectsClient(options, options);
            this.Client = services.BuildServiceProvider().GetRequiredService<IPlantProjectsClient>();
        }

        public IPlantProjectsClient Client { get; }

        public Store Store { get; }

        public HttpClient Http { get; }

        public void Dispose()
        {
            this.Client.Dispose();
            this.Http.Dispose();
            this.app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
