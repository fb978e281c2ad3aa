// Stand-in for the Hadoop web client's BlobStorageAdapter (Microsoft.Hadoop.WebHDFS.Adapters), which
// no registry here serves.
namespace Microsoft.Hadoop.WebHDFS.Adapters
{
    public class BlobStorageAdapter
    {
        public BlobStorageAdapter(string account, string key, string containerName, bool autoCreateContainer)
        {
        }
    }
}
