/*
 * Packs six optional boolean inputs, X, Y, Z, XX, YY and ZZ, into a StructNodeRestraint and emits
 * it as GH_NodeRestraint. That output goes to the restraint inputs of the node attribute
 * components, and each unconnected input stays false.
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
  /// <summary>
  /// Derives from ggGHCompStructureAttribute like ggNodeAtts. Its output can be wired into the
  /// Restraint input of ggNodeAtts or the Node Restraint input of ggCreateOrFindNodeAttsSS.
  /// </summary>
  public class ggNodeRestraint : ggGHCompStructureAttribute
  {
    public ggNodeRestraint()
      : base(ggGH.mPref + ggCreateOrFindNodeAtts.mType + "Restraint", "ggNR", "Create " + ggCreateOrFindNodeAtts.mType + "Restraint")
    { }

    public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddBooleanParameter("Restraint X", "X", "Restraint X Direction", GH_ParamAccess.item, false);
      pManager.AddBooleanParameter("Restraint Y", "Y", "Restraint Y Direction", GH_ParamAccess.item, false);
      pManager.AddBooleanParameter("Restraint Z", "Z", "Restraint Z Direction", GH_ParamAccess.item, false);
      pManager.AddBooleanParameter("Restraint XX", "XX", "Restraint XX Direction", GH_ParamAccess.item, false);
      pManager.AddBooleanParameter("Restraint YY", "YY", "Restraint YY Direction", GH_ParamAccess.item, false);
      pManager.AddBooleanParameter("Restraint ZZ", "ZZ", "Restraint ZZ Direction", GH_ParamAccess.item, false);
      // Every input is optional with default false, so the component emits a restraint with all
      // six flags false when nothing is wired.
      pManager[0].Optional = pManager[1].Optional = pManager[2].Optional = pManager[3].Optional = pManager[4].Optional = pManager[5].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    { pManager.AddGenericParameter(ggCreateOrFindNodeAtts.mType + " Restraint", "R", ggCreateOrFindNodeAtts.mType + " Restraint", GH_ParamAccess.item); }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Restraint X
      GH_Boolean ghRX = new GH_Boolean(false);
      // Restraint Y
      GH_Boolean ghRY = new GH_Boolean(false);
      // Restraint Z
      GH_Boolean ghRZ = new GH_Boolean(false);
      // Restraint XX
      GH_Boolean ghRXX = new GH_Boolean(false);
      // Restraint YY
      GH_Boolean ghRYY = new GH_Boolean(false);
      // Restraint ZZ
      GH_Boolean ghRZZ = new GH_Boolean(false);

      // Each GetData keeps its preset false when its input yields nothing, so no flag is left
      // null.
      DA.GetData(0, ref ghRX);
      DA.GetData(1, ref ghRY);
      DA.GetData(2, ref ghRZ);
      DA.GetData(3, ref ghRXX);
      DA.GetData(4, ref ghRYY);
      DA.GetData(5, ref ghRZZ);

      // The argument order must match the input order X, Y, Z, XX, YY, ZZ. For example, only Z
      // wired true gives (false, false, true, false, false, false).
      DALSALIO.Structure.StructNodeRestraint outRestraint = new DALSALIO.Structure.StructNodeRestraint(ghRX.Value, ghRY.Value, ghRZ.Value,
                                                                                               ghRXX.Value, ghRYY.Value, ghRZZ.Value);
      DA.SetData(0, new GH_NodeRestraint(outRestraint));
    }

    /// <summary>
    /// Output is a restraint value, not geometry, so baking is switched off.
    /// </summary>
    public override bool IsBakeCapable { get { return false; } }

    public override Guid ComponentGuid { get { return new Guid("{2c546995-9e01-4641-bc31-ac7730635e5c}"); } }

    protected override System.Drawing.Bitmap Icon { get { return ggGH.mNodeRestraint; } }
  }
}
