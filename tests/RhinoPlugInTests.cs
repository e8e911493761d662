/*
 * Loads the plug-in through Host and checks file import, reading of baked files, and the draw,
 * reset and delete commands. It also checks saving the model to the 3dm and reading it back, and
 * the watcher that removes model elements when their Rhino objects are deleted. TwoStoreys is a
 * small hand-written model file. Import writes it to a temporary folder and imports it into a new
 * document of the given units, and the command tests reuse it. named returns the first object with
 * a given name in the active document. Model state is read from the static GGRhinoUtil.mModel, so
 * most tests begin with a new document and a fresh import.
 */
using System;
using System.IO;
using System.Linq;
using DALSALIO;
using DALSALIO.DALSALIORhino;
using DALSALIO.GH;
using DALSALIO.GH.Structure;
using DALSALIO.Structure;
using DALSALIO.Structure.Elements;
using DALSALIO.Structure.StructLoads;
using Grasshopper.Kernel;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.PlugIns;
using Xunit;

public class RhinoPlugInTests
{
    /// <summary>
    /// Storeys are listed from the top by height, giving elevations 0, 3 and 6.5 for BASE, FIRST
    /// and ROOF. The checks below on C2, D1 and F1 use 3 and 6.5.
    /// </summary>
    internal const string TwoStoreys = @"$ PROGRAM INFORMATION
  PROGRAM  ""ETABS""  VERSION ""9.7.4""
$ CONTROLS
  UNITS  ""KN""  ""M""  ""C""
$ STORIES - IN SEQUENCE FROM TOP
  STORY ""ROOF""  HEIGHT 3.5
  STORY ""FIRST""  HEIGHT 3
  STORY ""BASE""  ELEV 0
$ MATERIAL PROPERTIES
  MATERIAL  ""C30""  TYPE ""Concrete""  WEIGHTPERVOLUME 24  MASSPERVOLUME 2.4
  MATERIAL  ""C30""  SYMTYPE ""Isotropic""  E 3.3E+07  U 0.2  A 1E-05  DAMPRATIO 0.05
$ FRAME SECTIONS
  FRAMESECTION  ""C400""  MATERIAL ""C30""  SHAPE ""Rectangular""  D 0.4  B 0.4
$ SHELL PROPERTIES
  SHELLPROP  ""SLAB1""  PROPTYPE ""Slab""  MATERIAL ""C30""  MODELINGTYPE ""ShellThin""  SLABTHICKNESS 0.2
$ POINT COORDINATES
  POINT ""A""  0  0
  POINT ""B""  6  0
  POINT ""C""  6  4
  POINT ""D""  0  4
$ LINE CONNECTIVITIES
  LINE  ""C1""  COLUMN  ""A""  ""A""  1
  LINE  ""C2""  COLUMN  ""A""  ""A""  1
  LINE  ""B1""  BEAM  ""A""  ""B""  0
  LINE  ""D1""  BRACE  ""B""  ""A""  2
$ AREA CONNECTIVITIES
  AREA  ""F1""  FLOOR  4  ""A""  ""B""  ""C""  ""D""  0  0  0  0
$ POINT ASSIGNS
  POINTASSIGN  ""A""  ""BASE""  RESTRAINT ""UX UY UZ RX RY RZ""
$ LINE ASSIGNS
  LINEASSIGN  ""C1""  ""FIRST""  SECTION ""C400""  ANG 0  CARDINALPT 10
  LINEASSIGN  ""C2""  ""ROOF""  SECTION ""C400""
  LINEASSIGN  ""B1""  ""FIRST""  SECTION ""C400""  RELEASE ""M3I M3J""
  LINEASSIGN  ""D1""  ""ROOF""  SECTION ""C400""
$ AREA ASSIGNS
  AREAASSIGN  ""F1""  ""FIRST""  SECTION ""SLAB1""
$ LOAD PATTERNS
  LOADPATTERN ""DEAD""  TYPE  ""Dead""  SELFWEIGHT  1
$ SHELL OBJECT LOADS
  AREALOAD  ""F1""  ""FIRST""  TYPE ""UNIFF""  DIR ""GRAV""  LC ""DEAD""  FVAL 2
$ END OF MODEL FILE
";

    /// <summary>A new Rhino document with the two-storey file imported through File Import.</summary>
    internal static string Import(UnitSystem units)
    {
        Host.Load();
        RhinoDoc.Create(units);
        string file = Path.Combine(Host.TempFolder(), "two.e2k");
        File.WriteAllText(file, TwoStoreys);
        // ImportFile must return true, so a failed read stops the calling test here.
        Assert.True(FileImportPlugIn.ImportFile(Host.PlugInId, file));
        return file;
    }

    internal static RhinoObject named(string name) { return RhinoDoc.ActiveDoc.Objects.First(o => o.Attributes.Name == name); }

    [Fact]
    public void LoadOffersTheFileTypeAndShutdownStopsFollowingTheDocument()
    {
        Host.Load();
        var p = (FileImportPlugIn)PlugIn.Find(Host.PlugInId);
        // Loading registers exactly one file type, for the e2k extension.
        Assert.Equal(new[] { "ETABS Structural Data (*.e2k)", ".e2k" }, p.FileTypes.Types.Single());
        Assert.NotNull(RhinoApp.GetPlugInObject(Host.PlugInId));
        RhinoDoc.Create(UnitSystem.Millimeters);
        // A millimetre document sets the scale to 0.001. After unloading, a switch to feet is not
        // followed, and reloading picks up the feet scale 0.3048.
        Assert.Equal(0.001, GGRhino.mScaleFromCAD);
        PlugIn.UnloadPlugIn(Host.PlugInId);
        RhinoDoc.ActiveDoc.ModelUnitSystem = UnitSystem.Feet;
        Assert.Equal(0.001, GGRhino.mScaleFromCAD);
        Guid id;
        PlugIn.LoadPlugIn(Host.PlugInPath, out id);
        Assert.Equal(0.3048, GGRhino.mScaleFromCAD);
    }

    [Fact]
    public void ImportReadsAHandWrittenFileAndDrawsItInMetresAndMillimetres()
    {
        foreach (UnitSystem units in new[] { UnitSystem.Meters, UnitSystem.Millimeters })
        {
            Import(units);
            // u scales the expected coordinates from the file's metres into the document's units.
            double u = units == UnitSystem.Meters ? 1 : 1000;
            // Seven nodes, four frames and one floor, in that order.
            Assert.Equal("Point Point Point Point Point Point Point Curve Curve Curve Curve Brep",
                string.Join(" ", RhinoDoc.ActiveDoc.Objects.Select(o => o.ObjectType)));
            Curve brace = (Curve)named("D1").Geometry;
            Assert.Equal(new Point3d(6 * u, 0, 0), brace.PointAtStart);
            Assert.Equal(new Point3d(0, 0, 6.5 * u), brace.PointAtEnd);
            Assert.Equal(new Point3d(0, 0, 3 * u), ((Curve)named("C2").Geometry).PointAtStart);
            BoundingBox floor = ((Brep)named("F1").Geometry).GetBoundingBox(true);
            Assert.Equal(new Point3d(6 * u, 4 * u, 3 * u), floor.Max);
            // Each drawn frame carries a user string that holds its kind and model ID.
            Assert.Equal("FRAME " + GGRhinoUtil.mModel.Frames.Items.Single(f => f.Name == "B1").ID, named("B1").Attributes.GetUserString(StructTag.Key));
        }
        StructModel m = GGRhinoUtil.mModel;
        Assert.Equal("RRRRRR", m.Nodes.Items.Single(n => n.Restraint != null).Restraint.ToString());
        // The M3I M3J release on B1 shows as 000001 at end A.
        Assert.Equal("000001", m.Frames.Items.Single(f => f.Name == "B1").Atts.ReleaseA.ToString());
        // The file is in kN and m, and the values are expected in N: E 3.3E+07 becomes 33e9, mass
        // 2.4 becomes density 2400, and the gravity load of 2 becomes -2000 along Z.
        Assert.Equal(33e9, ((DALSALIO.Structure.SAP.SapMaterial)m.Materials.Items.Single()).E, 0);
        Assert.Equal(2400, m.Materials.Items.Single().Density, 6);
        StructLoadAreaUniform load = (StructLoadAreaUniform)m.Loads.Items.Single();
        Assert.Equal(new object[] { CARTAXIS.Z, -2000.0 }, new object[] { load.Direction, load.Value });
    }

    [Fact]
    public void InterpretReadsAGrasshopperBakeAndReportsAMissingFile()
    {
        GH_GGBakeStructure bake;
        GH_Document doc = BakeTests.Definition(out bake);
        BakeTests.Click(bake, "Bake Model");
        string file = Path.Combine(Path.GetDirectoryName(doc.FilePath), "model.e2k");
        RhinoDoc.Create(UnitSystem.Millimeters);
        // Bake writes model.e2k beside the definition. Reading it into a millimetre document gives
        // 7 points, 3 curves and 2 Breps.
        Host.Run("ggInterpretETABS " + file);
        Assert.Equal("Point Point Point Point Point Point Point Curve Curve Curve Brep Brep", string.Join(" ", RhinoDoc.ActiveDoc.Objects.Select(o => o.ObjectType)));
        Curve beam = (Curve)named("2").Geometry;
        Assert.Equal(new Point3d(0, 0, 3000), beam.PointAtStart);
        Assert.Equal(new Point3d(4000, 0, 3000), beam.PointAtEnd);
        Assert.Contains("Could not read", Host.Run("ggInterpretETABS " + file + ".missing"));
        // Renaming point 1 to X makes the file unreadable, and both the import and the command
        // then report failure.
        File.WriteAllText(file + ".bad", File.ReadAllText(file).Replace("POINT \"1\"", "POINT \"X\""));
        Assert.Contains("Could not read", Host.Run("ggInterpretETABS " + file + ".bad"));
        Assert.False(FileImportPlugIn.ImportFile(Host.PlugInId, file + ".bad") || RhinoApp.RunScript("ggInterpretETABS " + file + ".bad", false));
        // After these failed reads, the model still holds the 7 loads read from the good file.
        Assert.Equal(7, GGRhinoUtil.mModel.Loads.Count);
        // The edited area record is expected to make area 1 non-planar, and the command reports
        // it.
        File.WriteAllText(file + ".warped", File.ReadAllText(file).Replace("\"6\"  0  0  0  0", "\"6\"  0  0  0  1"));
        Assert.Contains("Area 1 is not planar", Host.Run("ggInterpretETABS " + file + ".warped"));
    }

    [Fact]
    public void DrawResetAndDeleteTheModel()
    {
        Import(UnitSystem.Meters);
        // Drawing again after import adds no objects. Reset empties the model but keeps the 12
        // objects, while delete removes both.
        Host.Run("ggETABSDrawModel");
        Assert.Equal(12, RhinoDoc.ActiveDoc.Objects.Count);
        Host.Run("ggETABSResetModel");
        Assert.Equal(0, GGRhinoUtil.mModel.Nodes.Count);
        Assert.Equal(12, RhinoDoc.ActiveDoc.Objects.Count);
        Import(UnitSystem.Meters);
        Host.Run("ggETABSDeleteModel");
        Assert.Equal(0, RhinoDoc.ActiveDoc.Objects.Count);
        Assert.Equal(0, GGRhinoUtil.mModel.Frames.Count);
    }

    [Fact]
    public void TheModelIsSavedInAndReadBackFromThe3dm()
    {
        Import(UnitSystem.Meters);
        // Deleting C1's object removes that frame, so the saved state has three frames.
        RhinoDoc.ActiveDoc.Objects.Delete(named("C1").Id, true);
        Func<string> state = () => string.Join(" ", GGRhinoUtil.mModel.Nodes.Items.Cast<StructObj>().Concat(GGRhinoUtil.mModel.Frames.Items)
            .Concat(GGRhinoUtil.mModel.Areas.Items).Select(o => o.ID + o.Name));
        string before = state();
        Guid uuid = GGRhinoUtil.mModel.Frames.Items.First().Uuid;
        BinaryArchiveWriter saved = PlugIn.SaveDocument(Host.PlugInId, RhinoDoc.ActiveDoc, new FileWriteOptions { FileVersion = 6 });
        // Saving only selected objects writes no plug-in data.
        Assert.Null(PlugIn.SaveDocument(Host.PlugInId, RhinoDoc.ActiveDoc, new FileWriteOptions { FileVersion = 6, WriteSelectedObjectsOnly = true }));
        PlugIn.OpenDocument(Host.PlugInId, RhinoDoc.ActiveDoc, saved.ToReader());
        // After reopening, deleting the base point at the origin still leaves C2, B1 and D1.
        RhinoDoc.ActiveDoc.Objects.Delete(RhinoDoc.ActiveDoc.Objects.First(o => o.Geometry is Point && ((Point)o.Geometry).Location == Point3d.Origin).Id, true);
        Assert.Equal(new[] { "C2", "B1", "D1" }, GGRhinoUtil.mModel.Frames.Items.Select(f => f.Name));
        Host.Run("ggETABSResetModel");
        // Reset followed by reopening restores the same IDs, names and frame UUID as before
        // saving.
        PlugIn.OpenDocument(Host.PlugInId, RhinoDoc.ActiveDoc, saved.ToReader());
        Assert.Equal(before, state());
        Assert.Equal(uuid, GGRhinoUtil.mModel.Frames.Items.First().Uuid);
        Host.Run("ggETABSDeleteModel");
        // 10 objects remain: the twelve imported less the two deleted by hand.
        Assert.Equal(10, RhinoDoc.ActiveDoc.Objects.Count);
    }

    [Fact]
    public void TheEventWatcherKeepsTheModelInStepUntilDisabled()
    {
        Import(UnitSystem.Meters);
        // Deleting a frame's object removes that frame from the model.
        RhinoDoc.ActiveDoc.Objects.Delete(named("B1").Id, true);
        Assert.Equal(3, GGRhinoUtil.mModel.Frames.Count);
        RhinoObject a = RhinoDoc.ActiveDoc.Objects.First(o => o.ObjectType == ObjectType.Point && ((Point)o.Geometry).Location == new Point3d(0, 0, 6.5));
        // Deleting the node at (0,0,6.5) removes D1 and C2 together with their drawn objects.
        RhinoDoc.ActiveDoc.Objects.Delete(a.Id, true);
        Assert.Equal(new[] { "C1" }, GGRhinoUtil.mModel.Frames.Items.Select(f => f.Name));
        Assert.Equal(0, RhinoDoc.ActiveDoc.Objects.Count(o => o.Attributes.Name == "D1" || o.Attributes.Name == "C2"));
        try
        {
            // With the watcher off, deleting C1's object leaves the model's frames unchanged.
            Host.Run("ggETABSDisableEventWatcher");
            RhinoDoc.ActiveDoc.Objects.Delete(named("C1").Id, true);
            Assert.Single(GGRhinoUtil.mModel.Frames.Items);
        }
        finally
        {
            // Unloading and reloading the plug-in in finally resets it for later tests, even when
            // an assertion fails.
            Guid id;
            PlugIn.UnloadPlugIn(Host.PlugInId);
            PlugIn.LoadPlugIn(Host.PlugInPath, out id);
        }
    }
}
