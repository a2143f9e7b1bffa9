// Stand-in for the SmartFox client API (Sfs2X): typed SFSObject / SFSArray containers.
// Reading a missing key gives null for reference types and throws KeyNotFoundException for value types;
// reading a value stored with another type throws InvalidCastException.
using System.Collections;
using System.Collections.Generic;

namespace Sfs2X.Entities.Data
{
    public interface ISFSObject
    {
        string[] GetKeys();
        object Get(string key);
        int GetInt(string key);
        long GetLong(string key);
        string GetUtfString(string key);
        void PutUtfString(string key, string value);
        void PutSFSObject(string key, ISFSObject value);
    }

    public class SFSObject : ISFSObject
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public bool ContainsKey(string key) { return values.ContainsKey(key); }
        public string[] GetKeys() { return new List<string>(values.Keys).ToArray(); }
        public object Get(string key) { return values.TryGetValue(key, out object v) ? v : null; }
        public void Put(string key, object value) { values[key] = value; }

        T Value<T>(string key) where T : struct
        {
            if (!values.TryGetValue(key, out object v))
            {
                throw new KeyNotFoundException("SFSObject has no key " + key);
            }
            return (T)v;
        }

        T Ref<T>(string key) where T : class
        {
            object v = Get(key);
            return v == null ? null : (T)v;
        }

        public int GetInt(string key) { return Value<int>(key); }
        public long GetLong(string key) { return Value<long>(key); }
        public float GetFloat(string key) { return Value<float>(key); }
        public bool GetBool(string key) { return Value<bool>(key); }
        public string GetUtfString(string key) { return Ref<string>(key); }
        public int[] GetIntArray(string key) { return Ref<int[]>(key); }
        public ISFSObject GetSFSObject(string key) { return Ref<ISFSObject>(key); }
        public ISFSArray GetSFSArray(string key) { return Ref<ISFSArray>(key); }
        public void PutInt(string key, int value) { values[key] = value; }
        public void PutLong(string key, long value) { values[key] = value; }
        public void PutFloat(string key, float value) { values[key] = value; }
        public void PutDouble(string key, double value) { values[key] = value; }
        public void PutBool(string key, bool value) { values[key] = value; }
        public void PutUtfString(string key, string value) { values[key] = value; }
        public void PutSFSObject(string key, ISFSObject value) { values[key] = value; }
    }

    public interface ISFSArray : IEnumerable
    {
        int Count { get; }
        ISFSObject GetSFSObject(int index);
    }

    public class SFSArray : ISFSArray
    {
        readonly List<object> items = new List<object>();

        public int Count { get { return items.Count; } }
        public void Add(object value) { items.Add(value); }
        public void AddSFSObject(ISFSObject value) { items.Add(value); }
        public ISFSObject GetSFSObject(int index) { return (ISFSObject)items[index]; }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }
}
