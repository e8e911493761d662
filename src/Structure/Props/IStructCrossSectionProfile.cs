/*
 * Profile property that flags catalogue sections, exposes section geometry and holds a settable
 * definition string.
 */
using System;
using System.Runtime.Serialization;

namespace DALSALIO.Structure.Props
{
    public interface IStructCrossSectProfile : IStructProperty, IStructObj, ISerializable, IDisposable
    {
        bool IsCatalogue { get;}
        IStructCrossSectGeom Geometry { get; }
        string Def { get; set; }
    }
}
