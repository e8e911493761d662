/*
 * Tests the load components: patterns and combinations, node forces and displacements, frame and
 * area loads, and tributary-area loads on a frame grid. Each test wires a load pattern into a load
 * component with targets given as wired components, integers or lists from BakeTests.List. It then
 * solves and unpacks each StructLoad from its GH_StructLoad output. Values are checked in SI base
 * units: kip, kN, kN/m and kPa inputs and millimetre lengths come back as newtons, pascals and
 * metres. A target of the wrong kind shows up as a single runtime error.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DALSALIO.GH;
using DALSALIO.GH.Structure;
using DALSALIO.Structure;
using DALSALIO.Structure.SAP;
using DALSALIO.Structure.StructLists;
using DALSALIO.Structure.StructLoads;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;

public class LoadTests
{
    /// <summary>
    /// Adds a load pattern component with the given name at input 0.
    /// </summary>
    static ssiLoadCase pattern(GH_Document doc, string name)
    {
        var p = doc.Add(new ssiLoadCase());
        p.Set<GH_String>(0, name);
        return p;
    }

    /// <summary>
    /// Pairs consecutive points as start and end of one beam each, with property 1; with an odd
    /// count the last point is dropped by the integer division.
    /// </summary>
    static GH_Component beams(GH_Document doc, params Point3d[] ends)
    {
        var f = doc.Add(new ggCreateBeam());
        f.Set<GH_Integer>(0, 1);
        f.Set<IGH_Goo>(1, Enumerable.Range(0, ends.Length / 2).Select(i => (object)new GH_Point(ends[2 * i])).ToArray());
        f.Set<IGH_Goo>(2, Enumerable.Range(0, ends.Length / 2).Select(i => (object)new GH_Point(ends[2 * i + 1])).ToArray());
        return f;
    }

    /// <summary>
    /// Casts the i-th item of the first output to the requested load type; a wrong type throws
    /// InvalidCastException.
    /// </summary>
    static T load<T>(GH_Component c, int i = 0) where T : StructLoad { return (T)((GH_StructLoad)c.Out()[i]).Value; }

    [Fact]
    public void PatternsAndCombinationsWithFactors()
    {
        var doc = Host.NewDocument();
        var dead = pattern(doc, "DEAD");
        dead.Set<GH_LoadCaseType>(1, new GH_LoadCaseType(SAPLoadPattern.LOADTYPE.DEAD));
        dead.Set<GH_Number>(2, 1.0);
        var live = pattern(doc, "LIVE");
        var uls = doc.Add(new ssiLoadCombination());
        uls.Set<GH_String>(0, "ULS");
        uls.Wire(1, dead);
        uls.Wire(1, live);
        uls.Set<GH_Number>(2, 1.35);
        var env = doc.Add(new ssiLoadCombination());
        env.Set<GH_String>(0, "ENV");
        env.Wire(1, uls);
        env.Set<GH_LoadComboType>(3, new GH_LoadComboType(StructLoadCaseCombination.Type.ENVELOPE));
        var bad = doc.Add(new ssiLoadCombination());
        bad.Set<GH_String>(0, "BAD");
        bad.Set<IGH_Goo>(1, new GH_Number(2));
        doc.NewSolution(false);
        SAPLoadPattern d = dead.Out<GH_LoadCase>().Value;
        // The pattern keeps its name, the type it was given and self-weight factor 1.0; LIVE,
        // given no type, is USER.
        Assert.Equal(new object[] { "DEAD", SAPLoadPattern.LOADTYPE.DEAD, 1.0 }, new object[] { d.Name, d.Type, d.SelfWeight });
        Assert.Equal(SAPLoadPattern.LOADTYPE.USER, live.Out<GH_LoadCase>().Value.Type);
        Assert.Equal(2, ggGHUtil.mModel.Patterns.Count);
        var c = (StructLoadCaseCombination)uls.Out<GH_LoadCaseCombo>().Value;
        Assert.Equal(StructLoadCaseCombination.Type.ADD, c.ComboType);
        // A single factor of 1.35 applies to the first wired case only, and later cases keep
        // factor 1.
        Assert.Equal(new[] { "DEAD 1.35", "LIVE 1" }, c.Cases.Select(kv => kv.Key.Name + " " + kv.Value));
        var e = (StructLoadCaseCombination)env.Out<GH_LoadCaseCombo>().Value;
        Assert.Equal(StructLoadCaseCombination.Type.ENVELOPE, e.ComboType);
        // ENV holds ULS as its only nested combination, with the ENVELOPE type it was given.
        Assert.Equal(c, e.Combos.Single().Key);
        // A bare number is neither a case nor a combination, so the component reports one error.
        Assert.Equal("Input not recognized as a load case or combo!", bad.Errors().Single());
    }

    [Fact]
    public void NodeForcesAndDisplacementsOnANodeOrAList()
    {
        var doc = Host.NewDocument(Rhino.UnitSystem.Millimeters);
        var p = pattern(doc, "LIVE");
        var n = doc.Add(new ggCreateOrFindNodeAtts());
        n.Set<GH_Point>(0, new Point3d(0, 0, 0), new Point3d(1000, 0, 0));
        var kip = doc.Add(new ssiLoadNode());
        kip.Wire(0, p);
        kip.Wire(1, n);
        kip.Set<GH_Vector>(2, new Vector3d(0, 0, -1));
        var kN = doc.Add(new ssiLoadNode());
        kN.Wire(0, p);
        kN.Set<IGH_Goo>(1, BakeTests.List(StructListType.NODE, 1, 2));
        kN.Set<GH_Vector>(2, new Vector3d(2, 0, 0));
        kN.Set<GH_ForceUnit>(3, new GH_ForceUnit(Units.Force.kN));
        var wrong = doc.Add(new ssiLoadNode());
        wrong.Wire(0, p);
        wrong.Set<IGH_Goo>(1, BakeTests.List(StructListType.ELEMENT, 1));
        wrong.Set<GH_Vector>(2, new Vector3d(2, 0, 0));
        var disp = doc.Add(new ssiLoadNodeDisp());
        disp.Wire(0, p);
        disp.Set<IGH_Goo>(1, BakeTests.List(StructListType.NODE, 2));
        disp.Set<GH_Vector>(2, new Vector3d(0, 0, -10));
        doc.NewSolution(false);
        // With no unit given the force is read as kip, so -1 becomes -4448.2216 N, and the two
        // wired nodes get one load each.
        Assert.Equal(-4448.2216152605, load<StructLoadNode>(kip).Force.Z, 6);
        Assert.Equal(2, kip.Out().Count);
        Assert.Equal(new[] { 1, 2 }, kN.Out().Select(g => ((GH_StructLoad)g).Value.Target));
        // 2 kN becomes 2000 N, one load per node in the list.
        Assert.Equal(2000, load<StructLoadNode>(kN).Force.X, 9);
        Assert.Equal("Structural List must comprise of nodes", wrong.Errors().Single());
        // -10 mm of displacement becomes -0.01 m in this millimetre document.
        Assert.Equal(-0.01, load<StructLoadNodeDisp>(disp).Displacement.Z, 12);
        Assert.Equal(2, load<StructLoadNodeDisp>(disp).Target);
    }

    [Fact]
    public void FrameUniformPatchAndTemperatureLoads()
    {
        var doc = Host.NewDocument(Rhino.UnitSystem.Millimeters);
        var p = pattern(doc, "DEAD");
        var f = beams(doc, new Point3d(0, 0, 0), new Point3d(4000, 0, 0));
        var udl = doc.Add(new ssiLoadBeamUDL());
        udl.Wire(0, p);
        udl.Wire(1, f);
        udl.Set<GH_Number>(2, -5.0);
        udl.Set<GH_Boolean>(5, true);
        udl.Set<GH_ForcePerLength>(6, new GH_ForcePerLength(Units.ForcePerLength.kNm));
        var patch = doc.Add(new ssiLoadBeamPatch());
        patch.Wire(0, p);
        patch.Set<IGH_Goo>(1, BakeTests.List(StructListType.ELEMENT, 1));
        patch.Set<GH_Number>(2, -0.25);
        patch.Set<GH_Number>(3, 2.0);
        patch.Set<GH_Number>(4, 3000.0);
        patch.Set<GH_Number>(5, 4.0);
        patch.Set<GH_ForcePerLength>(9, new GH_ForcePerLength(Units.ForcePerLength.kNm));
        var temp = doc.Add(new ssiLoadBeamTemp());
        temp.Wire(0, p);
        temp.Wire(1, f);
        temp.Set<GH_Number>(2, 20.0);
        var wrong = doc.Add(new ssiLoadBeamUDL());
        wrong.Wire(0, p);
        wrong.Set<IGH_Goo>(1, new GH_Integer(1));
        wrong.Set<GH_Number>(2, 1.0);
        doc.NewSolution(false);
        var u = load<StructLoadBeamUDL>(udl);
        // -5 kN/m becomes -5000 N/m, acting along local Z and not projected.
        Assert.Equal(new object[] { -5000.0, AxisReference.LOCAL, DIRECTION.Z, false }, new object[] { u.Value, u.Axis, u.Direction, u.Projected });
        var pl = load<StructLoadBeamPatch>(patch);
        // The load values 2 and 4 kN/m become 2000 and 4000 and the 3000 mm position becomes 3.0
        // m, while the -0.25 position comes back unchanged.
        Assert.Equal(new[] { -0.25, 2000, 3.0, 4000 }, new[] { pl.Pos1, pl.Value1, pl.Pos2, pl.Value2 });
        Assert.Equal(DIRECTION.PROJ_GLOBAL_Z, pl.Direction);
        var t = load<StructLoadBeamTemp>(temp);
        Assert.Equal(new object[] { StructLoadBeamTemp.TYPE.L, 20.0 }, new object[] { t.Type, t.Value });
        // A bare integer is not accepted as an element target.
        Assert.Equal("Input E  must be of type Element List or Element", wrong.Errors().Single());
    }

    [Fact]
    public void AreaUniformAndTemperatureLoads()
    {
        var doc = Host.NewDocument();
        var p = pattern(doc, "LIVE");
        var prop = ElementTests.slab(doc);
        var e = doc.Add(new ggCreateFE());
        e.Wire(0, prop);
        for (int i = 0; i < 3; i++)
            e.Set<IGH_Goo>(i + 1, new GH_Point(new[] { new Point3d(0, 0, 0), new Point3d(2, 0, 0), new Point3d(2, 2, 0) }[i]));
        var uni = doc.Add(new ssiLoadAreaUniform());
        uni.Wire(0, p);
        uni.Wire(1, e);
        uni.Set<GH_Number>(2, -2.5);
        uni.Set<GH_Boolean>(5, true);
        uni.Set<GH_Pressure>(6, new GH_Pressure(Units.Stress.kPa));
        var temp = doc.Add(new ssiLoadAreaTemp());
        temp.Wire(0, p);
        temp.Set<IGH_Goo>(1, BakeTests.List(StructListType.SAPareas, 1));
        temp.Set<GH_Number>(2, 15.0);
        temp.Set<GH_Boolean>(3, true);
        var wrong = doc.Add(new ssiLoadAreaTemp());
        wrong.Wire(0, p);
        wrong.Set<IGH_Goo>(1, BakeTests.List(StructListType.NODE, 1));
        wrong.Set<GH_Number>(2, 15.0);
        doc.NewSolution(false);
        var u = load<StructLoadAreaUniform>(uni);
        // -2.5 kPa becomes -2500 Pa along global Z, projected because input 5 is true.
        Assert.Equal(new object[] { -2500.0, CARTAXIS.Z, true, AxisReference.GLOBAL }, new object[] { u.Value, u.Direction, u.Projected, u.Axis });
        var t = load<StructLoadAreaTemp>(temp);
        // Input 3 set to true gives a gradient temperature load on area 1.
        Assert.Equal(new object[] { 1, 15.0, true }, new object[] { t.Target, t.Value, t.Gradient });
        // A node list is rejected as a target for an area load.
        Assert.Equal("List must comprise of elements", wrong.Errors().Single());
    }

    [Fact]
    public void TributaryAreasOfAFrameGridLoadItsNodes()
    {
        var doc = Host.NewDocument();
        var p = pattern(doc, "LIVE");
        // Seven beams on an 8 m by 3 m grid: four along X split at x=4 and three along Y, meeting
        // at six nodes.
        var grid = beams(doc,
            new Point3d(0, 0, 0), new Point3d(4, 0, 0), new Point3d(4, 0, 0), new Point3d(8, 0, 0),
            new Point3d(0, 3, 0), new Point3d(4, 3, 0), new Point3d(4, 3, 0), new Point3d(8, 3, 0),
            new Point3d(0, 0, 0), new Point3d(0, 3, 0), new Point3d(4, 0, 0), new Point3d(4, 3, 0), new Point3d(8, 0, 0), new Point3d(8, 3, 0));
        var trib = doc.Add(new ssiLoadGridTribAreaNode());
        trib.Wire(0, p);
        trib.Wire(1, grid);
        trib.Set<GH_Brep>(3, new PlaneSurface(new Plane(new Point3d(0, 0, 5), Vector3d.ZAxis), new Interval(-20, 20), new Interval(-20, 20)).ToBrep());
        trib.Set<GH_Pressure>(4, new GH_Pressure(Units.Stress.kPa));
        trib.Set<GH_Vector>(7, new Vector3d(0, 0, -2));
        doc.NewSolution(false);
        List<double> areas = trib.Out(1).Select(g => ((GH_Number)g).Value).ToList();
        // Each corner node takes 2 m by 1.5 m = 3 m² and each middle node 4 m by 1.5 m = 6 m²,
        // which adds up to the grid's 24 m².
        Assert.Equal(new[] { 3.0, 6.0, 3.0, 3.0, 6.0, 3.0 }, areas.Select(a => System.Math.Round(a, 9)));
        Assert.Equal(6, trib.Out(2).Count);
        Assert.Equal(6.0, AreaOf(((GH_Curve)trib.Out(2)[1]).Value), 9);
        Assert.Equal(6, trib.Out(0).Count);
        // Both checks imply the same 5000 N per m²: the largest nodal force, -30000 N, falls on a
        // 6 m² node, and the total of -120000 N covers all 24 m².
        Assert.Equal(-30000, trib.Out(0).Select(g => ((StructLoadNode)((GH_StructLoad)g).Value).Force.Z).Max(z => System.Math.Abs(z)) * -1, 6);
        Assert.Equal(-120000, trib.Out(0).Sum(g => ((StructLoadNode)((GH_StructLoad)g).Value).Force.Z), 6);
    }

    /// <summary>
    /// Finds the enclosed area with the shoelace formula over the polyline's vertices; the closing
    /// vertex repeats the first, so the last term closes the loop. For example,
    /// (0,0),(2,0),(2,3),(0,3),(0,0) gives terms 0,6,6,0, so the area is 12/2 = 6.
    /// </summary>
    static double AreaOf(Curve c)
    {
        Polyline pl;
        c.TryGetPolyline(out pl);
        double a = 0;
        for (int i = 0; i + 1 < pl.Count; i++)
            a += pl[i].X * pl[i + 1].Y - pl[i + 1].X * pl[i].Y;
        return System.Math.Abs(a) / 2;
    }
}
