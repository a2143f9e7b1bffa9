// Stand-in for the SmartFox binary protocol: this project's own wire format, shared by the client (SmartFox) and
// the server stand-in. A frame is a 4-byte length and a payload; a payload is a kind byte, a text and a typed object.
// Every value carries a type tag: 1 int, 2 long, 3 float, 4 double, 5 bool, 6 string, 7 int[], 8 object, 9 array, 0 null.
using System;
using System.IO;
using System.Text;
using Sfs2X.Entities.Data;

namespace Sfs2X.Protocol
{
    public static class Wire
    {
        // Kinds. Client to server: Login (text = user name; data: password, zone, params), Logout, Extension
        // (text = command). Server to client: LoginOk (text = user name; data: id, data), LoginError
        // (text = message; data: code), Logout, Extension.
        public const byte Login = 1, LoginOk = 2, LoginError = 3, Logout = 4, Extension = 5;

        public static void Write(Stream stream, byte kind, string text, ISFSObject data)
        {
            MemoryStream body = new MemoryStream();
            BinaryWriter w = new BinaryWriter(body, Encoding.UTF8);
            w.Write(kind);
            w.Write(text ?? "");
            WriteValue(w, data ?? new SFSObject());
            byte[] frame = new byte[4 + body.Length];
            BitConverter.TryWriteBytes(frame, (int)body.Length);
            body.ToArray().CopyTo(frame, 4);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        // Returns false when the stream ends cleanly before a frame.
        public static bool Read(Stream stream, out byte kind, out string text, out SFSObject data)
        {
            kind = 0;
            text = null;
            data = null;
            byte[] head = new byte[4];
            if (!Fill(stream, head))
            {
                return false;
            }
            byte[] body = new byte[BitConverter.ToInt32(head, 0)];
            if (!Fill(stream, body))
            {
                throw new EndOfStreamException();
            }
            BinaryReader r = new BinaryReader(new MemoryStream(body), Encoding.UTF8);
            kind = r.ReadByte();
            text = r.ReadString();
            data = (SFSObject)ReadValue(r);
            return true;
        }

        static bool Fill(Stream stream, byte[] buffer)
        {
            int got = 0;
            while (got < buffer.Length)
            {
                int n = stream.Read(buffer, got, buffer.Length - got);
                if (n == 0)
                {
                    return false;
                }
                got += n;
            }
            return true;
        }

        static void WriteValue(BinaryWriter w, object v)
        {
            switch (v)
            {
                case null: w.Write((byte)0); break;
                case int i: w.Write((byte)1); w.Write(i); break;
                case long l: w.Write((byte)2); w.Write(l); break;
                case float f: w.Write((byte)3); w.Write(f); break;
                case double d: w.Write((byte)4); w.Write(d); break;
                case bool b: w.Write((byte)5); w.Write(b); break;
                case string s: w.Write((byte)6); w.Write(s); break;
                case int[] a:
                    w.Write((byte)7);
                    w.Write(a.Length);
                    foreach (int x in a)
                    {
                        w.Write(x);
                    }
                    break;
                case ISFSObject o:
                    w.Write((byte)8);
                    string[] keys = o.GetKeys();
                    w.Write(keys.Length);
                    foreach (string k in keys)
                    {
                        w.Write(k);
                        WriteValue(w, o.Get(k));
                    }
                    break;
                case ISFSArray arr:
                    w.Write((byte)9);
                    w.Write(arr.Count);
                    foreach (object x in arr)
                    {
                        WriteValue(w, x);
                    }
                    break;
                default: throw new ArgumentException("Cannot send a " + v.GetType());
            }
        }

        static object ReadValue(BinaryReader r)
        {
            byte tag = r.ReadByte();
            switch (tag)
            {
                case 0: return null;
                case 1: return r.ReadInt32();
                case 2: return r.ReadInt64();
                case 3: return r.ReadSingle();
                case 4: return r.ReadDouble();
                case 5: return r.ReadBoolean();
                case 6: return r.ReadString();
                case 7:
                    int[] a = new int[r.ReadInt32()];
                    for (int i = 0; i < a.Length; i++)
                    {
                        a[i] = r.ReadInt32();
                    }
                    return a;
                case 8:
                    SFSObject o = new SFSObject();
                    for (int n = r.ReadInt32(); n > 0; n--)
                    {
                        string key = r.ReadString();
                        o.Put(key, ReadValue(r));
                    }
                    return o;
                case 9:
                    SFSArray arr = new SFSArray();
                    for (int n = r.ReadInt32(); n > 0; n--)
                    {
                        arr.Add(ReadValue(r));
                    }
                    return arr;
                default: throw new InvalidDataException("Unknown type tag " + tag);
            }
        }
    }
}
