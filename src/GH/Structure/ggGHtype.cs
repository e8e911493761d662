/*
 * Declares a read-only name contract for structural materials in Grasshopper.
 */
using DALSALIO.Structure.Props;
using DALSALIO.Structure.SAP;

namespace DALSALIO.GH.Structure
{
    public interface IGH_StructMaterial
    {
        string Name { get; }
    }
}
