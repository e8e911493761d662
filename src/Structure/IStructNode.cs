/*
 * Node contract whose point location is settable, not read-only.
 */
using Rhino.Geometry;
using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace DALSALIO.Structure
{
    public interface IStructNode:IStructObj, ISerializable, IDisposable
    {
        Point3d Point { get; set; }

    }
}
