namespace HDFSViewer.Enum
{
    /// <summary>
    /// Operation type.
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// Query directory.
        /// </summary>
        QueryDirectory,

        /// <summary>
        /// Create directory.
        /// </summary>
        CreateDirectory,

        /// <summary>
        /// Delete directory.
        /// </summary>
        DeleteDirectory,

        /// <summary>
        /// Delete file.
        /// </summary>
        DeleteFile,

        /// <summary>
        /// Upload file.
        /// </summary>
        UploadFile,

        /// <summary>
        /// Download file.
        /// </summary>
        DownloadFile,

        /// <summary>
        /// Append file.
        /// </summary>
        AppendFile,

        /// <summary>
        /// Get file checksum.
        /// </summary>
        GetFileChecksum,

        /// <summary>
        /// Get file content.
        /// </summary>
        GetFileContent,

        /// <summary>
        /// Add file.
        /// </summary>
        AddFile,

        /// <summary>
        /// Get file status.
        /// </summary>
        QueryFileStatus
    }
}
