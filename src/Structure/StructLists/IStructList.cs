/*
 * Typed list contract: a settable StructListType tag ranging from NODE through REGION and
 * SAPareas, plus a read-only definition string.
 */
using System;
using System.Runtime.Serialization;

namespace DALSALIO.Structure.StructLists
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public enum StructListType
    {
        NODE, ELEMENT, MEMBER, CASE, LINE, AREA, REGION, SAPareas
    }

    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface IStructList : IStructObj, ISerializable, IDisposable
    {
        StructListType Type { get; set; }
        string Def { get; }
    }
}
