/*
 * Grasshopper component that builds one structural area element from a 2D property and three or
 * four corners, each given as a node ID, a node object or a point. SolveInstance reads the
 * property name, then the corners in order, and stops without output if any supplied input cannot
 * be read or converted. It hands everything to ggGHUtil.allocateFE. The IDs of every element
 * created are kept in mExistData so that ClearData can pass them to ggGHUtil.releaseFE before the
 * component is solved again.
 */
namespace DALSALIO.GH.Structure
{
    using System;
    using System.Collections.Generic;
    using DALSALIO.Structure.Elements;
    using Grasshopper.Kernel;
    using Grasshopper.Kernel.Types;
    using Rhino.Geometry;
    #region [Class] ggCreateFE
    public class ggCreateFE : ggGHCompStructureElement
    {
        public ggCreateFE()
          : base(ggGH.mPref + "CreateArea", "ggA", "Create Structural Area from points")
        {
        }
        #region [Properties]
        /// <summary>
        /// quinary places the component in the fifth group of its toolbar panel.
        /// </summary>
        public override Grasshopper.Kernel.GH_Exposure Exposure
        { get { return Grasshopper.Kernel.GH_Exposure.quinary; } }
        #endregion
        #region [Methods]
        /// <summary>
        /// Releases the elements created by earlier solves before emptying the list, so no ID
        /// recorded here is lost before it reaches releaseFE; the base call then clears the
        /// outputs.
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
        #endregion
        /// <summary>
        /// Registration order fixes the indexes SolveInstance reads: 0 property, 1 to 4 corners, 5
        /// angle, 6 quad flag.
        /// </summary>
        protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Prop", "P", "Struct 2D Property", Grasshopper.Kernel.GH_ParamAccess.item);
            pManager.AddGenericParameter("Node", "N1", "First Node or Point", Grasshopper.Kernel.GH_ParamAccess.item);
            pManager.AddGenericParameter("Node 2", "N2", "Second Node or Point", Grasshopper.Kernel.GH_ParamAccess.item);
            pManager.AddGenericParameter("Node 3", "N3", "Third Node or Point", Grasshopper.Kernel.GH_ParamAccess.item);
            pManager.AddGenericParameter("Node 4", "N4", "Fourth Node or Point", Grasshopper.Kernel.GH_ParamAccess.item);
            pManager.AddNumberParameter("Angle", "A", "Axis orientation Angle (Degrees)", Grasshopper.Kernel.GH_ParamAccess.item, 0.0);
            pManager.AddBooleanParameter("Quad", "Q", "Split non-compliant Quad Elements", Grasshopper.Kernel.GH_ParamAccess.item, true);
            // Only the angle and N4 are optional, so N4 may be left empty, while the property and
            // N1 to N3 must be present for any output; Quad is not marked optional but has a
            // default of true.
            pManager[5].Optional = true;
            pManager[4].Optional = true;
        }
        protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Structure Area", "A", "Structural Area", Grasshopper.Kernel.GH_ParamAccess.item);
        }
        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            IGH_Goo tmpProp = null;
            // Without a property the solve ends with no output.
            if (DA.GetData(0, ref tmpProp))
            {
                string tmpName = "";
                // The property may be a property object, whose Name is used, or anything that
                // casts to a string, taken as the name; any other type ends the solve with no
                // output.
                GH_Struct2dProp tmp2d = tmpProp as GH_Struct2dProp;
                if (tmp2d != null) { tmpName = tmp2d.Value.Name; }
                else
                {
                    GH_String tmpString = new GH_String("");
                    if (!(tmpProp.CastTo<GH_String>(out tmpString))) return;
                    tmpName = tmpString.Value;
                }
                int dataIndex = 1;
                IGH_Goo tmpNode = null;
                IGH_Goo tmpNode2 = null;
                IGH_Goo tmpNode3 = null;
                IGH_Goo tmpNode4 = null;
                Point3d tmpPt = Point3d.Unset;
                Point3d tmpPt2 = Point3d.Unset;
                Point3d tmpPt3 = Point3d.Unset;
                Point3d tmpPt4 = Point3d.Unset;
                // Each corner slot carries either an ID or a point: a slot given an integer or
                // node keeps Point3d.Unset, and a slot given a point keeps its negative default ID
                // (-1 to -4 for slots one to four).
                int nID = -1;
                int nID2 = -2;
                int nID3 = -3;
                int nID4 = -4;
                // pointX is shared scratch space; each successful conversion overwrites it and is
                // copied at once into its own slot.
                Point3d pointX = new Point3d();
                // dataIndex++ advances even when a fetch fails, so after the corners it reaches 5
                // whether or not N4 was given; each later corner is read only after the previous
                // one succeeded, so a missing N2 or N3 ends the solve with no output.
                if (DA.GetData(dataIndex++, ref tmpNode))
                {
                    // Integers and nodes are checked before any point conversion is tried, so an
                    // integer is always taken as a node ID and never as a point.
                    if (tmpNode is GH_Integer)
                    { nID = ((GH_Integer)tmpNode).Value; }
                    else if (tmpNode is GH_Node)
                    { nID = ((GH_Node)tmpNode).Value.ID; }
                    else if (!(GH_Convert.ToPoint3d(tmpNode, ref pointX, GH_Conversion.Both))) return;
                    else tmpPt = pointX;
                    if (DA.GetData(dataIndex++, ref tmpNode2))
                    {
                        if (tmpNode2 is GH_Integer)
                        { nID2 = ((GH_Integer)tmpNode2).Value; }
                        else if (tmpNode2 is GH_Node)
                        { nID2 = ((GH_Node)tmpNode2).Value.ID; }
                        else if (!(GH_Convert.ToPoint3d_Primary(tmpNode2, ref pointX) || GH_Convert.ToPoint3d_Secondary(tmpNode2, ref pointX))) return;
                        else tmpPt2 = pointX;
                        if (DA.GetData(dataIndex++, ref tmpNode3))
                        {
                            if (tmpNode3 is GH_Integer)
                            { nID3 = ((GH_Integer)tmpNode3).Value; }
                            else if (tmpNode3 is GH_Node)
                            { nID3 = ((GH_Node)tmpNode3).Value.ID; }
                            else if (!(GH_Convert.ToPoint3d_Primary(tmpNode3, ref pointX) || GH_Convert.ToPoint3d_Secondary(tmpNode3, ref pointX))) return;
                            else tmpPt3 = pointX;
                            // A missing N4 does not stop the solve: nID4 stays -4, tmpPt4 stays
                            // unset, and allocateFE is still called with them.
                            if (DA.GetData(dataIndex++, ref tmpNode4))
                            {
                                if (tmpNode4 is GH_Integer)
                                { nID4 = ((GH_Integer)tmpNode4).Value; }
                                else if (tmpNode4 is GH_Node)
                                { nID4 = ((GH_Node)tmpNode4).Value.ID; }
                                else if (!(GH_Convert.ToPoint3d_Primary(tmpNode4, ref pointX) || GH_Convert.ToPoint3d_Secondary(tmpNode4, ref pointX))) return;
                                else tmpPt4 = pointX;
                            }
                            #region [IO]
                            GH_Number mAngle = null;
                            // Falls back to 0 when the angle cannot be read; the value goes to
                            // allocateFE in degrees as entered.
                            if (!(DA.GetData(dataIndex++, ref mAngle))) mAngle = new GH_Number(0);

                            // outerRegion is never changed, so allocateFE always receives false
                            // for it; splitQuad stays true if the flag cannot be read.
                            GH_Boolean outerRegion = new GH_Boolean(false);
                            GH_Boolean splitQuad = new GH_Boolean(true);
                            DA.GetData(dataIndex++, ref splitQuad);
                            #endregion
                            IStructFiniteElement outFE = null;
                            // allocateFE can hand back a second element through outFE; when tmpFE
                            // is null nothing is output and nothing is recorded for release.
                            IStructFiniteElement tmpFE = ggGHUtil.allocateFE(tmpName, 1, nID, nID2, nID3, nID4,
                                               tmpPt, tmpPt2, tmpPt3, tmpPt4, null,
                                               mAngle.Value,
                                               ref outFE, 1, 1, splitQuad.Value, outerRegion.Value);
                            if (tmpFE != null)
                            {
                                List<GH_FiniteElem> tmpReturn = new List<GH_FiniteElem>();
                                tmpReturn.Add(new GH_FiniteElem(tmpFE));
                                mExistData.Add(tmpFE.ID);
                                // With two elements, both IDs are recorded and the pair goes out
                                // as a list; with one, that element goes out alone.
                                if (outFE != null) { tmpReturn.Add(new GH_FiniteElem(outFE)); mExistData.Add(outFE.ID); DA.SetDataList(0, tmpReturn); }
                                else DA.SetData(0, tmpReturn[0]);
                            }


                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fixed identity that Grasshopper uses to match saved instances of this component, so
        /// changing it breaks documents that already contain it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{a2634cbe-6a04-4f7c-bf13-754bf4fdcc49}");
        protected override System.Drawing.Bitmap Icon => ggGH.mAddFE;
    }
    #endregion
}
