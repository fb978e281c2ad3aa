namespace HDFSViewer.Enum
{
    /// <summary>
    /// Node type.
    /// </summary>
    public enum NodeType
    {
        /// <summary>
        /// Root.
        /// </summary>
        Root,

        /// <summary>
        /// Directory.
        /// </summary>
        Directory,

        /// <summary>
        /// Normal file.
        /// </summary>
        File
    }
}
