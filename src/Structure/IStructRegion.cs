/*
 * Region contract made up of a list of IStructArea objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DALSALIO.Structure
{
    public interface IStructRegion : IStructObj, ISerializable, IDisposable 
    {
        List<IStructArea> Areas { get; }
    }
}
