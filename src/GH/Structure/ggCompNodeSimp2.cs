/*
 * Minimal hidden node finder that calls ggGHUtil.allocateNode for each valid point with no
 * attributes, an unset plane, lowest ID 1, merge 0 and tolerance 0. It stores each returned ID in
 * mExistData so ClearData can release it.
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
  public class ggCreateOrFindNodeSS2 : ggGHCompStructureElement
  {
    public ggCreateOrFindNodeSS2()
      : base(ggGH.mPref + "CreateOrFindNode", "ggNode", "Locate Existing or Create Structural Node")
    { }
    public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }
    protected override void RegisterInputParams(GH_InputParamManager pManager) { pManager.AddPointParameter("Point", "P", "Coordinate of Node", GH_ParamAccess.item); }
    /// <summary>
    /// Unlike the other node components, the output is registered as a geometry parameter rather
    /// than a generic one.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager) { pManager.AddGeometryParameter("Node", "N", "Structural Model Node", GH_ParamAccess.item); }
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_Point ghPoint = null;
      if (DA.GetData(0, ref ghPoint) && ghPoint.IsValid)
      {
        IStructNode node = ggGHUtil.allocateNode(ghPoint.Value, null, Plane.Unset, 1 , 0, 0, true);
        GH_Node out_node = new GH_Node(node);

        this.mExistData.Add(out_node.Value.ID);
        DA.SetData(0, out_node);
      }
    }

    /// <summary>
    /// Releases every ID recorded by SolveInstance before clearing the list and the base data, so
    /// nodes from a previous solution are handed back before recomputation.
    /// </summary>
    public override void ClearData()
    {
      for (int i = 0; i < this.mExistData.Count; i++)
        ggGHUtil.releaseNode(this.mExistData[i]);
      this.mExistData.Clear();
      base.ClearData();
    }

    public override bool Write(GH_IO.Serialization.GH_IWriter writer)
    { return base.Write(writer); }

    public override Guid ComponentGuid { get { return new Guid("{F451D618-E279-4781-A02E-9067DC44DDB2}"); } }

    protected override System.Drawing.Bitmap Icon { get { return ggGH.mAddNode; } }
  }
}
