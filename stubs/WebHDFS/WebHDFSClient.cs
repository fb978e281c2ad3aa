// Stand-in for the Hadoop web client's WebHDFSClient (Microsoft.Hadoop.WebHDFS), which no registry
// here serves. It speaks the WebHDFS REST API at baseUri + "/webhdfs/v1" + path; a reply that is not
// a success faults the task with the server's RemoteException message. Built on a BlobStorageAdapter,
// it hands every call to the adapter instead.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Hadoop.WebHDFS.Adapters;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.Hadoop.WebHDFS
{
    public class WebHDFSClient
    {
        private readonly HttpClient _client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        private readonly string _baseUri;
        private readonly string _userName;
        private readonly BlobStorageAdapter _adapter;

        public WebHDFSClient(Uri baseUri, string userName)
        {
            _baseUri = baseUri.AbsoluteUri.TrimEnd('/');
            _userName = userName;
        }

        public WebHDFSClient(string userName, BlobStorageAdapter adapter)
        {
            _userName = userName;
            _adapter = adapter;
        }

        public async Task<DirectoryListing> GetDirectoryStatus(string path)
        {
            if (_adapter != null)
                return await _adapter.GetDirectoryStatus(path);
            JObject reply = await SendForJson(HttpMethod.Get, path, "LISTSTATUS");
            DirectoryListing listing = new DirectoryListing();
            foreach (JToken status in reply["FileStatuses"]["FileStatus"])
            {
                DirectoryEntry entry = ToEntry(status);
                if ((string)status["type"] == "DIRECTORY")
                    listing.Directories.Add(entry);
                else
                    listing.Files.Add(entry);
            }
            return listing;
        }

        public async Task<bool> CreateDirectory(string path)
        {
            if (_adapter != null)
                return await _adapter.CreateDirectory(path);
            return (bool)(await SendForJson(HttpMethod.Put, path, "MKDIRS"))["boolean"];
        }

        public async Task<bool> DeleteDirectory(string path, bool recursive)
        {
            if (_adapter != null)
                return await _adapter.DeleteDirectory(path, recursive);
            return (bool)(await SendForJson(HttpMethod.Delete, path, "DELETE&recursive=" + (recursive ? "true" : "false")))["boolean"];
        }

        public async Task<string> CreateFile(string localFile, string remotePath)
        {
            using (FileStream stream = File.OpenRead(localFile))
            {
                return await CreateFile(stream, remotePath);
            }
        }

        public async Task<string> CreateFile(Stream content, string remotePath)
        {
            if (_adapter != null)
                return await _adapter.CreateFile(content, remotePath);
            HttpResponseMessage reply = await Send(HttpMethod.Put, remotePath, "CREATE&overwrite=true", content);
            return reply.Headers.Location != null ? reply.Headers.Location.ToString() : remotePath;
        }

        public Task<HttpResponseMessage> OpenFile(string path, long offset, int length)
        {
            if (_adapter != null)
                return _adapter.OpenFile(path, offset, length);
            return Send(HttpMethod.Get, path, "OPEN&offset=" + offset + "&length=" + length, null);
        }

        public async Task<string> AppendFile(Stream content, string path)
        {
            if (_adapter != null)
                return await _adapter.AppendFile(content, path);
            HttpResponseMessage reply = await Send(HttpMethod.Post, path, "APPEND", content);
            return reply.Headers.Location != null ? reply.Headers.Location.ToString() : path;
        }

        public async Task<DirectoryEntry> GetFileStatus(string path)
        {
            if (_adapter != null)
                return await _adapter.GetFileStatus(path);
            return ToEntry((await SendForJson(HttpMethod.Get, path, "GETFILESTATUS"))["FileStatus"]);
        }

        private static DirectoryEntry ToEntry(JToken status)
        {
            return new DirectoryEntry { PathSuffix = (string)status["pathSuffix"], Length = (long)status["length"] };
        }

        private async Task<JObject> SendForJson(HttpMethod method, string path, string operation)
        {
            HttpResponseMessage reply = await Send(method, path, operation, null);
            return JObject.Parse(await reply.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Sends one operation. A 307 reply names where the data goes (CREATE, APPEND) or comes
        /// from (OPEN), so the request is sent again there, with the content if there is any.
        /// </summary>
        private async Task<HttpResponseMessage> Send(HttpMethod method, string path, string operation, Stream content)
        {
            Uri uri = new Uri(_baseUri + "/webhdfs/v1" + path + "?op=" + operation + "&user.name=" + Uri.EscapeDataString(_userName));
            HttpResponseMessage reply = await _client.SendAsync(new HttpRequestMessage(method, uri));
            if (reply.StatusCode == HttpStatusCode.TemporaryRedirect)
            {
                HttpRequestMessage request = new HttpRequestMessage(method, reply.Headers.Location);
                if (content != null)
                    request.Content = new StreamContent(content);
                reply = await _client.SendAsync(request);
            }
            if (!reply.IsSuccessStatusCode)
            {
                string body = await reply.Content.ReadAsStringAsync();
                string message = reply.StatusCode + " " + reply.ReasonPhrase;
                try
                {
                    message = (string)JObject.Parse(body).SelectToken("RemoteException.message") ?? message;
                }
                catch (JsonReaderException)
                {
                }
                throw new WebException(message);
            }
            return reply;
        }
    }
}
