/*
 * Base contract the structural interfaces here derive from, giving an integer ID, a Guid, a name
 * and a dummy flag, and deletion with or without removeHigher.
 */
using DALSALIO.Structure.StructLists;
using System;
using System.Runtime.Serialization;

namespace DALSALIO.Structure
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface IStructObj :ISerializable, IDisposable
    {
        int ID { get; set; }
        bool deleteObj();
        bool deleteObj(bool removeHigher);
        Guid Uuid { get; set; }
        string Name { get; set; }
        bool Dummy { get; set; }
    }
}
