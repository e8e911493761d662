using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace DALSALIO.Structure
{
    /// <summary>
    /// Base of every object of the structural model: identified by its ID within its kind.
    /// </summary>
    public class StructObj : IStructObj
    {
        public int ID { get; set; }
        public Guid Uuid { get; set; }
        public string Name { get; set; }
        public bool Dummy { get; set; }
        internal StructModel mModel;

        public StructObj()
        {
            Name = "";
            // Every instance gets a new Uuid, while ID stays 0 until a table allocates it.
            Uuid = Guid.NewGuid();
        }

        public bool deleteObj()
        {
            return deleteObj(false);
        }

        public bool deleteObj(bool removeHigher)
        {
            // False when the object has not been allocated to a model.
            return mModel != null && mModel.remove(this);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ID", ID);
            info.AddValue("Name", Name);
            info.AddValue("Uuid", Uuid);
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            return GetType().Name + " " + ID + (string.IsNullOrEmpty(Name) ? "" : " " + Name);
        }
    }

    public interface IStructTable
    {
        void clear();
        bool remove(StructObj obj);
    }

    /// <summary>
    /// The objects of one kind, numbered from 1. Allocating takes the lowest free ID at or above the low ID given;
    /// an object found again is counted, and its ID is freed when the last holder releases it.
    /// </summary>
    public class StructTable<T> : IStructTable where T : StructObj
    {
        /// <summary>
        /// Sorted by ID, so Items lists objects in ascending ID order.
        /// </summary>
        readonly SortedDictionary<int, T> mObjects = new SortedDictionary<int, T>();
        /// <summary>
        /// Holder count per ID; it has an entry exactly when mObjects does.
        /// </summary>
        readonly Dictionary<int, int> mUsers = new Dictionary<int, int>();
        readonly StructModel mModel;

        internal StructTable(StructModel model)
        {
            mModel = model;
        }

        public int Count { get { return mObjects.Count; } }

        /// <summary>
        /// A copy, so callers can release or remove objects while iterating over it.
        /// </summary>
        public IEnumerable<T> Items { get { return mObjects.Values.ToList(); } }

        public T this[int id]
        {
            get
            {
                T o;
                return mObjects.TryGetValue(id, out o) ? o : null;
            }
        }

        /// <summary>
        /// IDs start at 1, and a lowID below 1 counts as 1. With IDs 1, 2 and 4 taken, lowID 1
        /// gives 3 and lowID 4 gives 5. The object's ID and model are overwritten, and it starts
        /// with one holder.
        /// </summary>
        public int allocate(T obj, int lowID)
        {
            int id = Math.Max(1, lowID);
            while (mObjects.ContainsKey(id))
                id++;
            obj.ID = id;
            obj.mModel = mModel;
            mObjects[id] = obj;
            mUsers[id] = 1;
            return id;
        }

        /// <summary>Counts one more holder of an existing object.</summary>
        public T share(int id)
        {
            // An unknown ID returns null and counts nothing.
            T o = this[id];
            if (o != null)
                mUsers[id]++;
            return o;
        }

        /// <summary>Releases one holder; returns the object when it left the model.</summary>
        public T release(int id)
        {
            T o = this[id];
            if (o == null)
                return null;
            // Other holders remain, so the object stays in the table and null is returned.
            if (--mUsers[id] > 0)
                return null;
            mObjects.Remove(id);
            mUsers.Remove(id);
            return o;
        }

        public bool remove(StructObj obj)
        {
            // Removes regardless of the holder count, but only the very instance held under that
            // ID; a different object with the same ID is left in place.
            T o = this[obj.ID];
            if (o != obj)
                return false;
            mObjects.Remove(obj.ID);
            mUsers.Remove(obj.ID);
            return true;
        }

        public void clear()
        {
            mObjects.Clear();
            mUsers.Clear();
        }
    }
}

namespace DALSALIO.Structure
{
    /// <summary>Ties a Rhino object to its model object: named by the object's label, with the user string "ggETABS" = "KIND id".</summary>
    public static class StructTag
    {
        public const string Key = "ggETABS";

        public static Rhino.DocObjects.ObjectAttributes attributes(string kind, int id)
        {
            // The Rhino object is named by the bare ID; the kind is kept only in the user string.
            Rhino.DocObjects.ObjectAttributes a = new Rhino.DocObjects.ObjectAttributes { Name = id.ToString() };
            a.SetUserString(Key, kind + " " + id);
            return a;
        }

        /// <summary>The kind and ID a Rhino object is tied to; false when it is not tied to the model.</summary>
        public static bool parse(Rhino.DocObjects.RhinoObject o, out string kind, out int id)
        {
            kind = null;
            id = 0;
            string v = o == null ? null : o.Attributes.GetUserString(Key);
            // A missing user string gives no words. Anything other than exactly two
            // space-separated words with an integer second word is not a tie; "KIND 12" gives kind
            // "KIND" and ID 12.
            string[] w = v == null ? new string[0] : v.Split(' ');
            if (w.Length != 2 || !int.TryParse(w[1], out id))
                return false;
            kind = w[0];
            return true;
        }
    }
}
