/*
 * Element contract exposing an integer property reference and integer references to end nodes A
 * and B.
 */
using DALSALIO.Structure.Props;
using System;
using System.Runtime.Serialization;

namespace DALSALIO.Structure.Elements
{
    public interface IStructElement : IStructObj, ISerializable, IDisposable
    {
        int PropID { get; }
        int NodeA { get; }
        int NodeB { get; }

    }
}
