namespace Autodesk.Plant.Projects.Client.Tests
{
    using System;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Autodesk.Http.JsonApi;
    using Xunit;

    public class HubTests : IClassFixture<StandIn>
    {
        private readonly StandIn standIn;

        public HubTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public async Task RegisteredClientGetsTheHubs()
        {
            await this.Seed("hubs", "h1");

            AssertDocument(await this.standIn.Client.GetA360Hubs(), "h1");
        }

        [Fact]
        public async Task GetsTheProjectsOfAHubAndOneProject()
        {
            await this.Seed("hubs/h1/projects", "projects of h1");
            await this.Seed("hubs/h1/projects/p1", "p1");
            var client = this.standIn.Client;

            AssertDocument(await client.GetA360HubProjects("h1"), "projects of h1");
            AssertDocument(await client.GetA360HubProject("h1", "p1"), "p1");
            // A blank project id is expected to throw ArgumentException.
            await Assert.ThrowsAsync<ArgumentException>(() => client.GetA360HubProject("h1", " "));
        }

        private static void AssertDocument(JsonApiResponse response, string name)
        {
            // Every read must find its seeded document, so a wrong path shows up as 404 instead of
            // OK.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var resource = Assert.Single(response.Document.Resources);
            Assert.Equal("hubs", resource.Type);
            Assert.Equal(name, (string)resource.Attributes["name"]);
        }

        private async Task Seed(string path, string name)
        {
            // The name goes into the JSON unescaped, so it must not contain quotes or backslashes.
            var body = "{\"data\":[{\"type\":\"hubs\",\"attributes\":{\"name\":\"" + name + "\"}}]}";
            (await this.standIn.Http.PutAsync(path, new StringContent(body))).EnsureSuccessStatusCode();
        }
    }
}
