/*
 * Axis contract whose geometry is one Rhino plane.
 */
using Rhino.Geometry;
using System;
using System.Runtime.Serialization;


namespace DALSALIO.Structure
{
    public interface IStructAxis : IStructObj,  ISerializable, IDisposable
    {
        Plane Axis { get; }

    }
}
