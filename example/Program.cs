namespace Autodesk.Plant.Projects.Client.Example
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using Autodesk.Http;
    using Autodesk.Plant.Common.Entities;
    using Microsoft.Extensions.DependencyInjection;
    using Newtonsoft.Json;

    /// <summary>
    /// Uploads a file, downloads it back beside it and creates a project, printing what each step returned.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the example; the arguments are the services' base address and the path of a file.
        /// </summary>
        public static async Task Main(string[] args)
        {
            var options = new RestClientOptions { BaseAddress = new Uri(args[0]) };
            var services = new ServiceCollection();
            services.AddPlantProjectsClient(options, options);
            using (var client = services.BuildServiceProvider().GetRequiredService<IPlantProjectsClient>())
            {
                var objectKey = Path.GetFileName(args[1]);
                var uploaded = await client.UploadFile(new UploadFileRequest { FileName = args[1], BucketKey = "example", ObjectKey = objectKey, AcmNamespace = "example" });
                Console.WriteLine($"UploadFile: {uploaded}");

                var copy = args[1] + ".downloaded";
                var downloaded = await client.DownloadFile(new DownloadFileRequest { FileName = copy, BucketKey = "example", ObjectKey = objectKey, AcmNamespace = "example" });
                Console.WriteLine($"DownloadFile: {downloaded}, {new FileInfo(copy).Length} bytes written to {copy}");

                var project = await client.CreateProject(new CreateProjectRequest { HostProjectId = "b.example", ProjectName = "Example" });
                Console.WriteLine($"CreateProject: {(int)project.StatusCode} {project.StatusCode}, {JsonConvert.SerializeObject(project.Document.Resources)}");
            }
        }
    }
}
