namespace Autodesk.Plant.Projects.Client
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Threading.Tasks;
    using Autodesk.Http.JsonApi;
    using Autodesk.Plant.Common.Entities;

    /// <summary>
    /// This interface defines the services that are supported by the project services.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming", Justification = "The REST methods are extracted from the docs and are inconsistent.")]
    public interface IPlantProjectsClient : IDisposable
    {
        /// <summary>
        /// Gets or sets the number of bytes that will split the file when uploading in a chunked
        /// request.
        /// </summary>
        ulong ContentRangeDividerInBytes { get; set; }

        /// <summary>
        /// Gets or sets the number of parallel chunks to upload per file.
        /// </summary>
        uint ParallelChunks { get; set; }

        /// <summary>
        /// This method is used to run upload files in parallel.
        /// </summary>
        /// <param name="requests">The requests to upload.</param>
        /// <param name="progress">This is used to keep track of the progress of each upload request.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns>True if all requests were successful.</returns>
        Task<bool> UploadFiles(ICollection<UploadFileRequest> requests, IProgress<ProgressInfo> progress = null, CancellationToken ctx = default);

        /// <summary>
        /// This method is used to run upload a sing file in parallel.
        /// </summary>
        /// <param name="request">The request to upload.</param>
        /// <param name="progress">This is used to keep track of the progress of the upload requests.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns>True if the request was successful.</returns>
        Task<bool> UploadFile(UploadFileRequest request, IProgress<ProgressInfo> progress = null, CancellationToken ctx = default);

        /// <summary>
        /// This method is used to download a file to the File System.
        /// </summary>
        /// <param name="request">The request to download a file.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns>True, if the file could be downloaded.</returns>
        Task<bool> DownloadFile(DownloadFileRequest request, CancellationToken ctx = default);

        /// <summary>
        /// GET urn:jalranix.plant:tenant:projects:{ProjectGuid}/hubs
        /// </summary>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> GetA360Hubs(CancellationToken ctx = default);

        /// <summary>
        /// GET urn:jalranix.plant:tenant:projects:{ProjectGuid}/hubs/{hubId}/projects?filter[extension.type]=projects:autodesk.bim360:Project&filter[extension.schema.version]=1.0
        /// </summary>
        /// <param name="hubId">A hub id from a previous operation <see cref="GetA360Hubs"/></param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> GetA360HubProjects(string hubId, CancellationToken ctx = default);

        /// <summary>
        ///  GET urn:jalranix.plant:tenant:projects:{ProjectGuid}/hubs/{hubId}/project/{projectId}?filter[extension.type]=projects:autodesk.bim360:Project&filter[extension.schema.version]=1.0
        /// </summary>
        /// <param name="hubId">A hub id from a previous operation <see cref="GetA360Hubs"/></param>
        /// <param name="projectId">A project id from a previous operation <see cref="GetA360HubProjects"/></param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> GetA360HubProject(string hubId, string projectId, CancellationToken ctx = default);

        /// <summary>
        /// Replicates POST: urn:jalranix.plant:tenant:projects
        /// Generates a new project entity of type "projects:autodesk.core:Project
        /// </summary>
        /// <param name="request">The create project request.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> CreateProject(CreateProjectRequest request, CancellationToken ctx = default);

        /// <summary>
        /// Replicates GET: urn:jalranix.plant:tenant:projects:<ProjectGuid>/?generateFolderStructure=true
        /// Get project details.
        /// </summary>
        /// <param name="request">An instance of <see cref="GetProjectDetailsRequest"/>.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> GetProject(GetProjectDetailsRequest request, CancellationToken ctx = default);

        /// <summary>
        /// Gets details by project from A360ProjectId (a project from the PlantAPI project).
        /// </summary>
        /// <param name="a360ProjectId">The a360ProjectId for a project.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns>The project entity.</returns>
        Task<JsonApiResponse> GetProjectFromA360ProjectId(string a360ProjectId, CancellationToken ctx = default);

        /// <summary>
        /// Replicates DELETE: urn:jalranix.plant:tenant:projects:{ProjectGuid}
        /// </summary>
        /// <param name="request">The request to delete an instance of a Project.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> DeleteProject(DeleteProjectRequest request, CancellationToken ctx = default);

        /// <summary>
        /// Signals A360 for the specific files to be marked to be deleted.
        /// </summary>
        /// <param name="requests">The files to delete.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns>True if the file was successfully marked to be deleted.</returns>
        Task<bool> DeleteFiles(ICollection<DeleteFileRequest> requests, CancellationToken ctx = default);

        /// <summary>
        /// Notifies a project about the availability of contents from A360 to the PlantAPI service.
        /// </summary>
        /// <param name="request">The request to build the notification of availability.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> NotifyProjectContentsAvailable(NotifyProjectContentsAvailableRequest request, CancellationToken ctx = default);

        /// <summary>
        /// Replicates Create New Folders
        /// urn:jalranix.plant:tenant:projects:{ProjectGuid}/:relationships/projectItems
        /// with projects:autodesk.core:Folder
        /// </summary>
        /// <param name="request">The request to build the list of new project items.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> CreateProjectItems(CreateProjectItemsRequest request, CancellationToken ctx = default);

        /// <summary>
        /// Replicates the Set Checked Out User
        /// patch "urn:jalranix.plant:tenant:projects:{ProjectGuid}/associatedFiles/{AssociatedFileGuid}
        /// </summary>
        /// <param name="request">The request to check out an item.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> CheckOutProjectItems(CheckOutProjectItemsRequest request, CancellationToken ctx = default);

        /// <summary>
        /// Replicates the Remove checked out user:
        /// patch "urn:jalranix.plant:tenant:projects:{ProjectGuid}/associatedFiles/{AssociatedFileGuid}
        /// </summary>
        /// <param name="request">The request to check in an item.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> CheckInProjectItems(CheckInProjectItemsRequest request, CancellationToken ctx = default);

        /// <summary>
        /// Replicates "Create Project Items" where the ProjectItemType: Folder
        /// </summary>
        /// <param name="request">The request to add new folders.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> AddNewFolders(AddNewFoldersRequest request, CancellationToken ctx = default);

        /// <summary>
        /// Replicates "Create Project Items" where ProjectItemType: File
        /// </summary>
        /// <param name="request"></param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> AddNewFiles(AddNewFilesRequest request, CancellationToken ctx = default);

        /// <summary>
        /// Replicates CreateStorage
        /// "urn:jalranix.plant:tenant:projects:{ProjectGuid}:/storage"
        /// </summary>
        /// <param name="request">The request to create a new file storage.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> CreateFileStorage(CreateFileStorageRequest request, CancellationToken ctx = default);

        /// <summary>
        /// Replicates CreateItemVersion
        /// POST: "urn:jalranix.plant:tenant:projects:{ProjectGuid}:/relationships/versions"
        /// </summary>
        /// <param name="request">The request to create a version or item relationship.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> CreateItemsOrVersions(CreateItemVersionRequest request, CancellationToken ctx = default);

        /// <summary>
        /// Replicates Set Version References
        /// POST: "urn:jalranix.plant:tenant:projects:{ProjectGuid}:/relationships/references"
        /// </summary>
        /// <param name="request">The request to create a references relationship.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> DeleteFileReferences(DeleteFileReferencesRequest request, CancellationToken ctx = default);

        /// <summary>
        /// Replicate
        /// {
        /// POST: "urn:jalranix.plant:tenant:projects:{ProjectGuid}:/relationships/projectLineage"
        /// }
        /// </summary>
        /// <param name="request">The request to rename a project file.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> RenameFile(RenameFileRequest request, CancellationToken ctx = default);

        /// <summary>
        /// Move a file.
        /// This operation was manually crafted as there is no matching operation in A360 equivalent
        /// </summary>
        /// <param name="request">The request to move a project file.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> MoveFile(MoveFileRequest request, CancellationToken ctx = default);

        /// <summary>
        /// RenameFolder
        /// </summary>
        /// <param name="request">The request to rename a project folder.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> RenameFolder(RenameFolderRequest request, CancellationToken ctx = default);

        /// <summary>
        /// Move a folder.
        /// This operation was manually crafted as there is no matching operation in A360 equivalent
        /// </summary>
        /// <param name="request">The request to move a project folder.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> MoveFolder(MoveFolderRequest request, CancellationToken ctx = default);

        /// <summary>
        /// DeleteFolders
        /// </summary>
        /// <param name="request">The request to delete a list of folders.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns></returns>
        Task<JsonApiResponse> DeleteFolders(DeleteFoldersRequest request, CancellationToken ctx = default);
    }
}
