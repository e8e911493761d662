/*
 * Builds material, section, slab, wall, axis, storey, beam and transform components on fresh
 * Grasshopper documents. It checks the property objects they output and what reaches the shared
 * ggGHUtil.mModel. Inputs are set by index or wired from another component's output, and
 * NewSolution computes everything before outputs are read. Documents created in millimetres check
 * that lengths enter the model in metres while Grasshopper outputs stay in document units.
 * RectProfile supplies a profile directly so a section can be made without a catalogue name. The
 * last test also checks casts to Rhino geometry and the reference text written to a GH_Chunk.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DALSALIO;
using DALSALIO.GH;
using DALSALIO.GH.Structure;
using DALSALIO.Structure;
using DALSALIO.Structure.Elements;
using DALSALIO.Structure.Props;
using DALSALIO.Structure.SAP;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;

public class PropertyTests
{
    /// <summary>A rectangular profile handed in by a caller (metres).</summary>
    internal class RectProfile : IStructProfileTyp
    {
        /// <summary>
        /// Depth and width in metres; they match the extent of the outline Profile draws, 0.3 in Y
        /// and 0.2 in X.
        /// </summary>
        public double h { get { return 0.3; } }
        public double b { get { return 0.2; } }
        public Curve Profile(double tol, InsertPoint ip, bool fillets)
        {
            // Tolerance, insertion point and fillet flag are ignored. The outline is always the
            // same rectangle centred on the origin, closed by repeating the first vertex.
            return new PolylineCurve(new[] { new Point3d(-0.1, -0.15, 0), new Point3d(0.1, -0.15, 0), new Point3d(0.1, 0.15, 0), new Point3d(-0.1, 0.15, 0), new Point3d(-0.1, -0.15, 0) });
        }
        /// <summary>
        /// Fills the closed outline to a planar Brep and takes the first one created.
        /// </summary>
        public Brep Face(double tol, InsertPoint ip, bool fillets) { return Brep.CreatePlanarBreps(Profile(tol, ip, fillets), tol)[0]; }
        public override string ToString() { return "R300x200"; }
    }

    [Fact]
    public void MaterialsComputeShearModulusWhenZero()
    {
        var doc = Host.NewDocument();
        var iso = doc.Add(new ggCreateEIMaterial());
        iso.Set<GH_String>(0, "S355");
        // The shear modulus is left at zero, so it is expected to be derived from E and Poisson's
        // ratio: 200e9 / (2 × (1 + 0.25)) = 80e9.
        iso.Set<GH_Number>(2, 200e9);
        iso.Set<GH_Number>(3, 0.25);
        var ortho = doc.Add(new ggCreateOrthotropicMaterial());
        ortho.Set<GH_String>(0, "TIMBER");
        ortho.Set<GH_Vector>(1, new Vector3d(12e9, 0.4e9, 0.4e9));
        ortho.Set<GH_Vector>(2, new Vector3d(0.5, 0.5, 0.5));
        // Only the middle shear modulus is given. The zero ones are expected as E/(2(1+nu)): G12 =
        // 12e9 / 3 = 4e9 and G23 = 0.4e9 / 3, while G13 keeps the given 0.7e9.
        ortho.Set<GH_Vector>(5, new Vector3d(0, 0.7e9, 0));
        doc.NewSolution(false);
        SapMaterial m = (SapMaterial)iso.Out<GH_StructMaterial>().Value;
        Assert.Equal(80e9, m.G, 0);
        SapMaterialOrtho o = (SapMaterialOrtho)ortho.Out<GH_StructMaterial>().Value;
        Assert.Equal(new[] { 4e9, 0.7e9, 0.4e9 / 3 }, new[] { o.G12, o.G13, o.G23 });
        // Each component adds one material to the model. The orthotropic material's text form
        // parses back to the same name.
        Assert.Equal(2, ggGHUtil.mModel.Materials.Count);
        Assert.Equal("TIMBER", SapMaterial.Parse(o.ToString()).Name);
    }

    [Fact]
    public void SectionsFromACatalogueNameOrAHandedInProfile()
    {
        var doc = Host.NewDocument();
        var mat = doc.Add(new ggCreateEIMaterial());
        mat.Set<GH_String>(0, "S355");
        var parms = doc.Add(new ggSectionPropertyParameters());
        parms.Set<GH_String>(3, "note");
        // The insert point and notes pass through the parameters component into the section's
        // Params.
        parms.Set<GH_StructPropInsertPoint>(1, new GH_StructPropInsertPoint(SAPSect.Cardinal.TC_TC));
        var cat = doc.Add(new ggCreateSectionProperty());
        cat.Set<IGH_Goo>(0, new GH_String("W14X90"));
        cat.Set<GH_String>(1, "B-W14");
        cat.Wire(2, mat);
        cat.Wire(3, parms);
        // Input 4 is stored on the section as File.
        cat.Set<GH_String>(4, "Sections8.pro");
        var prof = doc.Add(new ggCreateSectionProperty());
        // A profile instead of a string gives a Rectangular shape whose sizes come from
        // RectProfile: D = h = 0.3 and B = b = 0.2.
        prof.Set<IGH_Goo>(0, new GH_StructProfile(new RectProfile()));
        prof.Set<GH_String>(1, "R300");
        prof.Wire(2, mat);
        // The older SS component has no material wired, and it is expected to fall back to a
        // material named A992Fy50.
        var ss = doc.Add(new ssiCreateSectionPropertySS());
        ss.Set<IGH_Goo>(0, new GH_String("W10X49"));
        ss.Set<GH_String>(1, "SS");
        var ss2 = doc.Add(new ssiCreateSectionPropertySS2());
        ss2.Set<IGH_Goo>(0, new GH_String("W8X31"));
        ss2.Set<GH_String>(1, "W8X31");
        ss2.Wire(2, mat);
        var ss3 = doc.Add(new ssiCreateSectionPropertySS3());
        ss3.Set<IGH_Goo>(0, new GH_StructProfile(new RectProfile()));
        ss3.Set<GH_String>(1, "R2");
        ss3.Wire(2, mat);
        doc.NewSolution(false);
        StructPropSec c = (StructPropSec)cat.Out<GH_StructPropSec>().Value;
        Assert.Equal(new[] { "B-W14", "W14X90", "Sections8.pro", "S355" }, new[] { c.Name, c.Shape, c.File, c.Material.Name });
        Assert.Equal(SAPSect.Cardinal.TC_TC, c.Params.InsertPoint);
        Assert.Equal("note", c.Params.Notes);
        StructPropSec p = (StructPropSec)prof.Out<GH_StructPropSec>().Value;
        Assert.Equal("Rectangular", p.Shape);
        Assert.Equal(0.3, p.Sizes["D"]);
        Assert.Equal("A992Fy50", ((StructPropSec)ss.Out<GH_StructPropSec>().Value).Material.Name);
        Assert.Equal("W8X31", ((StructPropSec)ss2.Out<GH_StructPropSec>().Value).Name);
        Assert.Equal(0.2, ((StructPropSec)ss3.Out<GH_StructPropSec>().Value).Sizes["B"]);
    }

    [Fact]
    public void FindSectionFindsByNameAndReportsAnUnknownOne()
    {
        var doc = Host.NewDocument();
        var mat = doc.Add(new ggCreateEIMaterial());
        mat.Set<GH_String>(0, "S355");
        var cat = doc.Add(new ggCreateSectionProperty());
        cat.Set<IGH_Goo>(0, new GH_String("W14X90"));
        cat.Set<GH_String>(1, "COL");
        cat.Wire(2, mat);
        var find = doc.Add(new ggFindSectionProperty());
        find.Set<GH_String>(0, "COL");
        var missing = doc.Add(new ggFindSectionProperty());
        missing.Set<GH_String>(0, "NONE");
        doc.NewSolution(false);
        // Finding by the name COL returns the same value the creating component put out.
        Assert.Equal(cat.Out<GH_StructPropSec>().Value, find.Out<GH_StructPropSec>().Value);
        // An unknown name produces exactly one runtime error with this text.
        Assert.Equal("NONE not recognized as a generated profile!", missing.Errors().Single());
    }

    [Fact]
    public void InsertPointPickerSetsTheSectionParameter()
    {
        var doc = Host.NewDocument();
        var parms = doc.Add(new ggSectionPropertyParameters());
        Control ui = Host.OpenPicker((ggParamInsertPoint)parms.Params.Input[1]);
        // The picker opens with MC_MC selected; choosing Centroid and pressing Enter writes it
        // into the parameters output.
        Assert.Equal("MC_MC", Host.List(ui).SelectedItem);
        Host.List(ui).SelectedItem = "Centroid";
        Host.Press(ui, Keys.Enter);
        Assert.Equal(SAPSect.Cardinal.Centroid, ((GH_StructPropSecParams)parms.Out()[0]).Value.InsertPoint);
    }

    [Fact]
    public void SlabAndWallPropertiesInMetresWithTheirShellType()
    {
        var doc = Host.NewDocument(Rhino.UnitSystem.Millimeters);
        var mat = doc.Add(new ggCreateEIMaterial());
        mat.Set<GH_String>(0, "C30");
        var s = doc.Add(new ssiCreateSlabProp());
        s.Set<GH_String>(0, "SLAB1");
        // Thicknesses are given in millimetres and expected in metres: 200 gives 0.2 and 250 gives
        // 0.25.
        s.Set<GH_Number>(1, 200.0);
        s.Wire(2, mat);
        var w = doc.Add(new ssiCreateWallProp());
        w.Set<GH_String>(0, "WALL1");
        w.Set<GH_Number>(1, 250.0);
        w.Wire(2, mat);
        // Shell type 0 on the wall is expected to read as ShellType.Shell with area type Thick.
        w.Set<GH_Integer>(3, 0);
        doc.NewSolution(false);
        // The slab's type is picked through the input's menu after solving. Reading s below
        // expects ShellThin with area type Shell.
        BakeTests.Click((Grasshopper.Kernel.Parameters.Param_Integer)s.Params.Input[3], "ShellThin");
        SapShell slab = (SapShell)s.Out<GH_Struct2dProp>().Value;
        SapShell wall = (SapShell)w.Out<GH_Struct2dProp>().Value;
        Assert.Equal(0.2, slab.Thickness, 9);
        Assert.Equal(ShellType.ShellThin, slab.Type);
        Assert.Equal(SapShell.AreaType.Shell, slab.mAreaType);
        Assert.Equal(0.25, wall.Thickness, 9);
        Assert.Equal(ShellType.Shell, wall.Type);
        Assert.Equal(SapShell.AreaType.Thick, wall.mAreaType);
    }

    [Fact]
    public void AxisStoreyAndTransformedCopyOfAFrame()
    {
        var doc = Host.NewDocument(Rhino.UnitSystem.Millimeters);
        var axis = doc.Add(new ggCreateAxis());
        // The origin at 1000 mm enters the axis plane as 1.0 m.
        axis.Set<GH_Plane>(0, new Plane(new Point3d(1000, 0, 0), Vector3d.YAxis, Vector3d.ZAxis));
        axis.Set<GH_String>(1, "A1");
        axis.Set<GH_Integer>(2, 4);
        var storey = doc.Add(new ggCreateBuildingStorey());
        storey.Set<GH_String>(0, "L1");
        // The elevation of 3500 mm is stored on the model's single storey as 3.5, but the storey's
        // plane output stays at 3500.
        storey.Set<GH_Number>(1, 3500.0);
        var f = doc.Add(new ggCreateBeam());
        f.Set<GH_Integer>(0, 1);
        f.Set<IGH_Goo>(1, new GH_Point(new Point3d(0, 0, 0)));
        f.Set<IGH_Goo>(2, new GH_Point(new Point3d(5000, 0, 0)));
        var t = doc.Add(new ggTransformStructure());
        t.Set<GH_Transform>(0, Transform.Translation(0, 0, 3500));
        t.Wire(1, f);
        // Inputs 2 and 3 set the copy's ID to 100 and its first node ID to 50, so its ends become
        // nodes 50 and 51.
        t.Set<GH_Integer>(2, 100);
        t.Set<GH_Integer>(3, 50);
        doc.NewSolution(false);
        IStructAxis a = axis.Out<GH_StructAxis>().Value;
        Assert.Equal(new object[] { 4, "A1" }, new object[] { a.ID, a.Name });
        Assert.Equal(1.0, ((StructAxis)a).mPlane.Origin.X, 9);
        Assert.Equal(3.5, ggGHUtil.mModel.Storeys.Items.Single().Elevation, 9);
        Assert.Equal(3500, storey.Out<GH_Plane>().Value.Origin.Z);
        StructBeam copy = (StructBeam)t.Out<GH_Beam>().Value;
        Assert.Equal(100, copy.ID);
        Assert.Equal(new[] { 50, 51 }, new[] { copy.NodeA, copy.NodeB });
        // The 3500 mm translation lifts the copied start node to 3.5 m.
        Assert.Equal(3.5, ggGHUtil.mModel.Nodes[copy.NodeA].Location.Z, 9);
    }

    [Fact]
    public void GrasshopperTypesCastToRhinoGeometryAndWriteReferenceData()
    {
        var doc = Host.NewDocument();
        var mat = doc.Add(new ggCreateEIMaterial());
        mat.Set<GH_String>(0, "S355");
        var sec = doc.Add(new ggCreateSectionProperty());
        sec.Set<IGH_Goo>(0, new GH_StructProfile(new RectProfile()));
        sec.Set<GH_String>(1, "R300");
        sec.Wire(2, mat);
        var f = doc.Add(new ggCreateBeam());
        f.Wire(0, sec);
        f.Set<IGH_Goo>(1, new GH_Point(new Point3d(0, 0, 0)));
        f.Set<IGH_Goo>(2, new GH_Point(new Point3d(2, 0, 0)));
        doc.NewSolution(false);
        GH_Beam b = f.Out<GH_Beam>();
        Assert.Equal(sec.Out<GH_StructPropSec>().Value.ID, ((StructBeam)b.Value).PropID);
        Curve c = null;
        // The beam casts to its axis curve, 2 long. It also casts to a mesh of the 0.2 × 0.3
        // section run along it, which is a box of 6 faces with extents 2, 0.2 and 0.3.
        Assert.True(b.CastTo(ref c));
        Assert.Equal(2, c.GetLength(), 9);
        Mesh m = null;
        Assert.True(b.CastTo(ref m));
        BoundingBox box = m.GetBoundingBox(true);
        Assert.Equal(new[] { 2, 0.2, 0.3 }, new[] { box.Max.X - box.Min.X, box.Max.Y - box.Min.Y, box.Max.Z - box.Min.Z }.Select(v => Math.Round(v, 9)));
        Assert.Equal(6, m.Faces.Count);
        int id = 0;
        // The cast to int is expected to succeed.
        Assert.True(b.CastTo(ref id));
        // Node 2 is the beam's end at (2,0,0), and its cast yields that point.
        GH_Node n = new GH_Node(ggGHUtil.mModel.Nodes[2]);
        Point3d p = Point3d.Unset;
        Assert.True(n.CastTo(ref p));
        Assert.Equal(new Point3d(2, 0, 0), p);
        var chunk = new GH_IO.Serialization.GH_Chunk("root");
        b.Write(chunk);
        // Write stores the beam's ToString under ReferenceData with key Beam. For a node the key
        // is NODE and the text holds its ID and coordinates.
        Assert.Equal(b.Value.ToString(), chunk.FindChunk("ReferenceData").GetString("Beam"));
        chunk = new GH_IO.Serialization.GH_Chunk("root");
        n.Write(chunk);
        Assert.Equal("Node 2 (2,0,0)", chunk.FindChunk("ReferenceData").GetString("NODE"));
    }
}
