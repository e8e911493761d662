/*
 * Base property contract adding a settable Material string to the shared structural object
 * members.
 */
using System;
using System.Runtime.Serialization;

namespace DALSALIO.Structure.Props
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface IStructProperty : IStructObj, ISerializable, IDisposable
    {
        string Material { get; set; }

    }    
}
