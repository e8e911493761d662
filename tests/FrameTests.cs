/*
 * Tests the beam components in a headless Grasshopper document made by Host. Each test adds
 * components, sets persistent inputs by index or wires outputs, runs NewSolution and reads back
 * the StructBeam from the first output. The nodes and frames the components create collect in the
 * shared model ggGHUtil.mModel, so tests count its members after a solve. On ggCreateBeam, input 0
 * takes the section property id, 1 and 2 the ends, 3 an orientation, 4 an angle and 5 the
 * attributes.
 */
using System.Linq;
using System.Windows.Forms;
using DALSALIO.GH;
using DALSALIO.GH.Structure;
using DALSALIO.Structure;
using DALSALIO.Structure.Elements;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;

public class FrameTests
{
    /// <summary>
    /// Adds a ggCreateBeam with property id 3 and first end a; a null b or orient leaves that input
    /// unset, which is how a whole curve can be given alone as input 1.
    /// </summary>
    static ggCreateBeam frame(GH_Document doc, object a, object b, object orient = null)
    {
        var f = doc.Add(new ggCreateBeam());
        f.Set<GH_Integer>(0, 3);
        f.Set<IGH_Goo>(1, a);
        if (b != null) f.Set<IGH_Goo>(2, b);
        if (orient != null) f.Set<IGH_Goo>(3, orient);
        return f;
    }

    /// <summary>
    /// Takes the first GH_Beam on the component's first output and casts its value; Out&lt;T&gt;
    /// uses First, so this throws if the component produced no beam.
    /// </summary>
    static StructBeam beam(GH_Component c) { return (StructBeam)c.Out<GH_Beam>().Value; }

    [Fact]
    public void FramesFromNodesPointsIdsAndACurveFindOrCreateTheirEndNodes()
    {
        var doc = Host.NewDocument();
        var n1 = doc.Add(new ggCreateOrFindNodeAtts());
        n1.Set<GH_Point>(0, new Point3d(0, 0, 0));
        var n2 = doc.Add(new ggCreateOrFindNodeAtts());
        n2.Set<GH_Point>(0, new Point3d(0, 0, 3));
        var byNodes = doc.Add(new ggCreateBeam());
        byNodes.Set<GH_Integer>(0, 3);
        byNodes.Wire(1, n1);
        byNodes.Wire(2, n2);
        var byPoints = frame(doc, new GH_Point(new Point3d(0, 0, 3)), new GH_Point(new Point3d(4, 0, 3)));
        var byCurve = frame(doc, new GH_Curve(new LineCurve(new Point3d(4, 0, 3), new Point3d(4, 0, 0))), null);
        // The frame given by node IDs is added only after a first solve, so the nodes numbered 1
        // and 3 already exist when it is solved.
        doc.NewSolution(false);
        var byIds = frame(doc, new GH_Integer(1), new GH_Integer(3));
        doc.NewSolution(false);
        // Each frame's start matches the previous frame's end, so an end at a point already in the
        // model reuses that node instead of adding another.
        Assert.Equal(n1.Out<GH_Node>().Value.ID, beam(byNodes).NodeA);
        Assert.Equal(beam(byNodes).NodeB, beam(byPoints).NodeA);
        Assert.Equal(beam(byPoints).NodeB, beam(byCurve).NodeA);
        // The curve-only frame takes its second node from the curve's end point (4,0,0).
        Assert.Equal(new Point3d(4, 0, 0), ggGHUtil.mModel.Nodes[beam(byCurve).NodeB].Location);
        Assert.Equal(new[] { 1, 3 }, new[] { beam(byIds).NodeA, beam(byIds).NodeB });
        Assert.Equal(3, beam(byIds).PropID);
        // Four distinct locations give four nodes; the frame given by IDs adds none.
        Assert.Equal(4, ggGHUtil.mModel.Nodes.Count);
        Assert.Equal(4, ggGHUtil.mModel.Frames.Count);
    }

    [Fact]
    public void OrientationByVectorSurfaceNormalNodeAndAngle()
    {
        var doc = Host.NewDocument();
        GH_Point a = new GH_Point(new Point3d(0, 0, 0)), b = new GH_Point(new Point3d(6, 0, 0));
        var byDefault = frame(doc, a, b);
        var byVector = frame(doc, a, b, new GH_Vector(new Vector3d(0, 2, 0)));
        var bySurface = frame(doc, a, b, new GH_Surface(new PlaneSurface(new Plane(new Point3d(0, 5, 0), Vector3d.YAxis), new Interval(-10, 10), new Interval(-10, 10))));
        var byAngle = frame(doc, a, b);
        byAngle.Set<GH_Number>(4, 90.0);
        var node = doc.Add(new ggCreateOrFindNodeAtts());
        node.Set<GH_Point>(0, new Point3d(3, -4, 0));
        var byNode = frame(doc, a, b);
        byNode.Wire(3, node);
        var na = doc.Add(new ggCreateOrFindNodeAtts());
        na.Set<GH_Point>(0, new Point3d(0, 10, 0));
        var nb = doc.Add(new ggCreateOrFindNodeAtts());
        nb.Set<GH_Point>(0, new Point3d(6, 10, 0));
        var betweenNodes = doc.Add(new ggCreateBeam());
        betweenNodes.Set<GH_Integer>(0, 3);
        betweenNodes.Wire(1, na);
        betweenNodes.Wire(2, nb);
        betweenNodes.Set<IGH_Goo>(3, new GH_Vector(new Vector3d(0, 2, 0)));
        doc.NewSolution(false);
        var betweenIds = frame(doc, new GH_Integer(na.Out<GH_Node>().Value.ID), new GH_Integer(nb.Out<GH_Node>().Value.ID), new GH_Vector(new Vector3d(0, 2, 0)));
        doc.NewSolution(false);
        // A horizontal beam along X defaults to global Z, and the vector (0,2,0) comes back
        // normalised to unit Y.
        Assert.Equal(Vector3d.YAxis, beam(betweenNodes).OrientZ);
        Assert.Equal(Vector3d.YAxis, beam(betweenIds).OrientZ);
        Assert.Equal(Vector3d.ZAxis, beam(byDefault).OrientZ);
        Assert.Equal(Vector3d.YAxis, beam(byVector).OrientZ);
        // The plane's normal is +Y, so the surface frame faces +Y; turning the default by 90
        // degrees, or pointing at the node (3,-4,0) on the beam's -Y side, both give -Y.
        Assert.Equal(1, beam(bySurface).OrientZ.Y, 9);
        Assert.Equal(-1, beam(byAngle).OrientZ.Y, 9);
        Assert.Equal(-1, beam(byNode).OrientZ.Y, 9);
        // The angle input is reported back unchanged by etabsAngle.
        Assert.Equal(90, beam(byAngle).etabsAngle(), 9);
    }

    [Fact]
    public void AttributesGiveNameReleasesOffsetsAndLowIds()
    {
        // In a millimetre document, lengths come back in metres: the -150 mm offset becomes -0.15
        // and the 5000 mm span is 5.0 long in CurveMetres.
        var doc = Host.NewDocument(Rhino.UnitSystem.Millimeters);
        var release = doc.Add(new ggBeamRelease());
        release.Set<GH_Boolean>(4, true);
        release.Set<GH_Boolean>(5, true);
        var atts = doc.Add(new ggBeamAtts());
        atts.Set<GH_String>(0, "B1");
        atts.Wire(2, release);
        atts.Set<GH_Vector>(3, new Vector3d(0, 0, -150));
        // On ggBeamAtts, input 5 sets the first node id (giving nodes 20 and 21) and input 6 sets
        // the beam's own ID.
        atts.Set<GH_Integer>(5, 20);
        atts.Set<GH_Integer>(6, 7);
        var f = frame(doc, new GH_Point(new Point3d(0, 0, 3000)), new GH_Point(new Point3d(5000, 0, 3000)));
        f.Wire(5, atts);
        var sap = doc.Add(new ssiBeamAttsSSSAP());
        // ssiBeamAttsSSSAP takes the offset at input 2 and the ID at input 5, so this column gets
        // ID 30.
        sap.Set<GH_Vector>(2, new Vector3d(0, 0, -150));
        sap.Set<GH_Integer>(5, 30);
        var g = frame(doc, new GH_Point(new Point3d(0, 0, 0)), new GH_Point(new Point3d(0, 0, 3000)));
        g.Wire(5, sap);
        doc.NewSolution(false);
        StructBeam b = beam(f);
        Assert.Equal(7, b.ID);
        Assert.Equal(new[] { 20, 21 }, new[] { b.NodeA, b.NodeB });
        Assert.Equal("B1", b.Name);
        // Switching on release inputs 4 and 5 frees the last two degrees of freedom at end B only.
        Assert.Equal("000011", b.Atts.ReleaseB.ToString());
        Assert.Equal("000000", b.Atts.ReleaseA.ToString());
        Assert.Equal(-0.15, b.Atts.OffsetA.Z, 9);
        Assert.Equal(5.0, b.CurveMetres.GetLength(), 9);
        Assert.Equal(30, beam(g).ID);
        Assert.Equal(-0.15, beam(g).Atts.OffsetA.Z, 9);
    }

    [Fact]
    public void ReleasePickerSetsOnEnterAndRestoresOnEscape()
    {
        var doc = Host.NewDocument();
        var atts = doc.Add(new ggBeamAtts());
        var param = (ggParamBeamRelease)atts.Params.Input[1];
        Control ui = Host.OpenPicker(param);
        // Ticking "zz" and pressing Enter stores a release with only the last degree of freedom
        // freed.
        ui.Controls.OfType<CheckBox>().First(c => c.Text == "zz").Checked = true;
        Host.Press(ui, Keys.Enter);
        Assert.Equal("000001", ((DALSALIO.Structure.Elements.StructElem.StructCurveElemAtts)atts.Out<GH_BeamAtts>().Value).ReleaseA.ToString());
        ui = Host.OpenPicker(param);
        ui.Controls.OfType<CheckBox>().First(c => c.Text == "x").Checked = true;
        // Ticking "x" and pressing Escape discards that change, so the stored value still frees
        // only the last degree of freedom, shown as FFFFFR.
        Host.Press(ui, Keys.Escape);
        Assert.Equal("FFFFFR", param.PersistentData.FirstItem.ToString());
    }

    [Fact]
    public void DecomposeGivesBackPropAxisNodesOrientationNameAndId()
    {
        var doc = Host.NewDocument();
        var atts = doc.Add(new ggBeamAtts());
        atts.Set<GH_String>(0, "C1");
        var f = frame(doc, new GH_Point(new Point3d(1, 1, 0)), new GH_Point(new Point3d(1, 1, 4)));
        f.Wire(5, atts);
        var d = doc.Add(new ggDecomposeBeam());
        d.Wire(0, f);
        var ss = doc.Add(new ggDecomposeBeamSS());
        ss.Wire(0, f);
        doc.NewSolution(false);
        // Outputs are the property id, the axis curve, both node IDs, the local plane, the name
        // and the Uuid as text; a new document numbers the two nodes 1 and 2.
        Assert.Equal(3, d.Out<GH_Integer>(0).Value);
        Assert.Equal(4, d.Out<GH_Curve>(1).Value.GetLength(), 9);
        Assert.Equal(new[] { 1, 2 }, new[] { d.Out<GH_Integer>(2).Value, d.Out<GH_Integer>(3).Value });
        Plane p = d.Out<GH_Plane>(4).Value;
        // For this vertical column the plane's X axis runs up the member and its Z axis lies on
        // global X; the SS decomposer reports the same orientation vector at output 4.
        Assert.Equal(1, p.XAxis.Z, 9);
        Assert.Equal(1, p.ZAxis.X, 9);
        Assert.Equal("C1", d.Out<GH_String>(5).Value);
        Assert.Equal(beam(f).Uuid.ToString(), d.Out<GH_String>(6).Value);
        Assert.Equal(Vector3d.XAxis, ss.Out<GH_Vector>(4).Value);
    }

    [Fact]
    public void OlderFrameComponentTakesAnOrientationPoint()
    {
        var doc = Host.NewDocument();
        var f = doc.Add(new ggCreateBeamSS3());
        f.Set<GH_Integer>(0, 2);
        f.Set<IGH_Goo>(1, new GH_Point(new Point3d(0, 0, 0)));
        f.Set<IGH_Goo>(2, new GH_Point(new Point3d(0, 5, 0)));
        // The beam runs from (0,0,0) to (0,5,0) with midpoint (0,2.5,0); the point (9,2.5,0) lies
        // straight along +X from there, so local Z is expected to be +X.
        f.Set<IGH_Goo>(3, new GH_Point(new Point3d(9, 2.5, 0)));
        doc.NewSolution(false);
        Assert.Equal(1, beam(f).OrientZ.X, 9);
    }
}
