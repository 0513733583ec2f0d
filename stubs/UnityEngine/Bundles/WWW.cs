// Stand-in for UnityEngine.WWW (Unity can't be had here): there is no network; a file:// URL is read from the file at
// once; a missing file or any other URL gives no bytes.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] m_Bytes = new byte[0];

        public WWW(string url)
        {
            if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return;
            string path = Uri.UnescapeDataString(url.Substring("file://".Length));
            if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
        }

        public bool isDone { get { return true; } }
        public override bool keepWaiting { get { return !isDone; } }
        public byte[] bytes { get { return m_Bytes; } }

        public void Dispose() { }
    }
}
