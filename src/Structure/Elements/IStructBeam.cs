/*
 * Beam element contract adding a centreline curve, a mesh representation and a local Z orientation
 * vector.
 */
using Rhino.Geometry;
using System;
using System.Runtime.Serialization;

namespace DALSALIO.Structure.Elements
{
    public interface IStructBeam : IStructElement, IStructObj, ISerializable, IDisposable
    {
        Curve Curve { get; }
        Rhino.Geometry.Mesh MeshRep { get; }
        Vector3d OrientZ { get; }
    }
}
