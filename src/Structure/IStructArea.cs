/*
 * Area contract whose geometry is a single Brep face.
 */
using Rhino.Geometry;
using System;
using System.Runtime.Serialization;

namespace DALSALIO.Structure
{
    public interface IStructArea : IStructObj, ISerializable, IDisposable
    {
        Brep Face { get; }

    }
}
