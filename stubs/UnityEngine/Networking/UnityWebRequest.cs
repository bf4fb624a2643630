// Stand-in for Unity's UnityEngine.Networking web requests (not the real engine), for the asset-bundle download
// the project makes: there is no network here. A request for a file:// url or a plain path reads the local file
// (an AssetBundle is a folder, as the core's AssetBundle has it), a frame after SendWebRequest as Unity's does;
// any other url fails with an error, as an unreachable host would.
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; }
        /// <summary>Null while there is no error.</summary>
        public string error { get; private set; }
        public bool isDone { get; private set; }
        bool m_Sent, m_Disposed;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Disposed) throw new ObjectDisposedException(nameof(UnityWebRequest));
            if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; its method cannot be called again");
            m_Sent = true;
            return new UnityWebRequestAsyncOperation(this);
        }

        internal void Run()
        {
            string path = LocalPath(url);
            if (path == null) error = "Cannot connect to destination host";
            else if (!File.Exists(path) && !Directory.Exists(path)) error = "Cannot open file " + url;
            else error = downloadHandler?.Receive(path);
            isDone = true;
        }

        /// <summary>The local path a url names, or null when it names a remote host.</summary>
        static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return Uri.UnescapeDataString(new Uri(url).LocalPath);
            if (url.Contains("://")) return null;
            return url;
        }

        public void Dispose() { m_Disposed = true; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) : base(request.Run) { webRequest = request; }
    }

    public abstract class DownloadHandler : IDisposable
    {
        /// <summary>Takes what the local file gives; returns an error, or null.</summary>
        internal abstract string Receive(string path);
        public void Dispose() { }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        public AssetBundle assetBundle { get; private set; }

        public DownloadHandlerAssetBundle(string url, uint crc) { }

        internal override string Receive(string path)
        {
            assetBundle = AssetBundle.LoadFromFile(path);
            return assetBundle == null ? "Failed to load the AssetBundle " + path : null;
        }

        /// <summary>The bundle a finished request got (null when it has none).</summary>
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            return (www?.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle;
        }
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) { return GetAssetBundle(uri, 0u); }
        public static UnityWebRequest GetAssetBundle(string uri, uint crc)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(uri, crc));
        }
    }
}
