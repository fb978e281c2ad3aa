// Stand-in for the Hadoop web client's BlobStorageAdapter (Microsoft.Hadoop.WebHDFS.Adapters), which
// no registry here serves. It keeps the file system in an Azure blob container through NuGet's
// WindowsAzure.Storage: a path is a blob name without its leading slash, and a folder is a name prefix,
// shown while it is empty by a zero-length marker blob named after it with a trailing slash.
// The blob service is the account's public one, or BLOB_ENDPOINT/account when BLOB_ENDPOINT is set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.Blob;

namespace Microsoft.Hadoop.WebHDFS.Adapters
{
    public class BlobStorageAdapter
    {
        private readonly CloudBlobContainer _container;

        public BlobStorageAdapter(string account, string key, string containerName, bool autoCreateContainer)
        {
            StorageCredentials credentials = new StorageCredentials(account, key);
            string endpoint = Environment.GetEnvironmentVariable("BLOB_ENDPOINT");
            CloudStorageAccount storage = string.IsNullOrEmpty(endpoint)
                ? new CloudStorageAccount(credentials, true)
                : new CloudStorageAccount(credentials, new Uri(endpoint.TrimEnd('/') + "/" + account), null, null, null);
            _container = storage.CreateCloudBlobClient().GetContainerReference(containerName);
            if (autoCreateContainer)
                _container.CreateIfNotExists();
        }

        public async Task<DirectoryListing> GetDirectoryStatus(string path)
        {
            string prefix = BlobName(path);
            if (prefix.Length > 0 && !prefix.EndsWith("/"))
                prefix += "/";
            DirectoryListing listing = new DirectoryListing();
            foreach (IListBlobItem item in await List(prefix, false))
            {
                CloudBlobDirectory folder = item as CloudBlobDirectory;
                CloudBlob blob = item as CloudBlob;
                if (folder != null)
                    listing.Directories.Add(new DirectoryEntry { PathSuffix = folder.Prefix.TrimEnd('/') });
                else if (blob.Name != prefix)
                    listing.Files.Add(new DirectoryEntry { PathSuffix = blob.Name, Length = blob.Properties.Length });
            }
            return listing;
        }

        public async Task<bool> CreateDirectory(string path)
        {
            await _container.GetBlockBlobReference(BlobName(path).TrimEnd('/') + "/").UploadFromByteArrayAsync(new byte[0], 0, 0);
            return true;
        }

        /// <summary>
        /// Deletes the file or the folder at path with everything under it (HDFSViewer always
        /// deletes recursively).
        /// </summary>
        public async Task<bool> DeleteDirectory(string path, bool recursive)
        {
            string name = BlobName(path).TrimEnd('/');
            bool deleted = await _container.GetBlockBlobReference(name).DeleteIfExistsAsync();
            foreach (IListBlobItem item in await List(name + "/", true))
            {
                await ((CloudBlob)item).DeleteAsync();
                deleted = true;
            }
            return deleted;
        }

        public async Task<string> CreateFile(Stream content, string remotePath)
        {
            CloudBlockBlob blob = _container.GetBlockBlobReference(BlobName(remotePath));
            await blob.UploadFromStreamAsync(content);
            return blob.Uri.ToString();
        }

        public async Task<HttpResponseMessage> OpenFile(string path, long offset, int length)
        {
            CloudBlockBlob blob = _container.GetBlockBlobReference(BlobName(path));
            await blob.FetchAttributesAsync();
            byte[] data = new byte[Math.Max(0, Math.Min(length, blob.Properties.Length - offset))];
            if (data.Length > 0)
                await blob.DownloadRangeToByteArrayAsync(data, 0, offset, data.Length);
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(data) };
        }

        public async Task<string> AppendFile(Stream content, string path)
        {
            CloudBlockBlob blob = _container.GetBlockBlobReference(BlobName(path));
            MemoryStream whole = new MemoryStream();
            await blob.DownloadToStreamAsync(whole);
            await content.CopyToAsync(whole);
            whole.Position = 0;
            await blob.UploadFromStreamAsync(whole);
            return blob.Uri.ToString();
        }

        public async Task<DirectoryEntry> GetFileStatus(string path)
        {
            CloudBlockBlob blob = _container.GetBlockBlobReference(BlobName(path));
            await blob.FetchAttributesAsync();
            return new DirectoryEntry { PathSuffix = blob.Name, Length = blob.Properties.Length };
        }

        /// <summary>
        /// "/data/a.txt" is the blob "data/a.txt"; a doubled slash counts as one.
        /// </summary>
        private static string BlobName(string path)
        {
            return Regex.Replace(path, "/+", "/").TrimStart('/');
        }

        private async Task<List<IListBlobItem>> List(string prefix, bool flat)
        {
            List<IListBlobItem> items = new List<IListBlobItem>();
            BlobContinuationToken token = null;
            do
            {
                BlobResultSegment segment = await _container.ListBlobsSegmentedAsync(prefix, flat, BlobListingDetails.None, null, token, null, null);
                items.AddRange(segment.Results);
                token = segment.ContinuationToken;
            }
            while (token != null);
            return items;
        }
    }
}
