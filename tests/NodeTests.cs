/*
 * Drives node components on a fresh Grasshopper document from Host and checks the nodes they put
 * into the shared ggGHUtil.mModel. The tests cover lookup of an existing node within a tolerance,
 * attributes and an explicit ID carried onto the node, older component variants, the restraint
 * picker's Enter and Escape handling, and ID reuse across re-solves. Components get their inputs
 * by index, either as values or wired from another component. In most tests NewSolution must run
 * before any Out call reads a result.
 */
using System.Linq;
using System.Windows.Forms;
using DALSALIO.GH;
using DALSALIO.GH.Structure;
using DALSALIO.Structure;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;

public class NodeTests
{
    /// <summary>
    /// Adds a find-or-create node component with only its point input set; every other input keeps
    /// the component's own default.
    /// </summary>
    static ggCreateOrFindNodeAtts node(Grasshopper.Kernel.GH_Document doc, Point3d p)
    {
        var c = doc.Add(new ggCreateOrFindNodeAtts());
        c.Set<GH_Point>(0, p);
        return c;
    }

    [Fact]
    public void TheSamePointFindsTheSameNodeWithinTheToleranceAndANegativeToleranceCreatesOne()
    {
        var doc = Host.NewDocument();
        var a = node(doc, new Point3d(1, 2, 3));
        // Differs from a by 1e-7 in Z, which the test expects to fall inside the default
        // tolerance, so b returns a's node.
        var b = node(doc, new Point3d(1, 2, 3.0000001));
        var c = node(doc, new Point3d(1, 2, 3));
        // A negative tolerance on input 2 makes c create a new node even though its point equals
        // a's.
        c.Set<GH_Number>(2, -1.0);
        var d = node(doc, new Point3d(1, 2, 3.05));
        // d sits 0.05 from a and has tolerance 0.1, so it finds an existing node. The count of 2
        // below confirms this: a and b share one node, c made the other, and d added none.
        d.Set<GH_Number>(2, 0.1);
        doc.NewSolution(false);
        Assert.Equal(a.Out<GH_Node>().Value.ID, b.Out<GH_Node>().Value.ID);
        Assert.NotEqual(a.Out<GH_Node>().Value.ID, c.Out<GH_Node>().Value.ID);
        Assert.Equal(2, ggGHUtil.mModel.Nodes.Count);
    }

    [Fact]
    public void AttributesAndLowIdStayOnTheNode()
    {
        // In millimetres, Location and Axis are expected in metres (1000 mm gives 1.0). Point
        // keeps document units, and the spring value 1000 is not scaled.
        var doc = Host.NewDocument(Rhino.UnitSystem.Millimeters);
        var restraint = doc.Add(new ggNodeRestraint());
        restraint.Set<GH_Boolean>(0, true);
        // Inputs 0 and 2 set to true give the restraint RFRFFF below: only the first and third of
        // the six positions are R.
        restraint.Set<GH_Boolean>(2, true);
        var atts = doc.Add(new ggNodeAtts());
        atts.Set<GH_String>(0, "Support");
        atts.Wire(1, restraint);
        atts.Set<Grasshopper.Kernel.Types.IGH_Goo>(2, new GH_NodeSupport(new StructNodeSupport(0, 1000, 0, 0, 0, 0)));
        atts.Set<GH_Plane>(3, new Plane(new Point3d(1000, 0, 0), Vector3d.ZAxis));
        // The explicit ID 10 is expected to become the node's ID.
        atts.Set<GH_Integer>(4, 10);
        var n = node(doc, new Point3d(1000, 0, 0));
        n.Wire(1, atts);
        doc.NewSolution(false);
        StructNode s = (StructNode)n.Out<GH_Node>().Value;
        Assert.Equal(10, s.ID);
        Assert.Equal("Support", s.Name);
        Assert.Equal("RFRFFF", s.Restraint.ToString());
        Assert.Equal(1000, s.Spring.Y);
        Assert.Equal(1.0, s.Axis.Origin.X, 9);
        Assert.Equal(1.0, s.Location.X, 9);
        Assert.Equal(1000, s.Point.X, 6);
    }

    [Fact]
    public void OlderNodeComponentsCreateNodesWithTheirRestraint()
    {
        var doc = Host.NewDocument();
        var ss = doc.Add(new ggCreateOrFindNodeAttsSS());
        ss.Set<GH_Point>(0, new Point3d(0, 0, 0));
        ss.Set<GH_NodeRestraint>(1, new GH_NodeRestraint(StructNodeRestraint.Encastre()));
        ss.Set<GH_Integer>(2, 5);
        var ss2 = doc.Add(new ggCreateOrFindNodeSS2());
        ss2.Set<GH_Point>(0, new Point3d(4, 0, 0));
        doc.NewSolution(false);
        StructNode a = (StructNode)ss.Out<GH_Node>().Value;
        Assert.Equal(5, a.ID);
        Assert.Equal("RRRRRR", a.Restraint.ToString());
        // The ID 5 that ss claims does not change what ss2 gets, which is 1.
        Assert.Equal(1, ss2.Out<GH_Node>().Value.ID);
    }

    [Fact]
    public void RestraintPickerSetsOnEnterAndRestoresOnEscape()
    {
        var doc = Host.NewDocument();
        var atts = doc.Add(new ggNodeAtts());
        var param = (ggParamNodeRestraint)atts.Params.Input[1];
        Control ui = Host.OpenPicker(param);
        // ZZ is the sixth restraint position, so Enter commits FFFFFR both to persistent data and
        // to the atts output.
        ui.Controls.OfType<CheckBox>().First(c => c.Text == "ZZ").Checked = true;
        Host.Press(ui, Keys.Enter);
        Assert.Equal("FFFFFR", param.PersistentData.FirstItem.ToString());
        Assert.Equal("FFFFFR", ((StructNodeAtts)atts.Out<GH_NodeAtts>().Value).Restraint.ToString());
        ui = Host.OpenPicker(param);
        ui.Controls.OfType<CheckBox>().First(c => c.Text == "X").Checked = true;
        // Escape discards the X tick and leaves the earlier value.
        Host.Press(ui, Keys.Escape);
        Assert.Equal("FFFFFR", param.PersistentData.FirstItem.ToString());
    }

    [Fact]
    public void SolvingAgainReleasesAndReusesIds()
    {
        var doc = Host.NewDocument();
        var a = node(doc, new Point3d(0, 0, 0));
        var b = node(doc, new Point3d(5, 0, 0));
        doc.NewSolution(false);
        // Expiring everything and solving again keeps the count at 2, so the old nodes' IDs were
        // released and taken again rather than duplicated.
        doc.NewSolution(true);
        Assert.Equal(2, ggGHUtil.mModel.Nodes.Count);
        a.Set<GH_Point>(0, new Point3d(0, 0, 7));
        // Moving a and re-solving only a keeps its ID 1 and updates Z to 7, without adding a third
        // node.
        a.ExpireSolution(true);
        Assert.Equal(2, ggGHUtil.mModel.Nodes.Count);
        Assert.Equal(1, a.Out<GH_Node>().Value.ID);
        Assert.Equal(7, a.Out<GH_Node>().Value.Point.Z);
    }
}
