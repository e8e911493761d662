/*
 * Hidden node finder that builds attributes in place for each valid point from a restraint and an
 * optional lowest node ID. It then finds or allocates the node through ggGHUtil.allocateNode with
 * an unset plane, merge 0 and tolerance 0. As in ggCreateOrFindNodeAtts, each returned ID is
 * stored in mExistData and released in ClearData.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Windows.Forms;

using DALSALIO.Forms;
using DALSALIO.Structure;



namespace DALSALIO.GH.Structure
{
  public class ggCreateOrFindNodeAttsSS : ggGHCompStructureElement
  {
    public ggCreateOrFindNodeAttsSS()
      : base(ggGH.mPref + "CreateOrFindNode", "ggNode", "Locate Existing or Create Structural Node")
    { }
    /// <summary>
    /// Hidden exposure keeps it off the toolbar. Documents match it by ComponentGuid, which differs
    /// from that of ggCreateOrFindNodeSS2 even though both share the same name.
    /// </summary>
    public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddPointParameter("Point", "P", "Coordinate of Node", GH_ParamAccess.item);
      ggParamNodeRestraint res = new ggParamNodeRestraint();
      res.SetPersistentData(new GH_NodeRestraint());
      pManager.AddParameter(res, "Node Restraint", "NR", "Node Restraint", GH_ParamAccess.item);
      pManager.AddIntegerParameter("LowNodeID", "NID", "Lowest Acceptable Node ID", GH_ParamAccess.item);
      pManager[2].Optional = true;
      pManager[1].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    { pManager.AddGenericParameter("Node", "N", "Structural Model Node", GH_ParamAccess.item); }

    public override void ClearData()
    {
      for (int i = 0; i < this.mExistData.Count; i++)
        ggGHUtil.releaseNode(this.mExistData[i]);
      this.mExistData.Clear();
      base.ClearData();
    }
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_Point ghPoint = null;
      if (DA.GetData(0, ref ghPoint) && ghPoint.IsValid)
      {
        GH_NodeAtts att = new GH_NodeAtts();
        GH_NodeRestraint ghRestr = new GH_NodeRestraint();
        DA.GetData(1, ref ghRestr);
        att.Value.Restraint = ghRestr.Value;
        // Preset to 1 so an unconnected low ID input still gives 1. For example, an input of 10
        // leads to allocateNode(pt, atts, Plane.Unset, 10, 0, 0, true).
        GH_Integer lowNodeID = new GH_Integer(1);
        DA.GetData(2, ref lowNodeID);
        att.Value.mLowID = lowNodeID.Value;
        if (att != null)
          lowNodeID.Value = att.Value.mLowID;

        IStructNode node = ggGHUtil.allocateNode(ghPoint.Value, att.Value, Plane.Unset, lowNodeID.Value, 0, 0, true);
        GH_Node out_node = new GH_Node(node);

        this.mExistData.Add(out_node.Value.ID);
        DA.SetData(0, out_node);
      }
    }

    public override bool Write(GH_IO.Serialization.GH_IWriter writer)
    {
      return base.Write(writer);
    }

    public override Guid ComponentGuid { get { return new Guid("{E9069BF1-CB37-4877-9DE3-2F06FAAC7A07}"); } }

    protected override System.Drawing.Bitmap Icon { get { return ggGH.mAddNode; } }
  }
}
