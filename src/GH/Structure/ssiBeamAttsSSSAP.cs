/*
 * Defines a hidden Grasshopper component that bundles optional beam settings into one
 * beam-attributes value. It takes two end releases, two end offsets, the lowest node and beam IDs
 * and a node coincidence tolerance. Any input left unwired keeps a local default. Offsets and
 * tolerance are multiplied by the CAD-to-model scale before a StructCurveElemAtts is built. The
 * result is wrapped as GH_BeamAtts on the single output.
 */
using System;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using Rhino.Geometry;
using DALSALIO.GH;
using DALSALIO.DALSALIORhino;

using DALSALIO.Structure;


using System.Windows.Forms;
using System.Drawing;
using DALSALIO.Structure.Elements;
using DALSALIO.Structure.Props;

namespace DALSALIO.GH.Structure
{
    /// <summary>
    /// beam attribute
    /// </summary>
    public class ssiBeamAttsSSSAP : ggGHCompStructureAttribute
    {
        public ssiBeamAttsSSSAP() : base(ggGH.mPref + "BeamAtts", "ggBA", "Create Beam Attributes") { }
        /// <summary>
        /// Hidden exposure keeps the component off the toolbar; it can still be placed by search.
        /// </summary>
        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Each release parameter gets a persistent GH_ElemRelease so the input carries a value
            // even with no wire.
            ggParamBeamRelease pa = new ggParamBeamRelease();
            ggParamBeamRelease pb = new ggParamBeamRelease();
            pa.SetPersistentData(new GH_ElemRelease());
            pb.SetPersistentData(new GH_ElemRelease());

            pManager.AddParameter(pa, "ReleaseA", "RA", "Beam End Release end A", GH_ParamAccess.item);
            pManager.AddParameter(pb, "ReleaseB", "RB", "Beam End Release end B", GH_ParamAccess.item);

            pManager.AddVectorParameter("OffsetA", "OA", "Beam offset end A", GH_ParamAccess.item);
            pManager.AddVectorParameter("OffsetB", "OB", "Beam offset end B", GH_ParamAccess.item);

            pManager.AddIntegerParameter("Low Node ID", "NID", "Generated node id lowest number", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Low Beam ID", "BID", "Generated beam id lowest number", GH_ParamAccess.item);
            // Only this input gets a default of 0.0, which is why the optional loop below stops at
            // index 5.
            pManager.AddNumberParameter("Coincident Node Tol", "T", "Generated nodes coincidence tolerance for existing, negative to force creation, zero rhino plugin default", GH_ParamAccess.item, 0.0);

            // Indices 0 to 5 are the two releases, two offsets and two ID inputs.
            for (int i = 0; i < 6; i++)
                pManager[i].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        { pManager.AddGenericParameter("BeamAtts", "BA", "Attributes of Beam", GH_ParamAccess.item); }


        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //get inputs
            int i = 0;
            // Input indices are consumed with i++ in registration order, so reordering
            // RegisterInputParams means reordering these reads.
            GH_ElemRelease pRA = new GH_ElemRelease();
            GH_ElemRelease pRB = new GH_ElemRelease();
            // GetData returns false and leaves the variable untouched when an optional input is
            // empty, so each pre-built value acts as the fallback.
            DA.GetData(i++, ref pRA);
            DA.GetData(i++, ref pRB);

            GH_Vector pOA = new GH_Vector(new Vector3d(0, 0, 0));
            GH_Vector pOB = new GH_Vector(new Vector3d(0, 0, 0));
            DA.GetData(i++, ref pOA);
            DA.GetData(i++, ref pOB);

            // Both ID fallbacks are 1 when the inputs are unwired.
            GH_Integer pNodeID = new GH_Integer(1);
            GH_Integer pBeamID = new GH_Integer(1);
            DA.GetData(i++, ref pNodeID);
            DA.GetData(i++, ref pBeamID);

            GH_Number pNodeTol = new GH_Number(0);
            // The tolerance is scaled by mScaleFromCAD along with the offsets; a zero tolerance
            // stays zero after scaling.
            DA.GetData(i++, ref pNodeTol);

            //construct
            DALSALIO.Structure.Elements.StructElem.StructCurveElemAtts elemAtts =
                new DALSALIO.Structure.Elements.StructElem.StructCurveElemAtts(
                    pBeamID.Value, "", Color.Empty, false,
                    pNodeID.Value, pRA.Value, pRB.Value,
                    pOA.Value * GGRhino.mScaleFromCAD, pOB.Value * GGRhino.mScaleFromCAD, pNodeTol.Value * GGRhino.mScaleFromCAD);

            //export
            GH_BeamAtts pAtts = new GH_BeamAtts(elemAtts);
            DA.SetData(0, pAtts);
        }

        /// <summary>
        /// Adds nothing to serialization; all persistence comes from the base class.
        /// </summary>
        public override bool Write(GH_IWriter writer)
        {
            return base.Write(writer);
        }

        public override Guid ComponentGuid
        {
            // Grasshopper identifies the component in saved files by this GUID, so changing it
            // orphans existing instances.
            get { return new Guid("{6635A176-9CF6-4B96-B799-C8427051D3B8}"); }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return ggGH.mBeamAtt;
            }
        }
    }
}
