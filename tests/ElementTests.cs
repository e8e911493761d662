/*
 * These tests cover the finite element and area components. slab builds a named slab property on a
 * new material, and fe wires a property plus corner points or node numbers into a ggCreateFE. Each
 * test wires a definition, solves it, and reads the outputs, the errors or the shared model on
 * ggGHUtil.mModel. They cover quads split when warped, mesh conversion with node merging,
 * orientation planes and polyline areas.
 */
using System.Collections.Generic;
using System.Linq;
using DALSALIO.GH;
using DALSALIO.GH.Structure;
using DALSALIO.Structure;
using DALSALIO.Structure.Elements;
using DALSALIO.Structure.SAP;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;

public class ElementTests
{
    /// <summary>
    /// The default name "SLAB1" matches the string that components taking a property by name look
    /// up.
    /// </summary>
    internal static ssiCreateSlabProp slab(GH_Document doc, string name = "SLAB1")
    {
        var mat = doc.Add(new ggCreateEIMaterial());
        mat.Set<GH_String>(0, "C30");
        var s = doc.Add(new ssiCreateSlabProp());
        s.Set<GH_String>(0, name);
        s.Set<GH_Number>(1, 0.2);
        s.Wire(2, mat);
        return s;
    }

    /// <summary>
    /// Corners go to inputs 1, 2 and so on in order. They may be points or node numbers, as the
    /// triangle in the first test uses.
    /// </summary>
    static ggCreateFE fe(GH_Document doc, GH_Component prop, params object[] corners)
    {
        var c = doc.Add(new ggCreateFE());
        c.Wire(0, prop);
        for (int i = 0; i < corners.Length; i++)
            c.Set<IGH_Goo>(i + 1, corners[i]);
        return c;
    }

    static GH_Point pt(double x, double y, double z) { return new GH_Point(new Point3d(x, y, z)); }

    [Fact]
    public void ElementsFromCornersAndAWarpedQuadSplitWhenAsked()
    {
        var doc = Host.NewDocument();
        var prop = slab(doc);
        var flat = fe(doc, prop, pt(0, 0, 0), pt(2, 0, 0), pt(2, 2, 0), pt(0, 2, 0));
        flat.Set<GH_Number>(5, 30.0);
        // The third corner is raised by 1, so this quad is not planar and is split into two
        // triangles by default.
        var warped = fe(doc, prop, pt(4, 0, 0), pt(6, 0, 0), pt(6, 2, 1), pt(4, 2, 0));
        var kept = fe(doc, prop, pt(8, 0, 0), pt(10, 0, 0), pt(10, 2, 1), pt(8, 2, 0));
        // Setting input 6 to false keeps the warped quad as one element.
        kept.Set<GH_Boolean>(6, false);
        doc.NewSolution(false);
        // Added after the first solution, this triangle names nodes 1, 2 and 3 by number instead
        // of by point.
        var tri = fe(doc, prop, new GH_Integer(1), new GH_Integer(2), new GH_Integer(3));
        var ss2 = doc.Add(new ggCreateFESS2());
        ss2.Set<IGH_Goo>(0, new GH_String("SLAB1"));
        for (int i = 0; i < 4; i++)
            ss2.Set<IGH_Goo>(i + 1, new[] { pt(4, 0, 0), pt(6, 0, 0), pt(6, 2, 1), pt(4, 2, 0) }[i]);
        doc.NewSolution(false);
        StructFiniteElement a = (StructFiniteElement)flat.Out<GH_FiniteElem>().Value;
        Assert.Equal(4, a.NodeIDs.Length);
        Assert.Equal("SLAB1", a.PropName);
        Assert.Equal(30, a.Angle);
        Assert.Equal(2, warped.Out().Count);
        // Each triangle from the split has a fourth node id of 0.
        Assert.All(warped.Out().Cast<GH_FiniteElem>(), e => Assert.Equal(0, e.Value.NodeD));
        Assert.Single(kept.Out());
        Assert.Equal(new[] { 1, 2, 3 }, ((StructFiniteElement)tri.Out<GH_FiniteElem>().Value).NodeIDs);
        Assert.Equal(2, ss2.Out().Count);
    }

    [Fact]
    public void MeshToElementsSharesNodesWithinTheToleranceAndReportsFacesBreachingShapeChecks()
    {
        var doc = Host.NewDocument();
        var prop = slab(doc);
        Mesh m = new Mesh();
        foreach (Point3d p in new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(2, 0, 0), new Point3d(0, 1, 0), new Point3d(1, 1, 0), new Point3d(2, 1, 0.5) })
            m.Vertices.Add(p);
        m.Faces.AddFace(0, 1, 4, 3);
        m.Faces.AddFace(1, 2, 5, 4);
        var options = doc.Add(new ggFEGenOptions());
        var conv = doc.Add(new ggFEConvMesh());
        conv.Wire(0, prop);
        conv.Set<GH_Mesh>(1, m);
        // Input 3 is the element angle; each of the elements produced gets 15.
        conv.Set<GH_Number>(3, 15.0);
        // With default options, the flat quad stays whole and the warped one splits, giving 3
        // elements over 6 shared nodes.
        conv.Wire(4, options);
        var ss = doc.Add(new ggFEConvMeshSS());
        ss.Set<IGH_Goo>(0, new GH_String("SLAB1"));
        ss.Set<GH_Mesh>(1, m);
        // With input 3 false, this copy of the mesh is not split and gives 2 elements.
        ss.Set<GH_Boolean>(3, false);
        Mesh apart = new Mesh();
        foreach (Point3d p in new[] { new Point3d(10, 0, 0), new Point3d(11, 0, 0), new Point3d(10, 1, 0), new Point3d(11.05, 0, 0), new Point3d(11, 1, 0), new Point3d(10.05, 1, 0) })
            apart.Vertices.Add(p);
        apart.Faces.AddFace(0, 1, 2);
        apart.Faces.AddFace(3, 4, 5);
        var tolerance = doc.Add(new ggFEGenOptions());
        // A tolerance of 0.1 merges (11,0,0) with (11.05,0,0) and (10,1,0) with (10.05,1,0), so
        // the six vertices become 4 nodes.
        tolerance.Set<GH_Number>(0, 0.1);
        var merged = doc.Add(new ggFEConvMesh());
        merged.Wire(0, prop);
        merged.Set<GH_Mesh>(1, apart);
        merged.Wire(4, tolerance);
        doc.NewSolution(false);
        Assert.Empty(options.Errors());
        Assert.Equal(3, conv.Out(0).Count);
        Assert.Equal(6, conv.Out(1).Count);
        // Output 2 holds the one face that breaches the shape checks, the warped quad.
        Assert.Equal(1, conv.Out<GH_Mesh>(2).Value.Faces.Count);
        Assert.All(conv.Out(0).Cast<GH_FiniteElem>(), e => Assert.Equal(15, ((StructFiniteElement)e.Value).Angle));
        Assert.Equal(2, ss.Out(0).Count);
        Assert.Equal(6, ss.Out(1).Count);
        // 6 nodes from the first mesh, shared by both converters, plus 4 merged nodes give 10.
        Assert.Equal(10, ggGHUtil.mModel.Nodes.Count);
        Assert.Equal(2, merged.Out(0).Count);
    }

    [Fact]
    public void OlderMeshComponentsTakeAPropertyName()
    {
        var doc = Host.NewDocument();
        Mesh m = new Mesh();
        foreach (Point3d p in new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0) })
            m.Vertices.Add(p);
        m.Faces.AddFace(0, 1, 2);
        var ss2 = doc.Add(new ggFEConvMeshSS2());
        // The older components take a bare property name, here one no component defines.
        ss2.Set<IGH_Goo>(0, new GH_String("P"));
        ss2.Set<GH_Mesh>(1, m);
        var ss3 = doc.Add(new ggFEConvMeshSS3());
        ss3.Set<IGH_Goo>(0, new GH_String("P"));
        ss3.Set<GH_Mesh>(1, m);
        doc.NewSolution(false);
        Assert.Single(ss2.Out(0));
        Assert.Single(ss3.Out(0));
        Assert.Equal(3, ggGHUtil.mModel.Nodes.Count);
    }

    [Fact]
    public void OrientationPlanesStartAtTheFirstNode()
    {
        var doc = Host.NewDocument();
        var prop = slab(doc);
        var e = fe(doc, prop, pt(3, 0, 0), pt(3, 2, 0), pt(5, 2, 0));
        var o = doc.Add(new ggElementOrientation());
        o.Wire(0, e);
        doc.NewSolution(false);
        Plane p = o.Out<GH_Plane>().Value;
        // The plane starts at the first node and its x axis points to the second node, along +Y.
        Assert.Equal(new Point3d(3, 0, 0), p.Origin);
        Assert.Equal(1, p.XAxis.Y, 9);
        // The corners run clockwise seen from above: (0,2,0) crossed with (2,2,0) gives (0,0,-4),
        // so the normal points down.
        Assert.Equal(-1, p.ZAxis.Z, 9);
    }

    [Fact]
    public void AreaFromAClosedPolylineAndItsErrors()
    {
        var doc = Host.NewDocument(Rhino.UnitSystem.Millimeters);
        var prop = slab(doc);
        var area = doc.Add(new ssiCreateArea());
        area.Wire(0, prop);
        // The closed outline has 3 distinct vertices, since the repeated end point closes it, and
        // gives 3 nodes.
        area.Set<GH_Curve>(1, new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(4000, 0, 0), new Point3d(4000, 3000, 0), new Point3d(0, 0, 0) }));
        var curved = doc.Add(new ssiCreateArea());
        curved.Wire(0, prop);
        curved.Set<GH_Curve>(1, new NurbsCurve(new[] { new Point3d(0, 0, 0), new Point3d(1, 1, 0), new Point3d(2, 0, 0) }));
        var line = doc.Add(new ssiCreateArea());
        line.Wire(0, prop);
        line.Set<GH_Curve>(1, new LineCurve(new Point3d(0, 0, 0), new Point3d(1, 0, 0)));
        doc.NewSolution(false);
        SAPArea a = area.Out<GH_SAPArea>().Value;
        Assert.Equal(3, a.Nodes.Count);
        Assert.Equal(3, area.Out(1).Count);
        // 4 m by 3 m halved gives 6, so the brep is in metres while the bounding box stays in
        // millimetres at 4000.
        Assert.Equal(6.0, a.Brep.Faces[0].Area, 9);
        Assert.Equal(4000, area.Out<GH_SAPArea>().Boundingbox.Max.X, 6);
        // Each bad perimeter gives exactly one error, from a NURBS curve or from a two-point line.
        Assert.Equal("Perimeter must be polyline!", curved.Errors().Single());
        Assert.Equal("Polyline perimeter must have 3 or more vertex", line.Errors().Single());
    }
}
