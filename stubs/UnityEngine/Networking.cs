// Stand-in for the Unity engine's web request types, written for this project from how its scripts call
// them; not Unity's code. Only local "file://" addresses are served: the file is read when the request is
// sent, so the returned operation is already done.
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public string url { get; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        internal DownloadHandler downloadHandler;

        public UnityWebRequest(string url) => this.url = url;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            try
            {
                if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    throw new NotSupportedException("only file:// addresses are served here");
                byte[] data = File.ReadAllBytes(url.Substring("file://".Length));
                downloadHandler?.Receive(data);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is NotSupportedException || e is ArgumentException)
            {
                error = "Cannot connect to destination host";
                Debug.LogWarning("UnityWebRequest " + url + ": " + e.Message);
            }
            isDone = true;
            op.Finish();
            return op;
        }

        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class DownloadHandler
    {
        internal byte[] data;
        internal virtual void Receive(byte[] bytes) => data = bytes;
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D texture;
        bool decoded;

        internal Texture2D Texture
        {
            get
            {
                if (!decoded && data != null)
                {
                    decoded = true;
                    var t = new Texture2D(2, 2);
                    if (t.LoadImage(data)) texture = t;
                }
                return texture;
            }
        }

        /// <summary>The request's image decoded into a texture; null if the request failed or the file is not an image.</summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            if (!www.isDone) throw new InvalidOperationException("Cannot get content from an unfinished UnityWebRequest object");
            return (www.downloadHandler as DownloadHandlerTexture)?.Texture;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture() };
    }
}
