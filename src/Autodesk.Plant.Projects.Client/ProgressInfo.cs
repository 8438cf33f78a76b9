namespace Autodesk.Plant.Projects.Client
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This class is used to indicate the progress on file uploads.
    /// </summary>
    public class ProgressInfo
    {
        /// <summary>
        /// Gets the name of the file being uploaded.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Gets the total size of the file being uploaded.
        /// </summary>
        public long TotalBytes { get; private set; }

        /// <summary>
        /// Gets the number of bytes being uploaded per chunk.
        /// </summary>
        public long ChunkBytes { get; private set; }

        /// <summary>
        /// Gets the total number of chunks for this file.
        /// </summary>
        public int TotalChunks { get; private set; }

        /// <summary>
        /// Gets a value indicating whether if this file upload has had errors.
        /// </summary>
        public bool HasErrors { get; internal set; }

        /// <summary>
        /// Gets the exact time when this file started uploading.
        /// </summary>
        public DateTime StartTime { get; internal set; }

        /// <summary>
        /// Gets the exactime when this file was done uploading.
        /// </summary>
        public DateTime EndTime { get; internal set; }

        /// <summary>
        /// Gets the index of this individual upload.
        /// </summary>
        public uint Index { get; private set; }

        /// <summary>
        /// Gets the start index of this chunk in the file stream.
        /// </summary>
        public long StartBytes { get; private set; }

        /// <summary>
        /// Gets the end index of this chunk in the file stream.
        /// </summary>
        public long EndBytes { get; private set; }

        /// <summary>
        /// Gets the Length of this specific chunk.
        /// </summary>
        public long LengthByes => this.EndBytes - this.StartBytes + 1;

        /// <summary>
        /// Gets the number of attempts that have been required to transmit this file successfully.
        /// </summary>
        public uint UploadAttempts { get; internal set; }

        /// <summary>
        /// Gets the exceptions that were thrown in attempting to upload this file (when this file
        /// uploaded has had multiple attempts).
        /// </summary>
        public List<Exception> ExceptionsThrown { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressInfo"/> class.
        /// </summary>
        /// <param name="index">The index of this file.</param>
        /// <param name="filename">The filename that is being uploaded.</param>
        /// <param name="totalBytes">The total number of bytes for the file.</param>
        /// <param name="chunkBytes">The total number of bytes per chunk.</param>
        /// <param name="totalChunks">The total number of chunks used in this upload.</param>
        /// <param name="startChunk">The start index of the chunk that is being uploaded.</param>
        /// <param name="endChunk">The end index of the chunk that is being uploaded.</param>
        public ProgressInfo(uint index, string filename, long totalBytes, long chunkBytes, int totalChunks, long startChunk, long endChunk)
        {
            this.Index = index;
            this.FileName = filename;
            this.TotalBytes = totalBytes;
            this.ChunkBytes = chunkBytes;
            this.TotalChunks = totalChunks;

            // StartBytes and EndBytes are both inclusive, so LengthByes adds one. For example, 0
            // to 1023 is 1024 bytes.
            this.StartBytes = startChunk;
            this.EndBytes = endChunk;

            this.HasErrors = false;
            // StartTime and EndTime begin at the construction moment. Retry overwrites StartTime
            // when the first attempt begins.
            this.StartTime = DateTime.UtcNow;
            this.EndTime = DateTime.UtcNow;
            // Zero means no attempt has been made yet. Retry sets 1 on its first attempt.
            this.UploadAttempts = 0;

            // Created here so that Retry can add exceptions to instances made through this
            // constructor.
            this.ExceptionsThrown = new List<Exception>();
        }

        /// <summary>
        /// Kept private so outside code must supply the file and chunk values through the public
        /// constructor.
        /// </summary>
        private ProgressInfo()
        {
        }
    }
}
