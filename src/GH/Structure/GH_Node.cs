/*
 * Wraps structural nodes as Grasshopper geometry that can be previewed, baked and cast to points
 * or integer IDs. GH_Node and GH_SPoint each keep a copy of the node position in mPoint alongside
 * the IStructNode in Value. The bounding boxes and the preview read only mPoint, while CastFrom
 * writes a new point into both. BakeGeometry copies mPoint back into Value.Point before handing
 * the node to ggGHUtil.bakeNode. GH_SPoint differs in that it allocates a new node from a GH_Point
 * and attributes, and it casts only to point types; neither class moves under a transform or
 * morph, and Read restores nothing.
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
  class GH_Node: GH_GeometricGoo<IStructNode>, Grasshopper.Kernel.IGH_BakeAwareData, Grasshopper.Kernel.IGH_PreviewData
  {
    /// <summary>
    /// Holds the cached position used by the bounding boxes and the preview; CastFrom and
    /// BakeGeometry keep it in step with Value.Point.
    /// </summary>
    internal Point3d mPoint;

    internal GH_Node()
    {
    }

    /// <summary>
    /// The node comes from ggGHUtil.duplicateNode, but the position is read from the source's
    /// Value.Point rather than from the source's mPoint.
    /// </summary>
    internal GH_Node(GH_Node node)
      : base(ggGHUtil.duplicateNode(node.Value))
    {
      mPoint = node.Value.Point;
    }

    internal GH_Node(IStructNode node)
      : base(node)
    {
      mPoint = node.Point;
    }

    /// <summary>
    /// Point3d is a struct, so transforming cmin leaves mPoint untouched. The box is degenerate
    /// with both corners at the moved point: (1,2,3) shifted by +10 in X gives a box from (11,2,3)
    /// to (11,2,3).
    /// </summary>
    public override BoundingBox GetBoundingBox(Transform xform)
    {
      Point3d cmin = mPoint;
      cmin.Transform(xform);

      BoundingBox bb = new BoundingBox(cmin, cmin);
      // MakeValid orders the corners coordinate by coordinate; with both corners equal it leaves
      // the box as it is.
      bb.MakeValid();

      return bb;
    }

    public override IGH_GeometricGoo DuplicateGeometry()
    {
      return new GH_Node(this);
    }

    public override IGH_GeometricGoo Transform(Transform xform)
    {
      // Callers receive null instead of a moved copy, and Morph below behaves the same way.
      return null;
    }

    public override IGH_GeometricGoo Morph(SpaceMorph xMorph)
    {
      return null;
    }

    /// <summary>
    /// The node is not loaded from a document; both overloads report false and change nothing.
    /// </summary>
    public override bool LoadGeometry()
    {
      return false;
    }

    public override bool LoadGeometry(Rhino.RhinoDoc doc)
    {
      return false;
    }

    public BoundingBox CalculateBoundingBox()
    {
      return Boundingbox;
    }

    /// <summary>
    /// The box is built fresh from mPoint on each call, so it follows any later change to the
    /// cached position.
    /// </summary>
    public override Rhino.Geometry.BoundingBox Boundingbox
    {
      get { return new BoundingBox(mPoint, mPoint); }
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
      // The node is never linked to a document object: the ID is always Guid.Empty and assignments
      // are ignored.
      get { return Guid.Empty; }
      set
      { }
    }
    public override bool CastFrom(object source)
    {
      GH_Point pt = new GH_Point();

      // Accepts anything GH_Convert can turn into a point, trying both primary and secondary
      // conversions, and writes the point into mPoint and Value.Point. When Value is null the cast
      // fails before any conversion, so a node made with the parameterless constructor cannot be
      // filled this way.
      if (Value != null && GH_Convert.ToGHPoint(source, GH_Conversion.Both, ref pt))
      {
        mPoint = pt.Value;
        Value.Point = mPoint;

        return true;
      }

      return false;
    }

    /// <summary>
    /// The branches are tried in order and the first one whose target T can accept the type wins. A
    /// request for object or IGH_Goo therefore yields a GH_Point, and only GH_Integer or int
    /// targets reach the ID branches.
    /// </summary>
    public override bool CastTo<T>(ref T target)
    {
      if (typeof(T).IsAssignableFrom(GH_TypeLib.t_gh_point))
      {
        object ptr = new GH_Point(mPoint);
        target = (T)ptr;
        return true;
      }
      else if (typeof(T).IsAssignableFrom(GH_TypeLib.t_rc_point3d))
      {
        // Boxing the Point3d through object lets it be cast to the generic T.
        object ptr = mPoint;
        target = (T)ptr;
        return true;
      }
      else if (typeof(T).IsAssignableFrom(GH_TypeLib.t_gh_int))
      {
        object ptr = new GH_Integer(Value.ID);
        target = (T)ptr;
        return true;
      }
      else if (typeof(T).IsAssignableFrom(GH_TypeLib.t_int32))
      {
        object ptr = Value.ID;
        target = (T)ptr;
        return true;
      }

      // Any other target type is reset to its default and the cast reports failure.
      target = default(T);
      return false;
    }

    public override IGH_Goo Duplicate()
    {
      return new GH_Node(this);
    }

    public override bool IsValid
    {
      get { return true; }
    }

    public override string TypeDescription
    {
      get { return "Structural Node"; }
    }

    public override string TypeName
    {
      get { return "Node"; }
    }

    /// <summary>
    /// Nothing is read back from the archive; the method reports success and leaves Value as it
    /// was.
    /// </summary>
    public override bool Read(GH_IReader reader)
    {
      return true;
    }

    public override bool Write(GH_IWriter writer)
    {
      // Stores the node's text form in a "ReferenceData" chunk under the key "NODE"; Read does not
      // consult it.
      GH_IWriter nodeArchive = writer.CreateChunk("ReferenceData");
      nodeArchive.SetString("NODE", Value.ToString());
      return true;
    }

    /// <summary>
    /// Syncs Value.Point from mPoint first so the baked node sits at the cached position. The
    /// returned ID comes from ggGHUtil.bakeNode, and the document and attribute arguments are not
    /// used.
    /// </summary>
    public bool BakeGeometry(Rhino.RhinoDoc doc, Rhino.DocObjects.ObjectAttributes att, out Guid obj_guid)
    {
      Value.Point = mPoint;
      obj_guid = ggGHUtil.bakeNode(Value);

      return true;
    }

    public Rhino.Geometry.BoundingBox ClippingBox
    {
      get
      {
        return Boundingbox;
      }
    }
    
    public override string ToString()
    {
      // Concatenating with "" converts Value through its own ToString.
      if (Value == null) return "Null Node";
      return "" + Value;
    }

    void Grasshopper.Kernel.IGH_PreviewData.DrawViewportMeshes(Grasshopper.Kernel.GH_PreviewMeshArgs args)
    {
    }

    /// <summary>
    /// Draws the node as a round point of size 5 in the preview colour; the mesh pass draws
    /// nothing.
    /// </summary>
    void Grasshopper.Kernel.IGH_PreviewData.DrawViewportWires(Grasshopper.Kernel.GH_PreviewWireArgs args)
    {
      args.Pipeline.DrawPoint(mPoint, Rhino.Display.PointStyle.RoundSimple, 5, args.Color);
    }
  }

  class GH_SPoint : GH_GeometricGoo<IStructNode>, Grasshopper.Kernel.IGH_BakeAwareData, Grasshopper.Kernel.IGH_PreviewData
  {
    /// <summary>
    /// Starts at the origin, and that is what remains when the constructor is given an invalid
    /// point.
    /// </summary>
    internal Point3d mPoint = new Point3d();

    internal GH_SPoint()
    {
    }

    /// <summary>
    /// A node is allocated through ggGHUtil.allocatePoint with the given attributes, lowID and a
    /// final argument of 0 before validity is checked. mPoint is taken from pt only when
    /// pt.IsValid.
    /// </summary>
    internal GH_SPoint(GH_Point pt, IStructNodeAtts atts, int lowID)
      : base(ggGHUtil.allocatePoint(pt.Value, atts, lowID, 0))
    {
      if (pt.IsValid)
        mPoint = pt.Value;
    }

    internal GH_SPoint(GH_SPoint node)
      : base(ggGHUtil.duplicateNode(node.Value))
    {
      // Copies the source's cached position as it is, rather than reading it from Value.
      mPoint = node.mPoint;
    }

    public override BoundingBox GetBoundingBox(Transform xform)
    {
      Point3d cmin = mPoint;
      cmin.Transform(xform);

      BoundingBox bb = new BoundingBox(cmin, cmin);
      bb.MakeValid();

      return bb;
    }

    public override IGH_GeometricGoo DuplicateGeometry()
    {
      return new GH_SPoint(this);
    }

    public override IGH_GeometricGoo Transform(Transform xform)
    {
      return null;
    }

    public override IGH_GeometricGoo Morph(SpaceMorph xMorph)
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

    public BoundingBox CalculateBoundingBox()
    {
      return Boundingbox;
    }

    public override Rhino.Geometry.BoundingBox Boundingbox
    {
      get { return new BoundingBox(mPoint, mPoint); }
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
    public override bool CastFrom(object source)
    {
      GH_Point pt = new GH_Point();

      if (Value != null && GH_Convert.ToGHPoint(source, GH_Conversion.Both, ref pt))
      {
        mPoint = pt.Value;
        Value.Point = mPoint;

        return true;
      }

      return false;
    }

    public override bool CastTo<T>(ref T target)
    {
      // Only the two point targets are offered here; a request for an integer ID fails.
      if (typeof(T).IsAssignableFrom(GH_TypeLib.t_gh_point))
      {
        object ptr = new GH_Point(mPoint);
        target = (T)ptr;
        return true;
      }
      else if (typeof(T).IsAssignableFrom(GH_TypeLib.t_rc_point3d))
      {
        object ptr = mPoint;
        target = (T)ptr;
        return true;
      }

      target = default(T);
      return false;
    }

    public override IGH_Goo Duplicate()
    {
      return new GH_SPoint(this);
    }

    public override bool IsValid
    {
      get { return true; }
    }

    public override string TypeDescription
    {
      get { return "Structural Point"; }
    }

    public override string TypeName
    {
      get { return "StructPoint"; }
    }

    public override bool Read(GH_IReader reader)
    {
      return true;
    }

    public override bool Write(GH_IWriter writer)
    {
      GH_IWriter nodeArchive = writer.CreateChunk("ReferenceData");
      nodeArchive.SetString("NODE", Value.ToString());
      return true;
    }

    public bool BakeGeometry(Rhino.RhinoDoc doc, Rhino.DocObjects.ObjectAttributes att, out Guid obj_guid)
    {
      Value.Point = mPoint;
      obj_guid = ggGHUtil.bakeNode(Value);

      return true;
    }

    public Rhino.Geometry.BoundingBox ClippingBox
    {
      get
      {
        return Boundingbox;
      }
    }

    public override string ToString()
    {
      return Value.ToString();
    }

    void Grasshopper.Kernel.IGH_PreviewData.DrawViewportMeshes(Grasshopper.Kernel.GH_PreviewMeshArgs args)
    {
    }

    void Grasshopper.Kernel.IGH_PreviewData.DrawViewportWires(Grasshopper.Kernel.GH_PreviewWireArgs args)
    {
      args.Pipeline.DrawPoint(mPoint, Rhino.Display.PointStyle.RoundSimple, 5, args.Color);
    }
  }
}
