/*
 * These tests cover the structural bake component from end to end. Definition wires a Grasshopper
 * definition with materials, sections, shell properties, supports, frames, areas, load cases,
 * combinations and loads, solves it, and returns the unwired bake component. Most tests then drive
 * that component by a double click or through its context menu with Click, and check the text or
 * IFC file written next to the saved definition, the captured console output, or the static
 * settings on ggGHUtil. Definition resets those statics first, so tests built on it start from the
 * same units and toggles. The other tests cover settings serialization, canvas layout and the
 * value pickers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DALSALIO.GH;
using DALSALIO.GH.Structure;
using DALSALIO.Structure;
using DALSALIO.Structure.SAP;
using DALSALIO.Structure.StructLists;
using DALSALIO.Structure.StructLoads;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;

public class BakeTests
{
    /// <summary>A definition with every kind of object and load; the document is saved in a folder of its own.</summary>
    internal static GH_Document Definition(out GH_GGBakeStructure bake, Rhino.UnitSystem units = Rhino.UnitSystem.Meters)
    {
        var doc = Host.NewDocument(units);
        // Menu clicks in other tests change these statics, so they are reset here. With kN_m_C the
        // baked file carries the UNITS "KN" "M" "C" line checked in the double-click test.
        ggGHUtil.Units = SAPModel.UNITS.kN_m_C;
        ggGHUtil.NewModel = ggGHUtil.UpdateTag = ggGHUtil.LicenseSuppression = ggGHUtil.ClipboardSummary = false;
        // u is 1 divided by metres per document unit, so every coordinate and length below is
        // written in metres and scaled into the document's units.
        double u = 1 / DALSALIO.DALSALIORhino.GGRhino.metresPerUnit(units);
        // The saved path gives each run its own temporary folder. Baked files are named after the
        // definition (model.e2k, model.ifc, model_1.e2k) and are read back from this directory.
        doc.FilePath = Path.Combine(Host.TempFolder(), "model.gh");
        Func<double, double, double, GH_Point> pt = (x, y, z) => new GH_Point(new Point3d(x * u, y * u, z * u));
        var steel = doc.Add(new ggCreateEIMaterial());
        steel.Set<GH_String>(0, "S355");
        var timber = doc.Add(new ggCreateOrthotropicMaterial());
        timber.Set<GH_String>(0, "TIMBER");
        timber.Set<GH_Number>(3, 500.0);
        var w14 = doc.Add(new ggCreateSectionProperty());
        w14.Set<IGH_Goo>(0, new GH_String("W14X90"));
        w14.Set<GH_String>(1, "W14X90");
        w14.Wire(2, steel);
        w14.Set<GH_String>(4, "Sections8.pro");
        var rect = doc.Add(new ggCreateSectionProperty());
        // The rectangular profile comes out as SHAPE "Rectangular" D 0.3 B 0.2 in the baked file.
        rect.Set<IGH_Goo>(0, new DALSALIO.GH_StructProfile(new PropertyTests.RectProfile()));
        rect.Set<GH_String>(1, "R300");
        rect.Wire(2, steel);
        var slab = doc.Add(new ssiCreateSlabProp());
        slab.Set<GH_String>(0, "SLAB1");
        slab.Set<GH_Number>(1, 0.2 * u);
        slab.Wire(2, steel);
        slab.Set<GH_Integer>(3, 1);
        var wall = doc.Add(new ssiCreateWallProp());
        wall.Set<GH_String>(0, "WALL1");
        wall.Set<GH_Number>(1, 0.25 * u);
        wall.Wire(2, timber);
        // Setting the first three flags gives RESTRAINT "UX UY UZ" in the text file and three true
        // booleans in the IFC boundary condition.
        var restraint = doc.Add(new ggNodeRestraint());
        restraint.Set<GH_Boolean>(0, true);
        restraint.Set<GH_Boolean>(1, true);
        restraint.Set<GH_Boolean>(2, true);
        var atts = doc.Add(new ggNodeAtts());
        atts.Wire(1, restraint);
        // The last stiffness of 500 is baked as RZ 0.5 in the text file and as
        // IFCROTATIONALSTIFFNESSMEASURE(500.) in IFC.
        atts.Set<IGH_Goo>(2, new GH_NodeSupport(new StructNodeSupport(0, 0, 0, 0, 0, 500)));
        // The support node at the origin carries the restraint and spring; the top node at height
        // 3 has no attributes and is the target of the point force.
        var support = doc.Add(new ggCreateOrFindNodeAtts());
        support.Set<GH_Point>(0, pt(0, 0, 0));
        support.Wire(1, atts);
        var top = doc.Add(new ggCreateOrFindNodeAtts());
        top.Set<GH_Point>(0, pt(0, 0, 3));
        // Flags 4 and 5 become RELEASE "M2J M3J" on frame 2, the beam that uses these attributes.
        var release = doc.Add(new ggBeamRelease());
        release.Set<GH_Boolean>(4, true);
        release.Set<GH_Boolean>(5, true);
        var beamAtts = doc.Add(new ggBeamAtts());
        beamAtts.Wire(2, release);
        // Start and end points are parallel lists: (0,0,3) to (0,0,0) is baked as a column,
        // (0,0,3) to (4,0,3) as a beam, and (4,0,0) to (0,0,3) as a brace.
        var frames = doc.Add(new ggCreateBeam());
        frames.Set<GH_Integer>(0, 1);
        frames.Set<IGH_Goo>(1, pt(0, 0, 3), pt(0, 0, 3), pt(4, 0, 0));
        frames.Set<IGH_Goo>(2, pt(0, 0, 0), pt(4, 0, 3), pt(0, 0, 3));
        frames.Wire(5, beamAtts);
        // The floor quad lies at height 3, so it sits on STORY1 together with the beam.
        var floor = doc.Add(new ggCreateFE());
        floor.Wire(0, slab);
        floor.Set<IGH_Goo>(1, pt(0, 0, 3));
        floor.Set<IGH_Goo>(2, pt(4, 0, 3));
        floor.Set<IGH_Goo>(3, pt(4, 3, 3));
        floor.Set<IGH_Goo>(4, pt(0, 3, 3));
        var panel = doc.Add(new ssiCreateArea());
        panel.Wire(0, wall);
        // The wall outline repeats its first point to close the polyline in the vertical plane x =
        // 4.
        panel.Set<GH_Curve>(1, new PolylineCurve(new[] { pt(4, 0, 0).Value, pt(4, 0, 3).Value, pt(4, 3, 3).Value, pt(4, 3, 0).Value, pt(4, 0, 0).Value }));
        var dead = doc.Add(new ssiLoadCase());
        dead.Set<GH_String>(0, "DEAD");
        dead.Set<GH_LoadCaseType>(1, new GH_LoadCaseType(SAPLoadPattern.LOADTYPE.DEAD));
        // Input 2 is the self-weight factor and appears as SELFWEIGHT 1 on the DEAD pattern.
        dead.Set<GH_Number>(2, 1.0);
        var live = doc.Add(new ssiLoadCase());
        live.Set<GH_String>(0, "LIVE");
        live.Set<GH_LoadCaseType>(1, new GH_LoadCaseType(SAPLoadPattern.LOADTYPE.LIVE));
        var uls = doc.Add(new ssiLoadCombination());
        uls.Set<GH_String>(0, "ULS");
        // Wiring order sets member order. The factors 1.35 and 1.5 pair with DEAD and LIVE in that
        // order, giving the two COMBO SF lines.
        uls.Wire(1, dead);
        uls.Wire(1, live);
        uls.Set<GH_Number>(2, 1.35, 1.5);
        var env = doc.Add(new ssiLoadCombination());
        env.Set<GH_String>(0, "ENV");
        // ENV takes the ULS combination as its member and sets no factor; it is baked as LOADCOMBO
        // "ULS" with SF 1.
        env.Wire(1, uls);
        env.Set<GH_LoadComboType>(3, new GH_LoadComboType(StructLoadCaseCombination.Type.ENVELOPE));
        var force = doc.Add(new ssiLoadNode());
        force.Wire(0, live);
        force.Wire(1, top);
        // This -10 kN force appears as FZ -10 in kN, as -10000 in the IFC output and as FZ
        // -2.248089431 when the bake is set to kips.
        force.Set<GH_Vector>(2, new Vector3d(0, 0, -10));
        force.Set<GH_ForceUnit>(3, new GH_ForceUnit(Units.Force.kN));
        var settle = doc.Add(new ssiLoadNodeDisp());
        settle.Wire(0, dead);
        settle.Wire(1, support);
        // Scaled like the coordinates, so the settlement is 0.01 m in any document unit; it is
        // baked as a GROUNDDISP point load on BASE.
        settle.Set<GH_Vector>(2, new Vector3d(0, 0, -0.01 * u));
        var udl = doc.Add(new ssiLoadBeamUDL());
        udl.Wire(0, dead);
        // Loads aim at elements through a numbered list instead of a wire. Element 2 is the beam.
        udl.Set<IGH_Goo>(1, List(StructListType.ELEMENT, 2));
        udl.Set<GH_Number>(2, 5.0);
        udl.Set<GH_Direction>(3, new GH_Direction(DIRECTION.GRAVITY));
        udl.Set<GH_ForcePerLength>(6, new GH_ForcePerLength(Units.ForcePerLength.kNm));
        var patch = doc.Add(new ssiLoadBeamPatch());
        patch.Wire(0, dead);
        patch.Set<IGH_Goo>(1, List(StructListType.ELEMENT, 2));
        // The patch runs from 5 to 8 over the whole beam. IFC writes it as two linear forces,
        // -5000 and -8000, at positions 0 and 4.
        patch.Set<GH_Number>(3, 5.0);
        patch.Set<GH_Number>(5, 8.0);
        patch.Set<GH_Direction>(6, new GH_Direction(DIRECTION.GRAVITY));
        patch.Set<GH_ForcePerLength>(9, new GH_ForcePerLength(Units.ForcePerLength.kNm));
        var temp = doc.Add(new ssiLoadBeamTemp());
        temp.Wire(0, live);
        temp.Set<IGH_Goo>(1, List(StructListType.ELEMENT, 1));
        temp.Set<GH_Number>(2, 20.0);
        temp.Set<GH_LoadTempBeamType>(3, new GH_LoadTempBeamType(StructLoadBeamTemp.TYPE.UNIFORM));
        var pressure = doc.Add(new ssiLoadAreaUniform());
        pressure.Wire(0, live);
        pressure.Wire(1, floor);
        pressure.Set<GH_Number>(2, 2.5);
        pressure.Set<GH_Integer>(3, 2);
        pressure.Set<GH_Pressure>(6, new GH_Pressure(Units.Stress.kPa));
        var areaTemp = doc.Add(new ssiLoadAreaTemp());
        areaTemp.Wire(0, live);
        // The area list targets SAP area 2, the wall panel, rather than the finite element floor.
        areaTemp.Set<IGH_Goo>(1, List(StructListType.SAPareas, 2));
        areaTemp.Set<GH_Number>(2, 20.0);
        // The bake component is added last and has no wires. It only needs the model the solution
        // builds.
        bake = doc.Add(new GH_GGBakeStructure());
        // One solution without expiring all objects fills the model that every bake in the tests
        // writes.
        doc.NewSolution(false);
        return doc;
    }

    /// <summary>
    /// Builds a list of the given type, named "L", holding the given ids.
    /// </summary>
    internal static GH_List List(StructListType type, params int[] ids)
    {
        GH_List l = new GH_List(type);
        l.setList("L", 1, ids.ToList(), null, Color.Empty);
        return l;
    }

    /// <summary>
    /// The component's context menu is built and flattened to its top items plus one level of
    /// submenus. The first item whose text matches exactly is clicked, and First throws if none
    /// matches.
    /// </summary>
    internal static void Click(GH_DocumentObject o, string item)
    {
        ToolStripDropDownMenu menu = new ToolStripDropDownMenu();
        o.AppendMenuItems(menu);
        IEnumerable<ToolStripMenuItem> all = menu.Items.OfType<ToolStripMenuItem>();
        all = all.Concat(all.SelectMany(i => i.DropDownItems.OfType<ToolStripMenuItem>())).ToList();
        all.First(i => i.Text == item).PerformClick();
    }

    [Fact]
    public void DoubleClickBakesTheModelAsAnEtabsTextFile()
    {
        GH_GGBakeStructure bake;
        var doc = Definition(out bake);
        // Host.Capture collects console output during a left double click, which bakes without any
        // menu.
        string printed = Host.Capture(() => bake.Attributes.RespondToMouseDoubleClick(Instances.ActiveCanvas,
            new GH_CanvasMouseEvent(Instances.ActiveCanvas.Viewport, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0))));
        // The baked path is printed, and the file sits beside the definition with the e2k
        // extension.
        string file = Path.Combine(Path.GetDirectoryName(doc.FilePath), "model.e2k");
        Assert.Contains(file, printed);
        string[] e2k = File.ReadAllLines(file);
        // Each entry must equal a whole line of the file. Points carry plan coordinates only, so
        // the column runs between point 1 on two stories.
        foreach (string line in new[]
        {
            "  UNITS  \"KN\"  \"M\"  \"C\"",
            "  STORY \"STORY1\"  HEIGHT 3",
            "  STORY \"BASE\"  ELEV 0",
            "  MATERIAL  \"S355\"  TYPE \"Steel\"  WEIGHTPERVOLUME 76.9822025  MASSPERVOLUME 7.85",
            "  MATERIAL  \"S355\"  SYMTYPE \"Isotropic\"  E 205000000  U 0.3  A 1.2E-05  DAMPRATIO 0",
            "  FRAMESECTION  \"W14X90\"  MATERIAL \"S355\"  SHAPE \"W14X90\"  FILE \"Sections8.pro\"",
            "  FRAMESECTION  \"R300\"  MATERIAL \"S355\"  SHAPE \"Rectangular\"  D 0.3  B 0.2",
            "  SHELLPROP  \"SLAB1\"  PROPTYPE \"Slab\"  MATERIAL \"S355\"  MODELINGTYPE \"ShellThin\"  SLABTHICKNESS 0.2",
            "  SHELLPROP  \"WALL1\"  PROPTYPE \"Wall\"  MATERIAL \"TIMBER\"  MODELINGTYPE \"ShellThick\"  WALLTHICKNESS 0.25",
            "  POINT \"1\"  0  0",
            "  LINE  \"1\"  COLUMN  \"1\"  \"1\"  1",
            "  LINE  \"2\"  BEAM  \"1\"  \"3\"  0",
            "  LINE  \"3\"  BRACE  \"3\"  \"1\"  1",
            "  AREA  \"1\"  FLOOR  4  \"1\"  \"3\"  \"5\"  \"6\"  0  0  0  0",
            "  AREA  \"2\"  PANEL  4  \"3\"  \"3\"  \"5\"  \"5\"  1  0  0  1",
            "  POINTASSIGN  \"1\"  \"BASE\"  RESTRAINT \"UX UY UZ\"",
            "  POINTASSIGN  \"1\"  \"BASE\"  SPRING  UX 0  UY 0  UZ 0  RX 0  RY 0  RZ 0.5",
            "  LINEASSIGN  \"2\"  \"STORY1\"  SECTION \"W14X90\"  ANG 0  CARDINALPT 10  RELEASE \"M2J M3J\"",
            "  AREAASSIGN  \"1\"  \"STORY1\"  SECTION \"SLAB1\"  ANG 0",
            "  LOADPATTERN \"DEAD\"  TYPE  \"Dead\"  SELFWEIGHT  1",
            "  POINTLOAD  \"1\"  \"STORY1\"  TYPE \"FORCE\"  LC \"LIVE\"  FX 0  FY 0  FZ -10",
            "  POINTLOAD  \"1\"  \"BASE\"  TYPE \"GROUNDDISP\"  LC \"DEAD\"  UX 0  UY 0  UZ -0.01",
            "  LINELOAD  \"2\"  \"STORY1\"  TYPE \"UNIFF\"  DIR \"GRAV\"  LC \"DEAD\"  FVAL 5",
            "  LINELOAD  \"2\"  \"STORY1\"  TYPE \"TRAPF\"  DIR \"GRAV\"  LC \"DEAD\"  FSTART 5  FEND 8  RDSTART 0  RDEND 1",
            "  LINELOAD  \"1\"  \"STORY1\"  TYPE \"TEMP\"  LC \"LIVE\"  T 20",
            "  AREALOAD  \"1\"  \"STORY1\"  TYPE \"UNIFF\"  DIR \"Z\"  LC \"LIVE\"  FVAL 2.5",
            "  AREALOAD  \"2\"  \"STORY1\"  TYPE \"TEMP\"  LC \"LIVE\"  T 20",
            "  COMBO \"ULS\"  TYPE \"Linear Add\"",
            "  COMBO \"ULS\"  LOADCASE \"DEAD\"  SF 1.35",
            "  COMBO \"ULS\"  LOADCASE \"LIVE\"  SF 1.5",
            "  COMBO \"ENV\"  TYPE \"Envelope\"",
            "  COMBO \"ENV\"  LOADCOMBO \"ULS\"  SF 1",
        })
            Assert.Contains(line, e2k);
        // The end marker must be the very last line, so nothing is appended after the model.
        Assert.Equal("$ END OF MODEL FILE", e2k.Last());
    }

    [Fact]
    public void BakeWritesTheChosenSapUnitsAndTheToggles()
    {
        GH_GGBakeStructure bake;
        // A millimetre document is used with kip_in_F units, so the output must convert from both.
        var doc = Definition(out bake, Rhino.UnitSystem.Millimeters);
        Click(bake, "kip_in_F");
        Click(bake, "New Model Each Bake");
        Click(bake, "Tag for Update/Replace");
        Click(bake, "Clipboard Summary");
        // With New Model Each Bake on, the second bake writes model_1.e2k and leaves model.e2k in
        // place.
        string printed = Host.Capture(() => { Click(bake, "Bake Model"); Click(bake, "Bake Model"); });
        string dir = Path.GetDirectoryName(doc.FilePath);
        // The clipboard summary names the latest file and counts 7 nodes, 3 frames and 2 areas.
        Assert.Contains("model_1.e2k: 7 nodes, 3 frames, 2 areas", Clipboard.GetText());
        Assert.True(File.Exists(Path.Combine(dir, "model_1.e2k")));
        string[] e2k = File.ReadAllLines(Path.Combine(dir, "model.e2k"));
        Assert.Contains("  UNITS  \"KIP\"  \"IN\"  \"F\"", e2k);
        // 4 m divided by 0.0254 m per inch gives 157.480315. The GUID suffix comes from the Tag
        // for Update/Replace toggle.
        Assert.Contains(e2k, l => l.StartsWith("  POINT \"3\"  157.480315  0  GUID \""));
        Assert.Contains(e2k, l => l.StartsWith("  POINTLOAD  \"1\"  \"STORY1\"  TYPE \"FORCE\"  LC \"LIVE\"  FX 0  FY 0  FZ -2.248089431"));
        // The captured output must include this licence warning, which names the machine.
        Assert.Contains("License warning: The licence server refused a licence of ETABS for " + Environment.MachineName + ".", printed);
        Click(bake, "Suppress License Warnings");
        // Once suppression is toggled on, a further bake prints no licence warning.
        Assert.DoesNotContain("License warning", Host.Capture(() => Click(bake, "Bake Model")));
    }

    [Fact]
    public void BakeSettingsAreSavedWithTheDocumentAndUnitsFollowRhinoWhenNoneSaved()
    {
        var bake = new GH_GGBakeStructure();
        ggGHUtil.Units = SAPModel.UNITS.N_m_C;
        ggGHUtil.NewModel = true;
        ggGHUtil.UpdateTag = false;
        var chunk = new GH_IO.Serialization.GH_Chunk("bake");
        // Write stores the current static units and toggles in the chunk. Read must restore them
        // after the statics are changed.
        bake.Write(chunk);
        ggGHUtil.Units = SAPModel.UNITS.kip_ft_F;
        ggGHUtil.NewModel = false;
        ggGHUtil.UpdateTag = true;
        bake.Read(chunk);
        Assert.Equal(new object[] { SAPModel.UNITS.N_m_C, true, false }, new object[] { ggGHUtil.Units, ggGHUtil.NewModel, ggGHUtil.UpdateTag });
        Host.NewDocument(Rhino.UnitSystem.Millimeters);
        // A chunk without saved settings makes units follow the active Rhino document, so a
        // millimetre document gives kN_mm_C.
        bake.Read(new GH_IO.Serialization.GH_Chunk("empty"));
        Assert.Equal(SAPModel.UNITS.kN_mm_C, ggGHUtil.Units);
    }

    [Fact]
    public void BakeToIfc4WritesTheStructuralAnalysisModel()
    {
        GH_GGBakeStructure bake;
        var doc = Definition(out bake);
        Click(bake, "Bake Model to IFC4");
        string ifc = File.ReadAllText(Path.Combine(Path.GetDirectoryName(doc.FilePath), "model.ifc"));
        // Counts occurrences of "=NAME(", so entity names that only share a prefix, such as the
        // load entities, are not counted.
        Func<string, int> count = e => ifc.Split(new[] { "=" + e + "(" }, StringSplitOptions.None).Length - 1;
        Assert.StartsWith("ISO-10303-21;", ifc);
        Assert.Contains("FILE_SCHEMA(('IFC4'));", ifc);
        // Expected counts are 7 nodes, 3 frames, 2 areas, 4 load groups (two cases and two
        // combinations) and 2 point actions (the force and the settlement).
        Assert.Equal(new[] { 7, 3, 2, 4, 2 }, new[] { "IFCSTRUCTURALPOINTCONNECTION", "IFCSTRUCTURALCURVEMEMBER", "IFCSTRUCTURALSURFACEMEMBER",
            "IFCSTRUCTURALLOADGROUP", "IFCSTRUCTURALPOINTACTION" }.Select(count));
        Assert.Contains("',IFCBOOLEAN(.T.),IFCBOOLEAN(.T.),IFCBOOLEAN(.T.),IFCBOOLEAN(.F.),IFCBOOLEAN(.F.),IFCROTATIONALSTIFFNESSMEASURE(500.))", ifc);
        Assert.Contains("IFCSTRUCTURALLOADSINGLEFORCE('LIVE',0.,0.,-10000.,0.,0.,0.)", ifc);
        // The back references tie the configuration to both linear forces at positions 0 and 4,
        // the beam's length. The curve action must then point at that configuration.
        Assert.Matches(@"#(\d+)=IFCSTRUCTURALLOADLINEARFORCE\('DEAD',0\.,0\.,-5000\.,0\.,0\.,0\.\);\s+#(\d+)=IFCSTRUCTURALLOADLINEARFORCE\('DEAD',0\.,0\.,-8000\.,0\.,0\.,0\.\);\s+"
            + @"#(\d+)=IFCSTRUCTURALLOADCONFIGURATION\('DEAD',\(#\1,#\2\),\(\(0\.\),\(4\.\)\)\);\s+#\d+=IFCSTRUCTURALCURVEACTION\([^;]*,#\3,[^;]*,\.LINEAR\.\);", ifc);
        // Collects the first string argument, the GlobalId, of the project, relationship and
        // non-load structural entities.
        List<string> ids = Regex.Matches(ifc, @"=IFC(PROJECT|REL\w+|STRUCTURAL(?!LOAD)\w+)\('([^']*)'").Cast<Match>().Select(g => g.Groups[2].Value).ToList();
        // Each id has 22 characters from the IFC base-64 alphabet with a first character of 0 to
        // 3, and no id may repeat.
        Assert.All(ids, g => Assert.Matches("^[0-3][0-9A-Za-z_$]{21}$", g));
        Assert.Equal(ids.Count, ids.Distinct().Count());
        Assert.Contains(",.LOAD_CASE.,.PERMANENT_G.,.DEAD_LOAD_G.,1.,$)", ifc);
        Assert.Contains("),$,#", ifc);
        Assert.Contains(",1.35);", ifc);
        Assert.Contains("IFCMATERIAL('TIMBER',$,$)", ifc);
        // The file ends with CRLF after the closing marker.
        Assert.EndsWith("END-ISO-10303-21;\r\n", ifc);
    }

    [Fact]
    public void MenuItemsStartTheAnalysisProgramOnTheLastBake()
    {
        GH_GGBakeStructure bake;
        var doc = Definition(out bake);
        string report = Path.Combine(Host.TempFolder(), "report.txt");
        Environment.SetEnvironmentVariable("GGETABS_ANALYSIS_REPORT", report);
        // With the program variable cleared, the menu prints a hint to set it instead of starting
        // anything.
        Environment.SetEnvironmentVariable("GGETABS_ANALYSIS_PROGRAM", null);
        Assert.Contains("set GGETABS_ANALYSIS_PROGRAM", Host.Capture(() => Click(bake, "New SAP Application")));
        Environment.SetEnvironmentVariable("GGETABS_ANALYSIS_PROGRAM", Path.Combine(Path.GetDirectoryName(new Uri(typeof(BakeTests).Assembly.CodeBase).LocalPath), "ETABS.exe"));
        Click(bake, "New SAP Application");
        Click(bake, "Bake Model");
        Click(bake, "Open Model in SAP");
        string file = Path.Combine(Path.GetDirectoryName(doc.FilePath), "model.e2k");
        // The program runs apart from the test. This polls for up to 100 times 100 ms until the
        // report holds two lines.
        for (int i = 0; i < 100 && (!File.Exists(report) || File.ReadAllLines(report).Length < 2); i++)
            System.Threading.Thread.Sleep(100);
        // Sorting by length makes the check independent of which launch wrote first; the "new
        // model" line is the shorter one.
        Assert.Equal(new[] { "ETABS stand-in: new model", "ETABS stand-in: opened " + file }, File.ReadAllLines(report).OrderBy(l => l.Length));
    }

    [Fact]
    public void TheSwitchLaysItselfOutAndRenders()
    {
        var doc = Host.NewDocument();
        var bake = doc.Add(new GH_GGBakeStructure());
        GH_Canvas canvas = Instances.ActiveCanvas;
        // Rendering at two zoom levels runs layout and drawing under both before the bounds are
        // checked.
        foreach (float zoom in new[] { 1f, 0.3f })
        {
            canvas.Viewport.Zoom = zoom;
            canvas.Refresh();
        }
        RectangleF b = bake.Attributes.Bounds;
        // The width is the caption width plus 10, at least 20, plus 40.
        Assert.Equal(Math.Max(20f, GH_FontServer.MeasureString("ggBake", GH_FontServer.Standard).Width + 10f) + 40, b.Width, 3);
        // The pixel 30 to the left of the right edge and 20 below the top must be dark grey.
        Assert.Equal(Color.FromArgb(50, 50, 50).ToArgb(), canvas.Image.GetPixel((int)b.Right - 30, (int)b.Y + 20).ToArgb());
    }

    [Fact]
    public void EveryValuePickerSetsOnEnterAndRestoresOnEscape()
    {
        var pickers = new Dictionary<GH_DocumentObject, string>
        {
            { new ParamForceUnit(), "kN" }, { new ParamMomentUnit(), "kip_ft" }, { new ParamForcePerLength(), "kipFT" }, { new ParamStress(), "MPa" },
            { new ParamPressure(), "kPa" }, { new ParamMass(), "t" }, { new ParamAreaUnit(), "m2" }, { new ParamDirection(), "PROJ_GLOBAL_Y" },
            { new ParamAxisRef(), "GLOBAL" }, { new ParamLoadCaseType(), "WIND" }, { new ParamLoadComboType(), "SRSS" }, { new ggLoadTempBeamType(), "L" },
            { new ggParamInsertPoint(), "TR_TR" }, { new ggAreaPropType(), "PlateThick" },
        };
        // ggAreaPropType opens with ShellThin selected before any value is set.
        Assert.Equal("ShellThin", Host.List(Host.OpenPicker(new ggAreaPropType())).SelectedItem);
        foreach (var kv in pickers)
        {
            Control ui = Host.OpenPicker(kv.Key);
            Host.List(ui).SelectedItem = kv.Value;
            Host.Press(ui, Keys.Enter);
            // PersistentData is read by reflection because the pickers share no common type here.
            // Its items are joined with commas.
            Func<string> value = () => string.Join(",", ((System.Collections.IEnumerable)kv.Key.GetType().GetProperty("PersistentData").GetValue(kv.Key)).Cast<object>());
            Assert.Equal(kv.Value, value());
            ui = Host.OpenPicker(kv.Key);
            Assert.Equal(kv.Value, Host.List(ui).SelectedItem);
            // After Enter commits a value, choosing the first item and pressing Escape must leave
            // the committed value unchanged.
            Host.List(ui).SelectedIndex = 0;
            Host.Press(ui, Keys.Escape);
            Assert.Equal(kv.Value, value());
        }
    }
}
