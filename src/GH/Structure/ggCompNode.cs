/*
 * For each valid input point, finds an existing structural node or allocates a new one through
 * ggGHUtil.allocateNode, passing optional node attributes for the lowest ID, merge number and
 * local plane along with a detection tolerance. Every node ID handed out is stored in mExistData,
 * and ClearData releases each stored ID before the base clear, so IDs from one solution are handed
 * back before the next solution runs.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Linq;
using System.Windows.Forms;

using DALSALIO.Forms;
using DALSALIO.Structure;



namespace DALSALIO.GH.Structure
{
  public class ggCreateOrFindNodeAtts : ggGHCompStructureElement
  {
    /// <summary>
    /// Shared with ggNodeAtts and ggNodeRestraint, which build their names from it, so changing it
    /// renames all three components.
    /// </summary>
    internal static string mType = "Point";
    public ggCreateOrFindNodeAtts()
      : base(ggGH.mPref + "CreateOrFind" + mType, "gg" + mType, "Locate Existing or Create Structural" + mType)
    { }
    public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddPointParameter("Location", "P", "Location of Structural " + mType, GH_ParamAccess.item);
      pManager.AddGenericParameter("Atts", "A", "Attributes of Node", GH_ParamAccess.item);
      pManager[1].Optional = true;
      // This input defaults to 0.0, so the tolerance read in SolveInstance has a value even with
      // nothing connected, and that value goes to allocateNode unchanged.
      pManager.AddNumberParameter("DetectTol", "T", "Tolerance for detection of existing nodes, zero denotes use plugin setting from Rhino document, negative to force Creation", GH_ParamAccess.item, 0.0);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    { pManager.AddGenericParameter("Point", "P", "Structural Model Point", GH_ParamAccess.item); }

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
        GH_NodeAtts ghAtt = null;
        StructNodeAtts att = null;
        // These are the fallbacks when no attributes arrive: lowest ID 1, merge 0 and Plane.Unset
        // below. With only a point and tolerance 0, the call is allocateNode(pt, null,
        // Plane.Unset, 1, 0, 0.0, true).
        int low = 1;
        int merge = 0;
        if (DA.GetData(1, ref ghAtt))
        {
          att = ghAtt.Value;
          low = att.mLowID;
        }

        GH_Number detectTol = null;
        DA.GetData(2, ref detectTol);
        
        Plane p = Plane.Unset;
        if (att != null)
        {
          merge = att.mMerge;
          p = att.mPlane;
        }
        IStructNode node = ggGHUtil.allocateNode(ghPoint.Value, att, p, low, merge, detectTol.Value, true);
        GH_Node out_node = new GH_Node(node);
        this.mExistData.Add(out_node.Value.ID);
        DA.SetData(0, out_node);
      }
    }

    public override Guid ComponentGuid { get { return new Guid("{8FF25F01-6294-45A6-B6F9-8969BCD25A8A}"); } }

    protected override System.Drawing.Bitmap Icon { get { return ggGH.mAddNode; } }
  }
}
