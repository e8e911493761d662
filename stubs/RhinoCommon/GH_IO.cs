// Stand-in for GH_IO (Grasshopper's archive library, not served by any registry):
// chunks that hold named items and child chunks, written and read back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GH_IO.Serialization
{
    public interface GH_IWriter
    {
        GH_IWriter CreateChunk(string name);
        void SetString(string itemName, string itemValue);
        void SetBoolean(string itemName, bool itemValue);
        void SetInt32(string itemName, int itemValue);
        void SetGuid(string itemName, Guid itemValue);
    }

    public interface GH_IReader
    {
        GH_IReader FindChunk(string name);
        bool ChunkExists(string name);
        bool ItemExists(string itemName);
        string GetString(string itemName);
        int GetInt32(string itemName);
        Guid GetGuid(string itemName);
        bool TryGetBoolean(string itemName, ref bool value);
        bool TryGetString(string itemName, ref string value);
    }

    public class GH_Chunk : GH_IWriter, GH_IReader
    {
        readonly Dictionary<string, object> mItems = new Dictionary<string, object>();
        readonly List<GH_Chunk> mChunks = new List<GH_Chunk>();
        public GH_Chunk(string name) { Name = name; }
        public string Name { get; private set; }
        /// <summary>A child chunk of that name, the existing one if any.</summary>
        public GH_IWriter CreateChunk(string name)
        {
            GH_Chunk c = mChunks.FirstOrDefault(x => x.Name == name);
            if (c == null) { c = new GH_Chunk(name); mChunks.Add(c); }
            return c;
        }
        public void SetString(string itemName, string itemValue) { mItems[itemName] = itemValue; }
        public void SetBoolean(string itemName, bool itemValue) { mItems[itemName] = itemValue; }
        public void SetInt32(string itemName, int itemValue) { mItems[itemName] = itemValue; }
        public void SetGuid(string itemName, Guid itemValue) { mItems[itemName] = itemValue; }
        public GH_IReader FindChunk(string name) { return mChunks.FirstOrDefault(c => c.Name == name); }
        public bool ChunkExists(string name) { return mChunks.Any(c => c.Name == name); }
        public bool ItemExists(string itemName) { return mItems.ContainsKey(itemName); }
        T Get<T>(string itemName)
        {
            object v;
            if (!mItems.TryGetValue(itemName, out v)) throw new KeyNotFoundException("Item " + itemName + " not found in chunk " + Name);
            return (T)v;
        }
        public string GetString(string itemName) { return Get<string>(itemName); }
        public int GetInt32(string itemName) { return Get<int>(itemName); }
        public Guid GetGuid(string itemName) { return Get<Guid>(itemName); }
        bool TryGet<T>(string itemName, ref T value)
        {
            object v;
            if (!mItems.TryGetValue(itemName, out v) || !(v is T)) return false;
            value = (T)v; return true;
        }
        public bool TryGetBoolean(string itemName, ref bool value) { return TryGet(itemName, ref value); }
        public bool TryGetString(string itemName, ref string value) { return TryGet(itemName, ref value); }
    }
}
