/*
 * Rigid link contract exposing its link geometry as a list of lines.
 */
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DALSALIO.Structure.Elements
{
    public interface IStructRigidLink : IStructObj, ISerializable, IDisposable
    {
        List<Line> LinkLines { get; }
    }
}
