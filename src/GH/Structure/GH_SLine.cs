/*
 * Wraps a structural line as Grasshopper geometry that previews and bakes through its centre-line
 * curve. The constructor caches Value.CentLine in mCentLine, and the bounding boxes, the preview
 * and the curve casts use only that cached curve. Validity, saving, baking and ToString depend on
 * Value being non-null. ClearCaches drops Value but keeps the curve, so a cleared line still draws
 * but no longer bakes or saves.
 */
using System;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI;

using System.Drawing;
using Rhino.Display;
using GH_IO.Serialization;

using Rhino.Geometry;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;


using DALSALIO.Structure;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.GH.Structure
{
  class GH_SLine : GH_GeometricGoo<IStructLine>, Grasshopper.Kernel.IGH_BakeAwareData, Grasshopper.Kernel.IGH_PreviewData
  {
    internal Curve mCentLine;

    internal GH_SLine()
    {
    }

    internal GH_SLine(IStructLine line)
      : base(line)
    {
      // mCentLine stays null when either Value or its CentLine is null, which makes the bounding
      // boxes empty and leaves the preview with nothing to draw.
      if (Value != null)
      {
        Curve curve = Value.CentLine;

        if (curve != null)
          mCentLine = curve;
      }
    }

    /// <summary>
    /// Chains to the IStructLine constructor with the source's Value, so the curve is read again
    /// from that object rather than taken from the source's mCentLine.
    /// </summary>
    internal GH_SLine(GH_SLine beam)
      : this(beam.Value)
    {
    }

    public override BoundingBox GetBoundingBox(Transform xform)
    {
      if (mCentLine != null)
      {
        // Transforms a duplicate so the cached centre line is not moved; passing false asks
        // RhinoCommon for the faster, possibly looser, box.
        Curve dup = mCentLine.DuplicateCurve();
        dup.Transform(xform);

        return dup.GetBoundingBox(false);
      }

      return BoundingBox.Empty;
    }


    /// <summary>
    /// Returns this same instance unchanged, while Transform below returns null.
    /// </summary>
    public override IGH_GeometricGoo Morph(SpaceMorph xMorph)
    {
      return this;
    }

    public override IGH_GeometricGoo DuplicateGeometry()
    {
      return new GH_SLine(this);
    }

    public BoundingBox CalculateBoundingBox()
    {
      return Boundingbox;
    }

    public override IGH_GeometricGoo Transform(Transform xform)
    {
      return null;
    }

    public override bool LoadGeometry()
    {
      return false;
    }

    public override bool LoadGeometry(Rhino.RhinoDoc doc)
    {
      return false;
    }

    public override BoundingBox Boundingbox
    {
      get
      {
        if (mCentLine != null)
          return mCentLine.GetBoundingBox(false);

        return BoundingBox.Empty;
      }
    }

    /// <summary>
    /// Only Value is cleared and mCentLine survives, so IsValid turns false while the box and the
    /// preview still use the old curve.
    /// </summary>
    public override void ClearCaches()
    {
      Value = null;
    }

    public override bool IsGeometryLoaded
    {
      get { return true; }
    }

    public override bool IsReferencedGeometry
    {
      get { return false; }
    }

    public override Guid ReferenceID
    {
      get { return Guid.Empty; }
      set
      { }
    }

    /// <summary>
    /// The conversion result is not used, and the method returns false for every source, so other
    /// data cannot be cast into this type.
    /// </summary>
    public override bool CastFrom(object source)
    {
      GH_Curve ptr = new GH_Curve();

      GH_Convert.ToGHCurve(source, GH_Conversion.Both, ref ptr);

      return false;
    }

    public override bool CastTo<T>(ref T target)
    {
      // As in the node types, targets are tested in order, so object or IGH_Goo receives a
      // GH_Curve; the wrapped curve is null when the line had no centre line.
      if (typeof(T).IsAssignableFrom(GH_TypeLib.t_gh_curve))
      {
        object ptr = new GH_Curve(mCentLine);
        target = (T)ptr;
        return true;
      }
      else if (typeof(T).IsAssignableFrom(GH_TypeLib.t_rc_curve))
      {
        object ptr = mCentLine;
        target = (T)ptr;
        return true;
      }

      target = default(T);
      return false;
    }

    public override IGH_Goo Duplicate()
    {
      return new GH_SLine(this);
    }

    public override bool IsValid
    {
      get { return Value != null; }
    }

    public override string TypeDescription
    {
      get { return "Structural Line"; }
    }

    public override string TypeName
    {
      get { return "StructLine"; }
    }

    public override bool Read(GH_IReader reader)
    {
      return true;
    }

    public override bool Write(GH_IWriter writer)
    {
      // Writes the line's text form in a "ReferenceData" chunk under the key "Beam" only when
      // Value exists, yet returns true either way; Read does not consult the chunk.
      if (IsValid)
      {
        GH_IWriter beamArchive = writer.CreateChunk("ReferenceData");
        beamArchive.SetString("Beam", "" + Value);
      }

      return true;
    }
    
    /// <summary>
    /// Bakes through ggGHUtil.bakeLine and ignores the doc and attribute arguments; an invalid line
    /// returns false with Guid.Empty.
    /// </summary>
    public bool BakeGeometry(Rhino.RhinoDoc doc, Rhino.DocObjects.ObjectAttributes att, out Guid obj_guid)
    {
      if (IsValid)
      {
        obj_guid = ggGHUtil.bakeLine(Value);
        return true;
      }
      else
      {
        obj_guid = Guid.Empty;
        return false;
      }
    }

    public Rhino.Geometry.BoundingBox ClippingBox
    {
      get
      {
        return Boundingbox;
      }
    }

    void Grasshopper.Kernel.IGH_PreviewData.DrawViewportWires(Grasshopper.Kernel.GH_PreviewWireArgs args)
    {
      if (mCentLine != null)
        args.Pipeline.DrawCurve(mCentLine, args.Color, args.Thickness);
    }

    public override string ToString()
    {
      if (!IsValid) return "Invalid Beam";
      return "" + Value;
    }

    void Grasshopper.Kernel.IGH_PreviewData.DrawViewportMeshes(Grasshopper.Kernel.GH_PreviewMeshArgs args)
    {
    }
  }
}
