using Rhino.Geometry;
using System;
using System.Runtime.Serialization;

namespace DALRONEX.Structure
{
    public interface IStructArea : IStructObj, ISerializable, IDisposable
    {
        Brep Face { get; }

    }
}
