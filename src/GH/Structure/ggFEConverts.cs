/*
 * Two Grasshopper components turn a Rhino mesh into structural finite elements and their nodes
 * through ggGHUtil.MeshGenFE. ggFEConvMesh takes a list of 2D properties, optional orientation
 * vectors and rotation angles, and an options object such as ggFEGenOptions produces; it also
 * outputs a mesh of faces that failed shape checks. ggFEConvMeshSS is a hidden single-property
 * form that takes a property name, a tolerance and a quad flag directly. Both record each created
 * element ID in mExistData, so ClearData can pass them to ggGHUtil.releaseFE before the next
 * solve.
 */
namespace DALSALIO.GH.Structure
{
    using System;
    using System.Collections.Generic;
    using DALSALIO.DALSALIORhino;
    using DALSALIO.Structure;
    using DALSALIO.Structure.Elements;
    using Grasshopper.Kernel.Types;
    using Rhino.Geometry;
    #region [Class] ggFEConvMesh
    public class ggFEConvMesh : ggGHCompStructureElement
    {
        /// <summary>
        /// Setting Hidden turns off the viewport preview of this component's geometry outputs.
        /// </summary>
        public ggFEConvMesh() : base(ggGH.mPref + "MeshConvertFiniteElements",
                                       "ggMFE",
                                       "Create Structural Finite Elements from mesh") { base.Hidden = true; }
        public override Grasshopper.Kernel.GH_Exposure Exposure { get { return Grasshopper.Kernel.GH_Exposure.quinary; } }
        /// <summary>
        /// Releases every element from earlier solves before emptying the list, so no recorded ID
        /// is dropped without reaching releaseFE.
        /// </summary>
        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; i++)
            {
                ggGHUtil.releaseFE(mExistData[i]);
            }
            mExistData.Clear();
            base.ClearData();
        }

        /// <summary>
        /// paramIndex starts at 2 because Prop and Mesh, registered at 0 and 1, stay required; each
        /// later registration marks its own index optional and advances it, giving 2 Orientation, 3
        /// Angle, 4 Options.
        /// </summary>
        protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
        {

            pManager.AddGenericParameter("Prop", "P", "Struct 2D Property", Grasshopper.Kernel.GH_ParamAccess.list);
            int paramIndex = 2;

            pManager.AddMeshParameter("Mesh", "M", "Mesh", Grasshopper.Kernel.GH_ParamAccess.item);

            pManager.AddVectorParameter("Orientation", "O", "Orientation Vectors for local axis",
                       Grasshopper.Kernel.GH_ParamAccess.list); pManager[paramIndex++].Optional = true;
            pManager.AddNumberParameter("Angle", "A", "Local axis rotation angle in DEGREES",
                                        Grasshopper.Kernel.GH_ParamAccess.list, 0); pManager[paramIndex++].Optional = true;

            pManager.AddGenericParameter("Options", "O", "Finite Element generation Options", Grasshopper.Kernel.GH_ParamAccess.item); pManager[paramIndex++].Optional = true;
        }
        /// <summary>
        /// Outputs: 0 elements, 1 nodes, 2 mesh of faces that failed shape checks.
        /// </summary>
        protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Structure Model Areas", "A", "Structural Model Areas", Grasshopper.Kernel.GH_ParamAccess.list);
            pManager.AddGeometryParameter("Structure Model Nodes", "N", "Structural Model Nodes", Grasshopper.Kernel.GH_ParamAccess.list);
            pManager.Register_MeshParam("Mesh identifying faces breaching shape checks", "M", "Mesh identifying faces breaching shape checks");
        }
        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            GH_Mesh tmpStructM = null;
            List<GH_Struct2dProp> mp2dProps = new List<GH_Struct2dProp>();
            // An empty property list, or any entry without a value, stops the solve with an error,
            // so propIDs ends up with exactly one ID per input property, in input order.
            if (DA.GetDataList(0, mp2dProps))
            {
                List<int> propIDs = new List<int>(mp2dProps.Count);
                if (mp2dProps.Count < 1)
                {
                    AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Error, "At least one valid property must be agggned");
                    return;
                }
                for (int ip = 0; ip < mp2dProps.Count; ip++)
                {
                    if (mp2dProps[ip].Value == null)
                    {
                        AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Error, "At least one valid property must be agggned");
                        return;
                    }
                    else propIDs.Add(mp2dProps[ip].Value.ID);

                }
                int dataIndex = 1;
                // propIndex is fixed at 1 and is passed to MeshGenFE alongside propIDs.
                GH_Integer propIndex = new GH_Integer(1);
                if (DA.GetData(dataIndex++, ref tmpStructM))
                {
                    List<GH_Vector> orientVec = new List<GH_Vector>();
                    // Orientation and angle inputs are unwrapped to plain lists. With no
                    // orientation input oVec stays empty, while the registered angle default
                    // yields a single entry of 0.
                    DA.GetDataList(dataIndex++, orientVec);
                    List<Vector3d> oVec = new List<Vector3d>(orientVec.Count);
                    for (int iv = 0; iv < orientVec.Count; iv++) { oVec.Add(orientVec[iv].Value); }

                    List<GH_Number> angleRot = new List<GH_Number>();
                    DA.GetDataList(dataIndex++, angleRot);
                    List<double> rot = new List<double>(angleRot.Count);
                    for (int ir = 0; ir < angleRot.Count; ir++) { rot.Add(angleRot[ir].Value); }

                    // A default-constructed FiniteElementOptions is used unless an options object
                    // is supplied.
                    FiniteElementOptions options = new FiniteElementOptions();
                    GH_FiniteElemOptions nOptions = new GH_FiniteElemOptions();
                    if (DA.GetData(dataIndex++, ref nOptions))
                    {
                        options = nOptions.Value;
                    }
                    List<IStructNode> myNodes = new List<IStructNode>();
                    Mesh mFailedFaces = new Mesh();
                    // A negative option tolerance selects the Rhino document's absolute tolerance,
                    // which is already in model units; otherwise the option holds metres and is
                    // scaled to model units. For example, 0.01 m with mScaleToCAD at 1000 gives
                    // 10.
                    double tolerance = options.mToleranceMetre < 0.0 ? Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance : options.mToleranceMetre * GGRhino.mScaleToCAD;
                    // The options supply mLowNode, mLowElem and mCorrection; oVec and rot go in
                    // unchanged. The created nodes come back through myNodes and the failing faces
                    // through mFailedFaces.
                    List<IStructFiniteElement> mRet = ggGHUtil.MeshGenFE(propIDs, propIndex.Value, tmpStructM.Value,
                                              options.mLowNode, options.mLowElem, tolerance, out myNodes, options.mCorrection,
                                              oVec, rot, null, false, out mFailedFaces);

                    List<GH_FiniteElem> finalRet = new List<GH_FiniteElem>(mRet.Count);
                    for (int iStr = 0; iStr < mRet.Count; iStr++)
                    {
                        IStructFiniteElement tmpElem = mRet[iStr];
                        // Null entries are skipped, so the output can be shorter than mRet, and
                        // only non-null elements are recorded for release.
                        if (tmpElem != null)
                        {
                            mExistData.Add(tmpElem.ID);
                            finalRet.Add(new GH_FiniteElem(tmpElem));
                        }

                    }
                    DA.SetDataList(0, finalRet);
                    // Nodes are wrapped for output but not recorded in mExistData; only element
                    // IDs are released by ClearData.
                    List<GH_Node> tmpN = new List<GH_Node>(myNodes.Count);
                    for (int iN = 0; iN < myNodes.Count; iN++) { tmpN.Add(new GH_Node(myNodes[iN])); }
                    DA.SetDataList(1, tmpN);
                    // Output 2 is left empty when MeshGenFE returns no failed-face mesh.
                    if (mFailedFaces != null)
                    {
                        DA.SetData(2, new GH_Mesh(mFailedFaces));
                    }
                }
            }
        }
        /// <summary>
        /// Fixed identity Grasshopper uses to match saved instances of this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{3678d7be-cc5b-48d5-b628-e7089e765249}");
        protected override System.Drawing.Bitmap Icon => ggGH.mGenFE;
    }
    #endregion
    #region [Class] MeshConvertSingleProp
    public class ggFEConvMeshSS : ggGHCompStructureElement
    {
        /// <summary>
        /// Uses the same name and nickname as ggFEConvMesh, so only the GUID tells the two apart in
        /// saved documents.
        /// </summary>
        public ggFEConvMeshSS() : base(ggGH.mPref + "MeshConvertFiniteElements",
                                       "ggMFE",
                                       "Create Structural Finite Elements from mesh") { base.Hidden = true; }
        public override Grasshopper.Kernel.GH_Exposure Exposure { get { return Grasshopper.Kernel.GH_Exposure.hidden; } }
        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; i++)
            {
                ggGHUtil.releaseFE(mExistData[i]);
            }
            mExistData.Clear();
            base.ClearData();
        }

        /// <summary>
        /// Inputs: 0 property name, 1 mesh, 2 tolerance defaulting to -1, 3 quad flag defaulting to
        /// true; with those defaults only the property and mesh need to be wired.
        /// </summary>
        protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Prop", "P", "Struct 2D Property", Grasshopper.Kernel.GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh", "M", "Mesh", Grasshopper.Kernel.GH_ParamAccess.item);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance for locating nodes, negative denotes use Rhino Plugin value", Grasshopper.Kernel.GH_ParamAccess.item, -1.0);
            pManager.AddBooleanParameter("Quads", "Q", "Ignore Quads with warping or aspect ratios, set to False if you wish to ignore, particularly for membrane form finding", Grasshopper.Kernel.GH_ParamAccess.item, true);
        }
        protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Structure Model Finite Elements", "E", "Structural Model FE", Grasshopper.Kernel.GH_ParamAccess.list);
            pManager.AddGeometryParameter("Structure Model Nodes", "N", "Structural Model Nodes", Grasshopper.Kernel.GH_ParamAccess.list);
        }
        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            GH_Mesh tmpStructM = null;
            GH_String tmpProp2D = new GH_String();
            // The property is read as a string name, not as a property object; without it the
            // solve produces no output.
            if (DA.GetData(0, ref tmpProp2D))
            {
                int dataIndex = 1;
                GH_Integer mOrientType = new GH_Integer(1);
                if (DA.GetData(dataIndex++, ref tmpStructM))
                {
                    GH_Number mTolerance = null;
                    DA.GetData(dataIndex++, ref mTolerance);
                    GH_Boolean mQuads = null;
                    DA.GetData(dataIndex++, ref mQuads);
                    List<IStructNode> myNodes = null;
                    GH_Boolean mMerge = new GH_Boolean(false);


                    // A negative value falls back to the Rhino document tolerance; unlike
                    // ggFEConvMesh, a positive value is used as given in model units, with no
                    // metre scaling.
                    double tolerance = mTolerance.Value < 0.0 ? Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance : mTolerance.Value;
                    // This overload takes the property name, mesh, tolerance and quad flag only;
                    // no orientation, angle or failed-face data are involved.
                    List<IStructFiniteElement> mRet = ggGHUtil.MeshGenFE(tmpProp2D.Value, tmpStructM.Value,
                                              tolerance, out myNodes, mQuads.Value);

                    // Null elements are dropped, and only the non-null ones are recorded for
                    // release by ClearData.
                    List<GH_FiniteElem> finalRet = new List<GH_FiniteElem>(mRet.Count);
                    for (int iStr = 0; iStr < mRet.Count; iStr++)
                    {
                        IStructFiniteElement tmpElem = mRet[iStr];
                        if (tmpElem != null)
                        {
                            mExistData.Add(tmpElem.ID);
                            finalRet.Add(new GH_FiniteElem(tmpElem));
                        }

                    }
                    DA.SetDataList(0, finalRet);
                    // Every returned node is wrapped for output 1.
                    List<GH_Node> tmpN = new List<GH_Node>(myNodes.Count);
                    for (int iN = 0; iN < myNodes.Count; iN++) { tmpN.Add(new GH_Node(myNodes[iN])); }
                    DA.SetDataList(1, tmpN);
                }
            }
        }
        /// <summary>
        /// Fixed identity Grasshopper uses to match saved instances of this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{78FD1289-B2D6-4492-9D02-17518FDCD0FA}");
        protected override System.Drawing.Bitmap Icon => ggGH.mGenFE;
    }
    #endregion
}
