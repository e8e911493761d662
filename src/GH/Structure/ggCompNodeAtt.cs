/*
 * Collects an optional name, restraint, spring support, local plane, lowest node ID and merge
 * number into one StructNodeAtts and emits it wrapped in GH_NodeAtts. The result feeds the Atts
 * input of ggCreateOrFindNodeAtts, which reads mLowID, mMerge and mPlane from it when allocating
 * nodes. When this component emits nothing, that component falls back to ID 1, merge 0 and an
 * unset plane.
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
  public class ggNodeAtts : ggGHCompStructureAttribute
  {
    public ggNodeAtts()
      : base(ggGH.mPref + ggCreateOrFindNodeAtts.mType + "Atts", "ggSA", "Create Structural " + ggCreateOrFindNodeAtts.mType + " Attributes")
    { }

    public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Name", "N", "Name of Node", GH_ParamAccess.item, "");
      ggParamNodeRestraint ggRest = new ggParamNodeRestraint();
      // Gives the restraint input a default GH_NodeRestraint as persistent data, so it holds a
      // value without a wire.
      ggRest.SetPersistentData(new GH_NodeRestraint());

      pManager.AddParameter(ggRest, "Restraint", "R", "Restraint", GH_ParamAccess.item);
      pManager.AddGenericParameter("Spring Support", "S", "Spring Support", GH_ParamAccess.item);
      pManager.AddPlaneParameter("Local Axis", "A", "Local Axis", GH_ParamAccess.item, Plane.Unset);
      pManager.AddIntegerParameter("Low Node ID", "NID", "Lowest Acceptable identifaction for Node", GH_ParamAccess.item, 1);
      pManager.AddIntegerParameter("Merge Number", "M", "Merge Number", GH_ParamAccess.item, 0);
      pManager[0].Optional = pManager[1].Optional = pManager[2].Optional = pManager[3].Optional = pManager[4].Optional = pManager[5].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    { pManager.AddGenericParameter("NodeAtts", "A", "Attributes of Node", GH_ParamAccess.item); }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_String ghName = new GH_String("");
      StructNodeAtts outAtt = new StructNodeAtts();
      // Marks whether name, restraint, support or plane produced data. Low ID and merge are judged
      // instead by comparing them with their defaults.
      bool set = false;
      if (DA.GetData(0, ref ghName))
      {
        set = true;
        outAtt.Name = ghName.Value;
      }

      GH_NodeRestraint ghRestr = null;
      if (DA.GetData(1, ref ghRestr))
      {
        set = true;
        outAtt.Restraint = ghRestr.Value;
      }

      GH_NodeSupport ghSProp = null;
      if (DA.GetData(2, ref ghSProp))
      {
        set = true;
        outAtt.SupportStiffness = ghSProp.Value;
      }

      GH_Plane ghPlane = null;
      if (DA.GetData(3, ref ghPlane))
      {
        outAtt.mPlane = ghPlane.Value;
        set = true;
      }

      GH_Integer ghLowID = new GH_Integer(1);
      GH_Integer ghMerge = new GH_Integer(0);
      DA.GetData(4, ref ghLowID);
      outAtt.mLowID = ghLowID.Value;

      DA.GetData(5, ref ghMerge);
      outAtt.mMerge = ghMerge.Value;

      // Output is produced only when something was set or low ID or merge left its default. For
      // example, nothing set with ID 1 and merge 0 gives no output, while ID 5 emits attributes
      // with mLowID 5.
      if (set || outAtt.mLowID != 1 || outAtt.mMerge != 0)
        DA.SetData(0, new GH_NodeAtts(outAtt));
    }

    public override bool Write(GH_IO.Serialization.GH_IWriter writer)
    { return base.Write(writer); }

    public override Guid ComponentGuid { get { return new Guid("{7A9EB7A0-0AE6-4C88-A95F-786749B90E46}"); } }

    protected override System.Drawing.Bitmap Icon { get { return ggGH.mNodeAtt; } }
  }
}
