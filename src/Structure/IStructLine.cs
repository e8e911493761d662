/*
 * Line contract whose geometry is a centreline curve.
 */
using Rhino.Geometry;
using System;
using System.Runtime.Serialization;

namespace DALSALIO.Structure
{
    public interface IStructLine : IStructObj, ISerializable, IDisposable
    {
        Curve CentLine { get; }
    }
}
