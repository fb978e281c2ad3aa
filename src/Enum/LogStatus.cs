namespace HDFSViewer.Enum
{
    /// <summary>
    /// Operation status.
    /// </summary>
    public enum LogStatus
    {
        /// <summary>
        /// Loading.
        /// </summary>
        Loading,

        /// <summary>
        /// Success.
        /// </summary>
        Success,

        /// <summary>
        /// Failed.
        /// </summary>
        Failed
    }
}
