/*
 * Wraps node restraint and support data as Grasshopper values and defines the plain StructNodeAtts
 * holder they go with. GH_NodeRestraint is the only one that saves itself. Its ToString encodes
 * the six degrees of freedom as a six-letter R/F string, Write stores that string, and Read feeds
 * the stored text back through Parse. GH_NodeSupport and GH_NodeAtts only wrap their values, and
 * GH_NodeAtts reports success on save and load without storing anything.
 */
using System.Text;

using Grasshopper.Kernel.Types;
using Grasshopper.Kernel;

using DALSALIO.Structure;
using DALSALIO.Structure.StructLoads;
using DALSALIO.Structure.StructLists;

namespace DALSALIO.GH.Structure
{
  public class GH_NodeRestraint : GH_Goo<StructNodeRestraint>
  {
    public GH_NodeRestraint()
    {
      Value = new StructNodeRestraint();
    }
    internal GH_NodeRestraint(StructNodeRestraint r)
      : base(r)
    {

    }

    internal GH_NodeRestraint(GH_NodeRestraint restr)
      : base(restr)
    { }

    public GH_NodeRestraint DuplicateNodeRestraint()
    {
      return new GH_NodeRestraint(this);
    }

    /// <summary>
    /// Reads a six-character code in the order X, Y, Z, XX, YY, ZZ, and marks a degree restrained
    /// only for an uppercase 'R'. Any other character leaves that field as new
    /// StructNodeRestraint() set it, so "RRRFFF" restrains the three translations only. A null
    /// string or one of any other length, such as "RRR", yields a new default restraint.
    /// </summary>
    internal StructNodeRestraint Parse(string str)
    {
      if (str == null || str.Length != 6)
        return new StructNodeRestraint();

      StructNodeRestraint rst = new StructNodeRestraint();
      if (str[0] == 'R') rst.X = true;
      if (str[1] == 'R') rst.Y = true;
      if (str[2] == 'R') rst.Z = true;

      if (str[3] == 'R') rst.XX = true;
      if (str[4] == 'R') rst.YY = true;
      if (str[5] == 'R') rst.ZZ = true;

      return rst;
    }

    /// <summary>
    /// Produces the same six-letter order that Parse reads, with 'R' for true and 'F' for false, so
    /// Write and Read round-trip; X and ZZ true gives "RFFFFR".
    /// </summary>
    public override string ToString()
    {
      return (Value.X ? "R" : "F") + (Value.Y ? "R" : "F") + (Value.Z ? "R" : "F") +
        (Value.XX ? "R" : "F") + (Value.YY ? "R" : "F") + (Value.ZZ ? "R" : "F");
    }

    public override IGH_Goo Duplicate()
    {
      return DuplicateNodeRestraint();
    }

    public override bool IsValid
    {
      get { return true; }
    }

    public override string TypeDescription
    {
      get { return "Structural Node Restraint"; }
    }
    public override string TypeName
    {
      get { return "StrNodeRstrnt"; }
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader)
    {
      GH_IO.Serialization.GH_IReader chunk = reader.FindChunk("ReferenceData");

      // A missing chunk returns false and leaves Value unchanged. A present chunk always returns
      // true, even when the stored text has the wrong length and Parse falls back to a default.
      if (chunk != null)
      {
        string read = chunk.GetString("NodeRestraint");
        Value = Parse(read);

        return true;
      }

      return false;
    }
    public override bool Write(GH_IO.Serialization.GH_IWriter writer)
    {
      GH_IO.Serialization.GH_IWriter chunk = writer.CreateChunk("ReferenceData");
      chunk.SetString("NodeRestraint", ToString());

      return true;
    }
  }

  public class GH_NodeSupport : GH_Goo<StructNodeSupport>
  {
    public GH_NodeSupport()
    {
      Value = new StructNodeSupport();
    }

    public GH_NodeSupport(StructNodeSupport sprt)
      : base(sprt)
    {
    }

    public GH_NodeSupport(GH_NodeSupport sprt)
      : base(sprt)
    {
    }

    public override string ToString()
    {
      // Lists the six stiffness values after "Support ", separated by single spaces, each in its
      // type's default ToString format.
      return "Support " + Value.X.ToString() + " " + Value.Y.ToString() + " " + Value.Z.ToString() + " " +
        Value.XX.ToString() + " " + Value.YY.ToString() + " " + Value.ZZ.ToString();
    }

    public GH_NodeSupport DuplicateNodeSupport() { return new GH_NodeSupport(this); }
    public override bool IsValid { get { return true; } }
    public override IGH_Goo Duplicate() { return DuplicateNodeSupport(); }
    public override string TypeDescription { get { return "Structural Node Support"; } }
    public override string TypeName { get { return "StrNdSpprts"; } }
  }

  /// <summary>
  /// Holds node settings behind IStructNodeAtts; each field keeps its initial value until it is
  /// assigned, with mLowID starting at 1 and mPlane at Plane.Unset.
  /// </summary>
  public class StructNodeAtts : IStructNodeAtts
  {
    public System.Drawing.Color Color { get { return mCol; } set { mCol = value; } }
    internal int mAxis;
    public int ConstraintAxis { get { return mAxis; } set { mAxis = value; } }
    public string Name { get { return mName; } set { mName = value; } }
    public StructNodeRestraint Restraint { get { return mRestraint; } set { mRestraint = value; } }
    public StructNodeSupport SupportStiffness { get { return mSpringStiff; } set { mSpringStiff = value; } }

    private System.Drawing.Color mCol = new System.Drawing.Color();
    private string mName = "";
    private StructNodeRestraint mRestraint;
    private StructNodeSupport mSpringStiff;
    internal int mLowID = 1;
    internal int mMerge;
    internal Rhino.Geometry.Plane mPlane = Rhino.Geometry.Plane.Unset;

    public StructNodeAtts() { }
  }

  public class GH_NodeAtts : GH_Goo<StructNodeAtts>
  {
    public GH_NodeAtts()
    {
      Value = new StructNodeAtts();
    }

    public GH_NodeAtts(GH_NodeAtts na)
      : base(na)
    {
    }

    public GH_NodeAtts(StructNodeAtts na)
      : base(na)
    {

    }

    public override string ToString()
    {
      return "MelmeBex Node Atts";
    }

    public GH_NodeAtts DuplicateNodeAtts() { return new GH_NodeAtts(this); }
    public override IGH_Goo Duplicate() { return DuplicateNodeAtts(); }
    public override bool IsValid { get { return true; } }
    public override string TypeDescription { get { return "Structural Node Attributes"; } }
    public override string TypeName { get { return "StrNodeAtts"; } }

    /// <summary>
    /// Read and Write both do nothing and report success, so node attributes are not stored and a
    /// reloaded instance keeps what the constructor set.
    /// </summary>
    public override bool Read(GH_IO.Serialization.GH_IReader reader)
    {
      return true;
    }
    public override bool Write(GH_IO.Serialization.GH_IWriter writer)
    {
      return true;
    }
  }

}
