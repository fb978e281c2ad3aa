namespace HDFSViewer.Enum
{
    /// <summary>
    /// The source type of HDFS file system.
    /// </summary>
    public enum SourceType
    {
        /// <summary>
        /// Apache Hadoop.
        /// </summary>
        ApacheHadoop,

        /// <summary>
        /// Azure HDInsight.
        /// </summary>
        AzureHDInsight
    }
}
