/*
 * Bundles optional settings for a structural frame into a single attributes value that
 * ggCreateBeam reads on its "Atts" input. It reads a name, two end releases, two end offsets, the
 * lowest node and frame ids to generate, and a node coincidence tolerance. It wraps them in a
 * StructCurveElemAtts inside a GH_BeamAtts. Lengths are converted from model units with
 * GGRhino.mScaleFromCAD before storing.
 */
using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DALSALIO.DALSALIORhino;
using Rhino.Geometry;

namespace DALSALIO.GH.Structure
{
    public class ggBeamAtts : ggGHCompStructureAttribute
    {
        /// <summary>
        /// The display name and description are built from ggCreateBeam.mLabel, so changing that
        /// label renames this component too.
        /// </summary>
        public ggBeamAtts()

            : base(ggGH.mPref + ggCreateBeam.mLabel + "Atts", "ggBA", "Create " + ggCreateBeam.mLabel + " Attributes") { }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.quarternary; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Each release input starts with a default GH_ElemRelease as persistent data, so an
            // unconnected release input still yields a release value.
            var releaseA = new ggParamBeamRelease();
            releaseA.SetPersistentData(new GH_ElemRelease());
            var releaseB = new ggParamBeamRelease();
            releaseB.SetPersistentData(new GH_ElemRelease());
            pManager.AddTextParameter("Name", "N", "Name of " + ggCreateBeam.mLabel, GH_ParamAccess.item, "");
            pManager.AddParameter(releaseA, "ReleaseA", "RA", ggCreateBeam.mLabel + " End Release end A", GH_ParamAccess.item);
            pManager.AddParameter(releaseB, "ReleaseB", "RB", ggCreateBeam.mLabel + " End Release end B", GH_ParamAccess.item);
            pManager.AddVectorParameter("OffsetA", "OA", ggCreateBeam.mLabel + " offset end A", GH_ParamAccess.item);
            pManager.AddVectorParameter("OffsetB", "OB", ggCreateBeam.mLabel + " offset end B", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Low Node ID", "NID", "Generated node id lowest number", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Low Beam ID", "BID", "Generated beam id lowest number", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Coincident Node Tol", "T", "Generated nodes coincidence tolerance for existing, negative to force creation, zero default", GH_ParamAccess.item, 0);
            // Only inputs 0 to 5 are flagged optional; the two id inputs and the tolerance rely on
            // their registered defaults of 1, 1 and 0 instead.
            pManager[0].Optional = pManager[1].Optional = pManager[2].Optional = pManager[3].Optional = pManager[4].Optional = pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter(ggCreateBeam.mLabel + "Atts", "A", "Attributes of " + ggCreateBeam.mLabel + " Part", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name  = "";
            GH_Colour col = new GH_Colour(System.Drawing.Color.Empty);
            // io is advanced once per read, so the reads below must stay in the same order as the
            // registrations in RegisterInputParams.
            int io = 0;
            DA.GetData(io++, ref name);
            GH_ElemRelease r1 = new GH_ElemRelease(), r2 = new GH_ElemRelease();
            DA.GetData(io++, ref r1); DA.GetData(io++, ref r2);
            // An offset input that is not connected leaves its vector at zero.
            Vector3d o1, o2; o1 = o2 = Vector3d.Zero;
            DA.GetData(io++, ref o1); DA.GetData(io++, ref o2);
            // isbeam is never read from an input and always passes false; frame_index carries the
            // "Low Beam ID" input and node_index the "Low Node ID" input.
            int node_index = 1, frame_index = 1; bool isbeam = false;
            DA.GetData(io++, ref node_index);
            DA.GetData(io++, ref frame_index);
            double tolerance = 0;
            DA.GetData(io++, ref tolerance);
            double u = GGRhino.mScaleFromCAD;

            // Offsets and tolerance are multiplied by the same factor u, so a tolerance's sign is
            // kept: zero stays zero and a negative value stays negative. With u = 2, an offset of
            // (1,0,0) is stored as (2,0,0). col is Color.Empty, so no colour is set.
            GH_BeamAtts ga = new GH_BeamAtts(new DALSALIO.Structure.Elements.StructElem.StructCurveElemAtts( frame_index, name, col.Value,isbeam, node_index, r1.Value, r2.Value, o1 * u, o2 * u, tolerance * u));
            DA.SetData(0, ga);
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            return base.Write(writer);
        }
        /// <summary>
        /// Saved Grasshopper files refer to this component by this Guid, so it must not change.
        /// </summary>
        public override System.Guid ComponentGuid
        {
            get { return new Guid("{244290F2-BC06-4BF4-8FA7-C2A82E626D12}"); }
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
