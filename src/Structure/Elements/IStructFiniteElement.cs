/*
 * Extends the element contract with a face mesh and two more node references, C and D.
 */
using Rhino.Geometry;
using System;
using System.Runtime.Serialization;

namespace DALSALIO.Structure.Elements
{
    public interface IStructFiniteElement : IStructElement, IStructObj, ISerializable, IDisposable
    {
        Mesh Face { get;}
        int NodeC { get; }
        int NodeD { get; }
    }
}
