/*
 * Runs the plug-in's Rhino commands by script and checks what they print, write or change in the
 * active document and in GGRhinoUtil.mModel. Most tests start from the two-storey model that
 * RhinoPlugInTests.Import reads into a new document, or from a file baked through BakeTests. run
 * returns both whether the command succeeded and its captured output, which the refusal and
 * nothing-selected cases need; Host.Run returns only the output. Commands act on the current
 * selection, so tests select or unselect objects before running them.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DALSALIO;
using DALSALIO.GH;
using DALSALIO.Structure;
using DALSALIO.Structure.Elements;
using DALSALIO.Structure.SAP;
using Grasshopper.Kernel;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.PlugIns;
using Xunit;

public class RhinoCommandTests
{
    /// <summary>
    /// RunScript's result is stored through the lambda because Capture returns only the printed
    /// text.
    /// </summary>
    static bool run(string script, out string printed)
    {
        bool ok = false;
        printed = Host.Capture(() => ok = RhinoApp.RunScript(script, false));
        return ok;
    }

    [Fact]
    public void VersionPrintsThePlugInNameAndVersion()
    {
        string text = Host.Run("ggETABSVersion");
        Assert.Contains("ggRhinoETABS", text);
        Assert.Contains("Version 1.0.0.0", text);
    }

    [Fact]
    public void ExportPointsWritesEachNodesLabelAndCoordinates()
    {
        Host.Load();
        RhinoDoc.Create(UnitSystem.Meters);
        Host.Run("ggETABSDeleteModel");
        // With the model deleted, the export prints a message instead of writing a file.
        Assert.Contains("No ETABS model", Host.Run("ggETABSExportPoints x.csv"));
        RhinoPlugInTests.Import(UnitSystem.Millimeters);
        string file = Path.Combine(Host.TempFolder(), "points.csv");
        Host.Run("ggETABSExportPoints " + file);
        string[] lines = File.ReadAllLines(file);
        // There is one line per node, giving its label and coordinates in document units. The
        // metre file read into a millimetre document puts B at 6000.
        Assert.Equal(7, lines.Length);
        Assert.Contains("A,0,0,3000", lines);
        Assert.Contains("B,6000,0,0", lines);
    }

    [Fact]
    public void StructTextAndSelectionSummary()
    {
        RhinoPlugInTests.Import(UnitSystem.Millimeters);
        string text = Host.Run("ggETABSGetStructText");
        Assert.Contains("  UNITS  \"KN\"  \"MM\"  \"C\"", text);
        Assert.Contains("$ END OF MODEL FILE", text);
        string printed;
        // With nothing selected the summary command fails. After one frame and one area are
        // selected, it lists counts and names for each kind.
        Assert.False(run("ggETABSGetSelectSummary", out printed));
        RhinoPlugInTests.named("B1").Select(true);
        RhinoPlugInTests.named("F1").Select(true);
        Assert.True(run("ggETABSGetSelectSummary", out printed));
        Assert.Contains("0 nodes selected", printed);
        Assert.Contains("1 frames selected: B1", printed);
        Assert.Contains("1 areas selected: F1", printed);
    }

    [Fact]
    public void GenerateSplitsCurvesAtEndsPointsAndCrossingsThenFilterAndStraighten()
    {
        Host.Load();
        RhinoDoc.Create(UnitSystem.Meters);
        Host.Run("ggETABSResetModel");
        var objects = RhinoDoc.ActiveDoc.Objects;
        // A horizontal line, a line crossing it at (5,0), a kinked polyline, and a point on the
        // first line at (2,0).
        Guid[] ids =
        {
            objects.AddLine(new Point3d(0, 0, 0), new Point3d(10, 0, 0)),
            objects.AddLine(new Point3d(5, -5, 0), new Point3d(5, 5, 0)),
            objects.AddCurve(new PolylineCurve(new[] { new Point3d(0, 8, 0), new Point3d(5, 8, 0), new Point3d(10, 10, 0) })),
            objects.AddPoint(new Point3d(2, 0, 0)),
        };
        foreach (Guid id in ids) objects.Select(id);
        // Trace: the first line splits at 2 and 5 into 3 frames with 4 nodes. The crossing line
        // splits at 5 into 2 frames, adding 2 end nodes. The polyline stays one frame with 2
        // nodes. That makes 8 nodes, 6 frames and 14 drawn objects.
        Host.Run("ggETABSGenStructure");
        Assert.Equal(8, GGRhinoUtil.mModel.Nodes.Count);
        Assert.Equal(6, GGRhinoUtil.mModel.Frames.Count);
        Assert.Equal(14, GGRhinoUtil.mDrawn.Count);
        objects.UnselectAll();
        foreach (RhinoObject o in objects.Where(o => o.ObjectType == ObjectType.Curve && GGRhinoUtil.mDrawn.Contains(o.Id))) o.Select(true);
        // Of the selected drawn curves, only the kinked polyline ending at (10,10) stays selected
        // after filtering.
        Host.Run("ggETABSFilterNonAlignedElements");
        RhinoObject kinked = objects.GetSelectedObjects(false, false).Single();
        Assert.Equal(new Point3d(10, 10, 0), ((Curve)kinked.Geometry).PointAtEnd);
        // Straightening makes that curve linear and leaves no frame with a stored curve.
        Host.Run("ggETABSStraightenElements");
        Assert.True(((Curve)objects.Find(kinked.Id).Geometry).IsLinear());
        Assert.All(GGRhinoUtil.mModel.Frames.Items, b => Assert.Null(b.mCurve));
        objects.UnselectAll();
        string printed;
        // Filtering with nothing selected fails and says so.
        Assert.False(run("ggETABSFilterNonAlignedElements", out printed));
        Assert.Contains("Nothing selected", printed);
    }

    [Fact]
    public void PropsDialogAppliesTheChosenPropertyToTheSelection()
    {
        GH_GGBakeStructure bake;
        GH_Document doc = BakeTests.Definition(out bake);
        BakeTests.Click(bake, "Bake Model");
        RhinoDoc.Create(UnitSystem.Meters);
        // The baked model file is read into a metre document, then the dialog is opened on the
        // Brep named 1.
        Host.Run("ggInterpretETABS " + Path.Combine(Path.GetDirectoryName(doc.FilePath), "model.e2k"));
        RhinoDoc.ActiveDoc.Objects.First(o => o.ObjectType == ObjectType.Brep && o.Attributes.Name == "1").Select(true);
        Host.Run("ggETABSProps");
        Form f = Application.OpenForms.Cast<Form>().Single(x => x.Text.EndsWith("Properties"));
        try
        {
            ListBox list = f.Controls.OfType<ListBox>().Single();
            // The list shows section, shell and material names in this order. Picking WALL1 and
            // clicking the form's only button assigns it to area 1.
            Assert.Equal(new object[] { "W14X90", "R300", "SLAB1", "WALL1", "S355", "TIMBER" }, list.Items.Cast<object>());
            list.SelectedItem = "WALL1";
            f.Controls.OfType<Button>().Single().PerformClick();
        }
        finally { f.Close(); }
        Assert.Equal("WALL1", ((SAPArea)GGRhinoUtil.mModel.Areas[1]).Prop.Name);
    }

    [Fact]
    public void SelectStringSelectsByName()
    {
        RhinoPlugInTests.Import(UnitSystem.Meters);
        Host.Run("ggETABSSelectString B");
        // Three objects match: two named B and one named B1.
        Assert.Equal(new[] { "B", "B", "B1" }, RhinoDoc.ActiveDoc.Objects.GetSelectedObjects(false, false).Select(o => o.Attributes.Name).OrderBy(n => n));
        string printed;
        // Without an argument the command fails with a message.
        Assert.False(run("ggETABSSelectString", out printed));
        Assert.Contains("No text given", printed);
    }

    [Fact]
    public void LabelsOfNamesNodesElementsOrientationsAndConnectivity()
    {
        RhinoPlugInTests.Import(UnitSystem.Meters);
        // The plug-in's saved data is round-tripped into a fresh document before labelling, so the
        // labels are built from a reopened model.
        BinaryArchiveWriter saved = PlugIn.SaveDocument(Host.PlugInId, RhinoDoc.ActiveDoc, new FileWriteOptions { FileVersion = 6 });
        RhinoDoc.Create(UnitSystem.Meters);
        PlugIn.OpenDocument(Host.PlugInId, RhinoDoc.ActiveDoc, saved.ToReader());
        var objects = RhinoDoc.ActiveDoc.Objects;
        Host.Run("ggETABSLabelNodes");
        Assert.Equal(7, objects.Count(o => o.ObjectType == ObjectType.Point));
        Assert.Equal(7, objects.Count(o => o.ObjectType == ObjectType.TextDot));
        Host.Run("ggETABSLabelNames");
        // Running the name labeller twice leaves 12 dots rather than 17: the 7 node dots plus 5
        // name dots.
        Host.Run("ggETABSLabelNames");
        Assert.Equal(12, objects.Count(o => o.ObjectType == ObjectType.TextDot));
        Host.Run("ggETABSLabelElems");
        Host.Run("ggETABSLabelElemOrientations");
        Assert.Equal(12, objects.Count(o => o.Attributes.Name != null && o.Attributes.Name.Contains(".")));
        Host.Run("ggETABSContourConnectivity");
        StructNode a = GGRhinoUtil.mModel.Nodes.Items.Single(n => n.Location == new Point3d(0, 0, 3));
        Assert.Contains(objects, o => o.Geometry is TextDot && ((TextDot)o.Geometry).Text == "4" && ((TextDot)o.Geometry).Point == a.Point);
        // The total of 24 counts the 7 node dots, the 5 name dots and 12 more from the later
        // commands.
        Assert.Equal(7 + 5 + 5 + 7, objects.Count(o => o.ObjectType == ObjectType.TextDot));
        Host.Run("ggETABSDeleteModel");
        // Deleting the model removes every object in the document, labels included.
        Assert.Equal(0, objects.Count);
    }

    [Fact]
    public void LicenceRequestAndUpdateAreRefused()
    {
        string printed;
        // Both licence commands fail and print refused.
        Assert.False(run("ggETABSZZLicenseRequest", out printed));
        Assert.Contains("refused", printed);
        Assert.False(run("ggETABSZZLicenseUpdate", out printed));
        Assert.Contains("refused", printed);
    }
}
