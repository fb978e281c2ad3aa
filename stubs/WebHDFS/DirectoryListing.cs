// Stand-in for the Hadoop web client's listing types (Microsoft.Hadoop.WebHDFS), which no registry
// here serves: the members HDFSViewer reads.
using System.Collections.Generic;

namespace Microsoft.Hadoop.WebHDFS
{
    public class DirectoryEntry
    {
        public string PathSuffix { get; set; }

        public long Length { get; set; }
    }

    public class DirectoryListing
    {
        public DirectoryListing()
        {
            Directories = new List<DirectoryEntry>();
            Files = new List<DirectoryEntry>();
        }

        public List<DirectoryEntry> Directories { get; private set; }

        public List<DirectoryEntry> Files { get; private set; }
    }
}
