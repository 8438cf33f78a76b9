namespace Autodesk.Plant.Projects.Client.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Autodesk.Http.JsonApi;
    using Autodesk.Plant.Common.Entities;
    using Xunit;

    public class ProjectServiceTests : IClassFixture<StandIn>
    {
        /// <summary>
        /// Path the client is expected to use for the ids that Request fills in: plant.1 on host
        /// b.1.
        /// </summary>
        private const string Project = "/projects/plant.1/host/b.1";
        private readonly StandIn standIn;
        private readonly IPlantProjectsClient client;

        public ProjectServiceTests(StandIn standIn)
        {
            this.standIn = standIn;
            this.client = standIn.Client;
        }

        /// <summary>
        /// Before the calls, a projects document is seeded at projects/b.1 so that the lookup by
        /// host project id can find it.
        /// </summary>
        [Fact]
        public async Task CreatesNotifiesGetsAndDeletesAProject()
        {
            (await this.standIn.Http.PutAsync("projects/b.1", new StringContent("{\"data\":[{\"type\":\"projects\"}]}"))).EnsureSuccessStatusCode();

            // Creating carries only the host id, so it goes to /projects/host/b.1 and not to the
            // Project path.
            this.Expect(await this.client.CreateProject(new CreateProjectRequest { HostProjectId = "b.1", ProjectName = "Plant" }), "POST /projects/host/b.1", "CreateProjectRequest", "ProjectName", "Plant");
            this.Expect(await this.client.NotifyProjectContentsAvailable(Request<NotifyProjectContentsAvailableRequest>(x => x.FileUrns = new List<string> { "urn:f1" })), "PATCH " + Project, "NotifyProjectContentsAvailableRequest", "FileUrns[0]", "urn:f1");
            // The GET reads the body that the PATCH above stored at the same path, hence the
            // NotifyProjectContentsAvailableRequest type.
            this.Expect(await this.client.GetProject(Request<GetProjectDetailsRequest>()), "GET " + Project, "NotifyProjectContentsAvailableRequest", "PlantProjectId", "plant.1");
            Assert.Equal("projects", (await this.client.GetProjectFromA360ProjectId("b.1")).Document.Resources.Single().Type);
            // DELETE removes that document and returns it, so the GET that follows finds nothing:
            // 404 with no document.
            this.Expect(await this.client.DeleteProject(Request<DeleteProjectRequest>()), "DELETE " + Project, "NotifyProjectContentsAvailableRequest", "HostProjectId", "b.1");
            var deleted = await this.client.GetProject(Request<GetProjectDetailsRequest>());
            Assert.Equal(HttpStatusCode.NotFound, deleted.StatusCode);
            Assert.Null(deleted.Document);
        }

        [Fact]
        public async Task AProjectIdWithoutThePlantPrefixThrowsBeforeSending()
        {
            var sent = this.standIn.Store.Requests.Count;

            // The id b.1 lacks the plant prefix of plant.1. The unchanged request count shows the
            // client rejected it before sending.
            await Assert.ThrowsAsync<ArgumentException>(() => this.client.GetProject(new GetProjectDetailsRequest { PlantProjectId = "b.1", HostProjectId = "b.1" }));

            Assert.Equal(sent, this.standIn.Store.Requests.Count);
        }

        [Fact]
        public async Task ManagesFolders()
        {
            var folders = new List<ProjectFolderItem> { new ProjectFolderItem { ParentFolderUrn = "urn:root", FolderName = "Pipes" } };
            this.Expect(await this.client.AddNewFolders(Request<AddNewFoldersRequest>(x => x.Folders = folders)), $"PUT {Project}/folders", "AddNewFoldersRequest", "Folders[0].FolderName", "Pipes");
            this.Expect(await this.client.RenameFolder(Request<RenameFolderRequest>(x => { x.FolderUrn = "urn:d1"; x.NewName = "Valves"; x.NewTitle = "Valves"; })), $"POST {Project}/renameFolder", "RenameFolderRequest", "NewName", "Valves");
            this.Expect(await this.client.MoveFolder(Request<MoveFolderRequest>(x => { x.FolderUrn = "urn:d1"; x.TargetFolderUrn = "urn:d2"; })), $"POST {Project}/moveFolder", "MoveFolderRequest", "TargetFolderUrn", "urn:d2");
            // The DELETE returns the AddNewFoldersRequest that the PUT stored at the folders path,
            // since the renameFolder and moveFolder POSTs use other paths.
            this.Expect(await this.client.DeleteFolders(Request<DeleteFoldersRequest>(x => x.FolderUrns = new List<string> { "urn:d1" })), $"DELETE {Project}/folders", "AddNewFoldersRequest", "Folders[0].ParentFolderUrn", "urn:root");
        }

        [Fact]
        public async Task ManagesFilesAndItems()
        {
            var newFiles = new List<ProjectFileItem> { new ProjectFileItem { FileName = "a.dwg", FileSize = 42, ParentFolderUrn = "urn:d1" } };
            var storedFiles = new List<ProjectFileItem> { new ProjectFileItem { FileName = "a.dwg", StorageUrn = "urn:s1", ParentFolderUrn = "urn:d1" } };
            // PUT and PATCH to the files path each replace the stored document, so by the DELETE
            // below it holds the CreateItemVersionRequest.
            this.Expect(await this.client.AddNewFiles(Request<AddNewFilesRequest>(x => x.Files = newFiles)), $"PUT {Project}/files", "AddNewFilesRequest", "Files[0].FileSize", "42");
            this.Expect(await this.client.CreateFileStorage(Request<CreateFileStorageRequest>(x => x.Files = newFiles)), $"PUT {Project}/files", "CreateFileStorageRequest", "Files[0].FileName", "a.dwg");
            this.Expect(await this.client.CreateProjectItems(Request<CreateProjectItemsRequest>(x => x.Files = storedFiles)), "PATCH " + Project, "CreateProjectItemsRequest", "Files[0].StorageUrn", "urn:s1");
            this.Expect(await this.client.CreateItemsOrVersions(Request<CreateItemVersionRequest>(x => x.Files = storedFiles)), $"PATCH {Project}/files", "CreateItemVersionRequest", "Files[0].ParentFolderUrn", "urn:d1");
            this.Expect(await this.client.RenameFile(Request<RenameFileRequest>(x => { x.FileUrn = "urn:f1"; x.NewName = "b.dwg"; x.NewTitle = "B"; })), $"POST {Project}/renameFile", "RenameFileRequest", "NewTitle", "B");
            this.Expect(await this.client.MoveFile(Request<MoveFileRequest>(x => { x.FileUrn = "urn:f1"; x.TargetFolderUrn = "urn:d2"; })), $"POST {Project}/moveFile", "MoveFileRequest", "FileUrn", "urn:f1");
            this.Expect(await this.client.DeleteFileReferences(Request<DeleteFileReferencesRequest>(x => x.FileUrns = new List<string> { "urn:f1" })), $"DELETE {Project}/files", "CreateItemVersionRequest", "Files[0].StorageUrn", "urn:s1");
        }

        [Fact]
        public async Task ChecksItemsOutAndIn()
        {
            this.Expect(await this.client.CheckOutProjectItems(Request<CheckOutProjectItemsRequest>(x => x.FileUrns = new List<string> { "urn:f1" })), $"PATCH {Project}/checkout", "CheckOutProjectItemsRequest", "FileUrns[0]", "urn:f1");
            this.Expect(await this.client.CheckInProjectItems(Request<CheckInProjectItemsRequest>(x => x.Files = new List<ProjectFileItem> { new ProjectFileItem { FileUrn = "urn:f1" } })), $"PATCH {Project}/checkin", "CheckInProjectItemsRequest", "Files[0].FileUrn", "urn:f1");
        }

        /// <summary>
        /// Fills the two ids every call here uses, then lets the action set the fields of the one
        /// request type.
        /// </summary>
        private static T Request<T>(Action<T> fill = null)
            where T : PlantProjectRequest, new()
        {
            var request = new T { PlantProjectId = "plant.1", HostProjectId = "b.1" };
            fill?.Invoke(request);
            return request;
        }

        private void Expect(JsonApiResponse response, string request, string type, string attribute, string value)
        {
            // The middleware enqueues each request before routing, and tests of one class run one
            // after another, so the last entry is this call's request.
            Assert.Equal(request, this.standIn.Store.Requests.Last());
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var resource = Assert.Single(response.Document.Resources);
            Assert.Equal(type, resource.Type);
            // SelectToken takes a JSON path such as Files[0].FileSize, and the cast to string
            // turns the number 42 into "42".
            Assert.Equal(value, (string)resource.Attributes.SelectToken(attribute));
        }
    }
}
