// Stand-in for the Unity engine: textures (size only, no pixels; PNG images decoded just far enough for their size,
// PNG encoding of a blank image) and UnityEngine.Networking's web request, really fetching over HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
        }

        private Texture2D()
        {
        }

        // The screen is never drawn, so the pixels read stay blank. As in Unity, the frame can be read only at its end.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            if (!Engine.endOfFrame)
            {
                Debug.LogError("ReadPixels was called to read pixels from system frame buffer, while not inside drawing frame.");
            }
        }

        /// <summary>
        /// This does nothing here. Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        // Reads the size from a PNG header.
        public bool LoadImage(byte[] data)
        {
            // Unity decodes the pixels of PNG and JPG data. This stub checks two signature bytes,
            // takes width and height from the PNG header, and returns false for anything else,
            // such as JPG.
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P')
            {
                width = BigEndian(data, 16);
                height = BigEndian(data, 20);
                return true;
            }
            return false;
        }

        private static int BigEndian(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];

        /// <summary>
        /// Whatever the texture holds, this stub always encodes an all-black 8-bit RGB image of its
        /// size. Unity encodes the texture's actual pixels.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            byte[] header = new byte[13];
            Put(header, 0, width);
            Put(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest))
            {
                z.Write(new byte[height * (1 + 3 * width)]);
            }
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Put(byte[] d, int i, int v)
        {
            d[i] = (byte)(v >> 24);
            d[i + 1] = (byte)(v >> 16);
            d[i + 2] = (byte)(v >> 8);
            d[i + 3] = (byte)v;
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] b = new byte[12 + data.Length];
            Put(b, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
            data.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            Put(b, 8 + data.Length, (int)~crc);
            s.Write(b);
        }
    }

    public class WWWForm
    {
        private readonly List<(string name, byte[] data, string file, string type)> parts = new List<(string, byte[], string, string)>();
        private const string Boundary = "----UnityFormBoundary";

        public void AddField(string fieldName, string value) => parts.Add((fieldName, Encoding.UTF8.GetBytes(value), null, null));

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            parts.Add((fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
        }

        public byte[] data
        {
            get
            {
                MemoryStream m = new MemoryStream();
                foreach ((string name, byte[] bytes, string file, string type) in parts)
                {
                    string head = "--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\""
                        + (file != null ? "; filename=\"" + file + "\"\r\nContent-Type: " + type : "") + "\r\n\r\n";
                    m.Write(Encoding.UTF8.GetBytes(head));
                    m.Write(bytes);
                    m.Write(Encoding.UTF8.GetBytes("\r\n"));
                }
                m.Write(Encoding.UTF8.GetBytes("--" + Boundary + "--\r\n"));
                return m.ToArray();
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        private static readonly HttpClient http = new HttpClient();

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    // Only the method and URL are sent, with no upload body or request headers,
                    // unlike Unity.
                    using (HttpResponseMessage r = await http.SendAsync(new HttpRequestMessage(new HttpMethod(method), url)))
                    {
                        if (downloadHandler != null)
                        {
                            downloadHandler.data = await r.Content.ReadAsByteArrayAsync();
                        }
                        result = r.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                    }
                }
                catch (Exception)
                {
                    result = Result.ConnectionError;
                }
                op.done = true;
            });
            return op;
        }

        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D tex;

        // Decoded on first use, on the thread that asks (the game's).
        public Texture2D texture
        {
            get
            {
                if (tex == null && data != null)
                {
                    Texture2D t = new Texture2D(2, 2);
                    tex = t.LoadImage(data) ? t : null;
                }
                return tex;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }
}
