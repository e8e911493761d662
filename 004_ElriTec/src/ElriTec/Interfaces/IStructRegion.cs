using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DALRONEX.Structure
{
    public interface IStructRegion : IStructObj, ISerializable, IDisposable 
    {
        List<IStructArea> Areas { get; }
    }
}
