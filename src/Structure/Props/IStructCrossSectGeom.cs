/*
 * Cross-section geometry source: each method takes an insertion point and a fillets flag, and the
 * Brep and mesh builders also take a cap flag.
 */
using Rhino.Geometry;
using System.Collections.Generic;

namespace DALSALIO.Structure.Props
{
    public interface IStructCrossSectGeom
    {
        List<Curve> GetSectCurves(InsertPoint ip, bool fillets);

        Brep GetBrepSect(InsertPoint ip, bool fillets);
        Brep GetBrep(InsertPoint ip, bool cap, bool fillets);
        Mesh GetMesh(InsertPoint ip, bool cap, bool fillets);
        Curve GetOuterProfileCurve(InsertPoint ip, bool fillets);

    }
}
