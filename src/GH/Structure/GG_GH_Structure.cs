/*
 * Grasshopper components that create structural model objects through ggGHUtil: finite elements
 * and nodes from a mesh, local axes and building storeys. Another component reads orientation
 * planes of existing elements. Creating components record the ID of each object they allocate in
 * mExistData and release those IDs in ClearData, so the previous run's objects are freed when a
 * component's data is cleared. Mesh conversion hands a property string, the mesh and a
 * node-location tolerance to MeshGenFE, drops null elements, and outputs the rest with the
 * generated nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino;
using Rhino.Geometry;


using DALSALIO.DALSALIORhino;
using DALSALIO.GH;
using resourceLibrary.Properties;

using DALSALIO.Forms;

using DALSALIO.Structure;
using DALSALIO.Structure.Elements;

namespace DALSALIO.GH.Structure
{
    /// <summary>
    /// Hidden mesh-to-element converter with a tolerance input; it shares its name and nickname
    /// with ggFEConvMeshSS2 but has its own GUID.
    /// </summary>
    public class ggFEConvMeshSS3 : ggGHCompStructureElement //  create Finite Element from Mesh
    {
        public ggFEConvMeshSS3()
            : base(ggGH.mPref + "MeshConvertFiniteElements", "ggMFE", "Create Structural Finite Elements from mesh")
        { Hidden = true; }

        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        /// <summary>
        /// Each recorded element ID is released before the list is emptied, and emptying it keeps
        /// an ID from being released twice on a later clear.
        /// </summary>
        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseFE(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Prop", "P", "Struct 2D Property", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);            
            // The default of -1 selects the document's absolute tolerance in SolveInstance; any
            // non-negative value, zero included, is used as given.
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance for locating nodes, negative denotes use Rhino Plugin value", GH_ParamAccess.item, -1.0);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Structure Model Finite Elements", "E", "Structural Model FE", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Structure Model Nodes", "N", "Structural Model Nodes", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Mesh gmesh = null;
            GH_String stProp = new GH_String();
            // The property arrives through a generic input but is read as GH_String; if it cannot
            // be read, neither output is set.
            if (DA.GetData(0, ref stProp))
            {
                // index follows the registration order: 1 is the mesh, 2 the tolerance.
                int index = 1;
                if (DA.GetData(index++, ref gmesh))
                {
                    GH_Number gtol = null;
                    DA.GetData(index++, ref gtol);
                    List<IStructNode> lstNodes = null;
                    // Only a negative value switches to the document: -1 gives
                    // RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, while 0.5 gives 0.5.
                    double tol = (gtol.Value < 0) ? RhinoDoc.ActiveDoc.ModelAbsoluteTolerance : gtol.Value; //ModelAbsoluteTolerance MAKE SURE THIS DON"T CHANGE!!
                    // MeshGenFE also returns the generated nodes through lstNodes, and these go to
                    // the second output.
                    List<IStructFiniteElement> lstFE = ggGHUtil.MeshGenFE(stProp.Value, gmesh.Value, tol, out lstNodes, true);

                    // Capacity is the raw element count, but null entries are skipped, so the
                    // output can be shorter than lstFE.
                    List<GH_FiniteElem> lstFinalFE = new List<GH_FiniteElem>(lstFE.Count);
                    for (int i = 0; i < lstFE.Count; i++)
                    {
                        IStructFiniteElement FE = lstFE[i];
                        if (FE != null)
                        {
                            // The ID is recorded as the element is output, so ClearData frees
                            // exactly the elements this run passed downstream.
                            mExistData.Add(FE.ID);
                            lstFinalFE.Add(new GH_FiniteElem(FE));
                        }
                    }
                    DA.SetDataList(0, lstFinalFE);

                    // Every node is wrapped with no null filter. Node IDs are not added to
                    // mExistData, so ClearData releases only elements.
                    List<GH_Node> lstFinalNodes = new List<GH_Node>(lstNodes.Count);
                    for (int i = 0; i < lstNodes.Count; i++)
                        lstFinalNodes.Add(new GH_Node (lstNodes[i]));
                    DA.SetDataList(1, lstFinalNodes);
                }
            }
        }

        public override Guid ComponentGuid
        { get { return new Guid("{A58C9CB6-79EE-4FC1-B70A-257953E81868}"); } }

        protected override System.Drawing.Bitmap Icon { get { return ggGH.mGenFE; } }
    }
    /// <summary>
    /// Same conversion as ggFEConvMeshSS3 without the tolerance input; the node-location tolerance
    /// is always the document's absolute tolerance.
    /// </summary>
    public class ggFEConvMeshSS2 : ggGHCompStructureElement //  create Finite Element from Mesh
    {
        public ggFEConvMeshSS2()
            : base(ggGH.mPref + "MeshConvertFiniteElements", "ggMFE", "Create Structural Finite Elements from mesh")
        { Hidden = true; }

        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        /// <summary>
        /// Releases the element IDs recorded by earlier solves, then clears the list before the
        /// base cleanup.
        /// </summary>
        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseFE(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Prop", "P", "Struct 2D Property", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Structure Model Finite Elements", "E", "Structural Model FE", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Structure Model Nodes", "N", "Structural Model Nodes", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Mesh gmesh = null;
            GH_String stProp = new GH_String();
            if (DA.GetData(0, ref stProp))
            {
                // Only the mesh follows the property here, so index goes no further than 1.
                int index = 1;
                if (DA.GetData(index++, ref gmesh))
                {
                    List<IStructNode> lstNodes = null;
                    double tol = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance; //ModelAbsoluteTolerance MAKE SURE THIS DON"T CHANGE!!
                    List<IStructFiniteElement> lstFE = ggGHUtil.MeshGenFE(stProp.Value, gmesh.Value, tol, out lstNodes, true);

                    // Null elements are dropped, and only the IDs of the elements kept are
                    // recorded for release.
                    List<GH_FiniteElem> lstFinalFE = new List<GH_FiniteElem>(lstFE.Count);
                    for (int i = 0; i < lstFE.Count; i++)
                    {
                        IStructFiniteElement FE = lstFE[i];
                        if (FE != null)
                        {
                            mExistData.Add(FE.ID);
                            lstFinalFE.Add(new GH_FiniteElem(FE));
                        }
                    }
                    DA.SetDataList(0, lstFinalFE);

                    // All generated nodes go to output 1 unfiltered; their IDs are not tracked.
                    List<GH_Node> lstFinalNodes = new List<GH_Node>(lstNodes.Count);
                    for (int i = 0; i < lstNodes.Count; i++)
                        lstFinalNodes.Add(new GH_Node(lstNodes[i]));
                    DA.SetDataList(1, lstFinalNodes);
                }
            }
        }
    
        public override Guid ComponentGuid
        { get { return new Guid("{F22AEA9D-3F5D-4799-84D9-EC5C053DE46C}"); } }

        protected override System.Drawing.Bitmap Icon { get { return ggGH.mGenFE; } }
    }
    /// <summary>
    /// Reads orientation planes for existing elements; it allocates nothing, so it has no ClearData
    /// release.
    /// </summary>
    public class ggElementOrientation : ggGHCompStructureAttribute
    {
        public ggElementOrientation()
            : base(ggGH.mPref + "Element Orientation", "ggEO", "Element Orientations")
        { }

        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Elements", "E", "Elements", GH_ParamAccess.list);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.Register_PlaneParam("Orientation Planes", "P", "Orientation Planes"); //plane origin located at first specified node
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<GH_FiniteElem> lstInput = new List<GH_FiniteElem>();
            // If the list input cannot be read, no planes are produced.
            if (DA.GetDataList(0, lstInput))
            {
                List<int> lstID = new List<int>(lstInput.Count);
                // Only the element IDs go to ggGHUtil.getOrientations; each input is read as
                // GH_FiniteElem through Value.ID.
                for (int i = 0; i < lstInput.Count; i++)
                    lstID.Add(lstInput[i].Value.ID);

                List<Plane> lstPlane = ggGHUtil.getOrientations(lstID);
                // The output is sized by the number of planes returned, not by the number of input
                // elements.
                List<GH_Plane> lstFinalPlane = new List<GH_Plane>(lstPlane.Count);
                for (int i = 0; i < lstPlane.Count; i++)
                    lstFinalPlane.Add(new GH_Plane(lstPlane[i]));

                DA.SetDataList(0, lstFinalPlane);
            }
        }

        public override Guid ComponentGuid
        { get { return new Guid("{26ce782c-f903-4c4b-9122-f128bd305435}"); } }

        protected override System.Drawing.Bitmap Icon { get { return ggGH.mAddFE; } }
    }

    /// <summary>
    /// Creates one structural local axis from a plane, name and lowest ID, and tracks its ID for
    /// release.
    /// </summary>
    public class ggCreateAxis : ggGHCompStructureElement
    {
        public ggCreateAxis()
            : base(ggGH.mPref + "CreateAxis", "ggAxis", "Create Structural Axis")
        { }

        public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }

        public override void ClearData()
        {
            // Axes are freed with releaseAxis, matching allocateAxis in SolveInstance.
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseAxis(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane Axis", "P", "Plane orientation of local axis", GH_ParamAccess.item);
            pManager.AddTextParameter("Name", "N", "Name of Local Axis", GH_ParamAccess.item, "GH AXIS");
            pManager.AddIntegerParameter("Low ID", "LID", "Lowest Acceptable Identification number", GH_ParamAccess.item, 1);
            // Name and lowest ID may be left unconnected; the plane is required.
            pManager[1].Optional = pManager[2].Optional = true;
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Structure Local Axis", "A", "Structural Model Local Axis", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Plane gplane = null;
            // These locals are seeded with the same defaults as the registered inputs, so a failed
            // read of input 1 or 2 still leaves usable values.
            GH_String stName = new GH_String("GH AXIS");
            GH_Integer giID = new GH_Integer(1);

            if (DA.GetData(0, ref gplane))
            {
                DA.GetData(1, ref stName);
                DA.GetData(2, ref giID);
                // The lowest acceptable ID, name and plane are passed to allocateAxis; a null
                // result means no output and nothing recorded.
                IStructAxis axis = ggGHUtil.allocateAxis(giID.Value, stName.Value, gplane.Value);
                if (axis != null)
                {
                    GH_StructAxis finalAXis = new GH_StructAxis(axis);
                    DA.SetData(0, finalAXis);
                    // The ID is recorded only after a successful allocation, so ClearData never
                    // sees an ID from a failed call.
                    mExistData.Add(axis.ID);
                }
            }
        }

        public override Guid ComponentGuid
        { get { return new Guid("{514E5DA1-4391-4590-92F1-27A6F3637F41}"); } }

        protected override System.Drawing.Bitmap Icon { get { return resourceLibrary.Properties.Resources.Axis; } }
    }
    /// <summary>
    /// Creates a named building storey at an elevation and outputs a horizontal plane at that
    /// height.
    /// </summary>
    public class ggCreateBuildingStorey : ggGHCompStructureElement
    {
        public ggCreateBuildingStorey()
            : base(ggGH.mPref + "CreateBuildingStorey", "ggBS", "Create Building Storey")
        { }

        public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name", GH_ParamAccess.item);
            pManager.AddNumberParameter("Elevation", "E", "Elevation", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPlaneParameter("BuildingStorey", "B", "BuildingStorey", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string stName = "";
            // Both name and elevation are required; if either is missing, nothing is allocated.
            if (DA.GetData(0, ref stName))
            {
                double elevation = 0;
                if (DA.GetData(1, ref elevation))
                {
                    // The storey receives the elevation multiplied by GGRhino.mScaleFromCAD, for
                    // example 3 × k for an elevation of 3 and a factor k.
                    IStructObj obj = ggGHUtil.allocateStorey(stName, elevation*GGRhino.mScaleFromCAD);
                    // The plane uses the unscaled elevation: with elevation 3 it lies at z = 3
                    // with the world X and Y axes, whatever the factor k is.
                    DA.SetData(0, new Plane(new Point3d(0, 0, elevation), Vector3d.XAxis, Vector3d.YAxis));
                    // The storey's ID is recorded so ClearData can release it with releaseStorey.
                    mExistData.Add(obj.ID);
                }
            }
        }

        public override void ClearData()
        {
            // Storeys are freed with releaseStorey, the counterpart of allocateStorey.
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseStorey(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }

        public override Guid ComponentGuid
        { get { return new Guid("{E2BB484C-6C98-421E-BF3A-3FAC534F61FC}"); } }

        protected override System.Drawing.Bitmap Icon { get { return DALSALIO.Properties.Resources.SSI_IFC_Building_Storey; } }
    }

    /// <summary>
    /// THIS COMPONENT IS UNFINISHED. SEE GWAEXTRACT
    /// </summary>
    public class ggModelDecompose : ggGHCompStructureAttribute
    {
        public ggModelDecompose()
            : base(ggGH.mPref + "Model Decomponse", "ggMD", "Decompose Existing Model, WARNING WORK IN PROGRESS NOT ALL FIELDS BEING POPULATED")
        { }

        public override GH_Exposure Exposure { get { return GH_Exposure.primary; } }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Active Toggle", "A", "Active Toggle", GH_ParamAccess.item, true);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Model Summary", "Summary", "Model Summary", GH_ParamAccess.tree);
            pManager.AddGeometryParameter("Nodes", "Nodes", "Structural Model Nodes", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Curve Elements", "Curve El", "Curve Elements", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Area Elements", "Area El", "Area Elements", GH_ParamAccess.list);

            pManager.AddGenericParameter("Material", "Materials", "Materials", GH_ParamAccess.list);
            pManager.AddGenericParameter("Section Properties", "SecProps", "Section Properties", GH_ParamAccess.list);
            pManager.AddGenericParameter("Area Properties", "AreaProps", "Area Properties", GH_ParamAccess.list);

            pManager.AddGenericParameter("Load Cases", "LoadCases", "Load Cases", GH_ParamAccess.list);
            pManager.AddGenericParameter("Constraints", "Constraints", "Constraints NOT IMPLEMENTED YET", GH_ParamAccess.list);
            pManager.AddGenericParameter("Lists/Groups", "Lists", "Lists/Groups", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Axis", "Axis", "Axis NOT IMPLEMENTED YET", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Not Implemented yet, contact Sam!");
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            return base.Write(writer);
        }


        public override Guid ComponentGuid
        { get { return new Guid("{08DB920E-5AA7-4E47-8F3A-7CB7EC4B6BA2}"); } }

        protected override System.Drawing.Bitmap Icon { get { return Resources.GWAExtract; } }
    }
}
