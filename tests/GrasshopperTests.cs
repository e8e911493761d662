/*
 * Tests plug-in behaviour that spans components: loading and its check for the Rhino plug-in, one
 * StructModel per Grasshopper document, the bake component's context menu, solve order, baking to
 * Rhino and keeping generated ids through write and read. Host.NewDocument makes each new document
 * the active one on the canvas, and ggGHUtil.mModel follows whichever document is active. Because
 * of that, tests read the model only while their own document is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DALSALIO.GH;
using DALSALIO.GH.Structure;
using DALSALIO.Structure;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.PlugIns;
using Xunit;

public class GrasshopperTests
{
    /// <summary>
    /// Adds a node component at (x,0,0).
    /// </summary>
    static ggCreateOrFindNodeAtts node(GH_Document doc, double x)
    {
        var n = doc.Add(new ggCreateOrFindNodeAtts());
        n.Set<GH_Point>(0, new Point3d(x, 0, 0));
        return n;
    }

    [Fact]
    public void LoadingRegistersTheCategoryAndAbortsWithoutTheRhinoPlugIn()
    {
        Host.Load();
        // After loading, the plug-in's category shows the short name SA and the symbol A.
        Assert.Equal("SA", Instances.ComponentServer.GetCategoryShortName("ggStructureAnalysis"));
        Assert.Equal('A', Instances.ComponentServer.GetCategorySymbolName("ggStructureAnalysis"));
        // Unloading the Rhino plug-in makes PriorityLoad find it missing.
        PlugIn.UnloadPlugIn(Host.PlugInId);
        bool shown = false;
        // A WinForms timer checks every 100 ms for an open form, closes the first one and records
        // that it appeared, so the message shown during PriorityLoad cannot hold up the test.
        Timer t = new Timer { Interval = 100 };
        t.Tick += (s, e) =>
        {
            Form f = Application.OpenForms.Cast<Form>().FirstOrDefault();
            if (f != null) { shown = true; f.Close(); t.Stop(); }
        };
        t.Start();
        try
        {
            Assert.Equal(GH_LoadingInstruction.Abort, new ggGHInit().PriorityLoad());
            Assert.True(shown);
        }
        finally
        {
            // Removing ggGHInit.mEH's document handlers after each PriorityLoad keeps repeated
            // loads from leaving extra subscriptions for later tests.
            Instances.DocumentServer.DocumentAdded -= ggGHInit.mEH.OnDocumentAdded;
            Instances.DocumentServer.DocumentRemoved -= ggGHInit.mEH.OnDocumentRemoved;
            Guid id;
            // Reloading the Rhino plug-in restores it for the second PriorityLoad and for the
            // tests that follow.
            PlugIn.LoadPlugIn(Host.PlugInPath, out id);
        }
        Assert.Equal(GH_LoadingInstruction.Proceed, new ggGHInit().PriorityLoad());
        Instances.DocumentServer.DocumentAdded -= ggGHInit.mEH.OnDocumentAdded;
        Instances.DocumentServer.DocumentRemoved -= ggGHInit.mEH.OnDocumentRemoved;
    }

    [Fact]
    public void EachDocumentHasItsOwnModel()
    {
        var one = Host.NewDocument();
        node(one, 0);
        one.NewSolution(false);
        StructModel first = ggGHUtil.mModel;
        var two = Host.NewDocument();
        Assert.NotSame(first, ggGHUtil.mModel);
        Assert.Equal(0, ggGHUtil.mModel.Nodes.Count);
        // Making the first document active again brings back its own model.
        Instances.ActiveCanvas.Document = one;
        Assert.Same(first, ggGHUtil.mModel);
        // Removing a document empties its model, and the model then in use is a different one.
        Instances.DocumentServer.RemoveDocument(one);
        Assert.Equal(0, first.Nodes.Count);
        Assert.NotSame(first, ggGHUtil.mModel);
    }

    [Fact]
    public void BakeSwitchMenuManagesThePlugInsComponents()
    {
        var doc = Host.NewDocument();
        var a = node(doc, 0);
        var bake = doc.Add(new GH_GGBakeStructure());
        doc.NewSolution(false);
        BakeTests.Click(bake, "Select all ggETABS Components");
        Assert.True(a.Attributes.Selected);
        // Disabling locks the plug-in's components and clears the model; a component added
        // afterwards reports a single error asking for them to be enabled.
        BakeTests.Click(bake, "Disble all ggETABS Components");
        Assert.True(a.Locked);
        Assert.Equal(0, ggGHUtil.mModel.Nodes.Count);
        var blank = doc.Add(new ggGHComp());
        doc.NewSolution(false);
        Assert.Empty(a.Out());
        Assert.Equal("Enable Structura components from ggBake component right click context !", blank.Errors().Single());
        // Enabling unlocks the components and solves them again, so the node's single output comes
        // back.
        BakeTests.Click(bake, "Enable all ggETABS Components");
        Assert.False(a.Locked);
        Assert.Single(a.Out());
        BakeTests.Click(bake, "Disble Preview all ggETABS Components");
        Assert.True(a.Hidden);
        BakeTests.Click(bake, "Enable Preview all ggETABS Components");
        Assert.False(a.Hidden);
    }

    [Fact]
    public void NodeComponentsSolveInTheirOwnPass()
    {
        var doc = Host.NewDocument();
        var n = node(doc, 5);
        var f = doc.Add(new ggCreateBeam());
        f.Set<GH_Integer>(0, 1);
        f.Set<IGH_Goo>(1, new GH_Point(new Point3d(0, 0, 0)));
        f.Set<IGH_Goo>(2, new GH_Point(new Point3d(1, 0, 0)));
        doc.NewSolution(false);
        // The node component is added before the frame but gets ID 3, after the frame's two end
        // nodes; it still finishes computed and unlocked within the same NewSolution.
        Assert.Equal(3, n.Out<GH_Node>().Value.ID);
        Assert.Equal(GH_SolutionPhase.Computed, n.Phase);
        Assert.False(n.Locked);
    }

    [Fact]
    public void BakingAComponentReplacesItsEarlierBakeAndKeepsItsIdsWithTheDocument()
    {
        var doc = Host.NewDocument();
        var n = node(doc, 2);
        var f = doc.Add(new ggCreateBeam());
        f.Set<GH_Integer>(0, 1);
        f.Wire(1, n);
        f.Set<IGH_Goo>(2, new GH_Point(new Point3d(2, 0, 3)));
        var e = doc.Add(new ggCreateFE());
        e.Set<IGH_Goo>(0, new GH_String("SLAB1"));
        for (int i = 0; i < 3; i++)
            e.Set<IGH_Goo>(i + 1, new GH_Point(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0) }[i]));
        doc.NewSolution(false);
        // The node is baked twice, yet only three objects remain, ordered curve, mesh, point: a
        // second bake of a component replaces its first.
        foreach (GH_Component c in new GH_Component[] { n, f, e, n })
            c.BakeGeometry(RhinoDoc.ActiveDoc, new List<Guid>());
        List<RhinoObject> objects = RhinoDoc.ActiveDoc.Objects.ToList();
        Assert.Equal("Curve Mesh Point", string.Join(" ", objects.Select(o => o.ObjectType)));
        RhinoObject point = objects.Last();
        int id = n.Out<GH_Node>().Value.ID;
        // A baked node is named by its ID and tagged with "NODE" and that ID under StructTag.Key;
        // the frame is tagged "FRAME 1".
        Assert.Equal(id.ToString(), point.Attributes.Name);
        Assert.Equal("NODE " + id, point.Attributes.GetUserString(StructTag.Key));
        Assert.Equal("FRAME 1", objects[0].Attributes.GetUserString(StructTag.Key));
        var saved = new GH_IO.Serialization.GH_Chunk("node");
        n.Write(saved);
        // A component read from the saved chunk remembers what the original baked, so baking it
        // deletes the old point and the count stays at three.
        var reopened = new ggCreateOrFindNodeAtts();
        reopened.Read(saved);
        reopened.Set<GH_Point>(0, new Point3d(2, 0, 0));
        doc.Add(reopened);
        doc.NewSolution(false);
        reopened.BakeGeometry(RhinoDoc.ActiveDoc, new List<Guid>());
        Assert.Null(RhinoDoc.ActiveDoc.Objects.Find(point.Id));
        Assert.Equal(3, RhinoDoc.ActiveDoc.Objects.Count);
    }

    [Fact]
    public void GeneratedIdsSurviveWriteAndReadAndUnusedOnesAreTrimmed()
    {
        var doc = Host.NewDocument();
        var f = doc.Add(new ggCreateBeam());
        f.Set<GH_Integer>(0, 1);
        // Two start points and two end points give two frames, each with its own Uuid.
        f.Set<IGH_Goo>(1, new GH_Point(new Point3d(0, 0, 0)), new GH_Point(new Point3d(0, 5, 0)));
        f.Set<IGH_Goo>(2, new GH_Point(new Point3d(1, 0, 0)), new GH_Point(new Point3d(1, 5, 0)));
        var bake = doc.Add(new GH_GGBakeStructure());
        doc.NewSolution(false);
        Guid[] ids = f.Out().Select(g => ((GH_Beam)g).Value.Uuid).ToArray();
        var saved = new GH_IO.Serialization.GH_Chunk("frame");
        f.Write(saved);
        var other = Host.NewDocument();
        var reopened = new ggCreateBeam();
        reopened.Read(saved);
        other.Add(reopened);
        reopened.Set<GH_Integer>(0, 1);
        reopened.Set<IGH_Goo>(1, new GH_Point(new Point3d(0, 0, 0)));
        reopened.Set<IGH_Goo>(2, new GH_Point(new Point3d(1, 0, 0)));
        bake = other.Add(new GH_GGBakeStructure());
        other.NewSolution(false);
        // The reopened component, now making a single frame, gets back the first saved Uuid.
        Assert.Equal(ids[0], ((GH_Beam)reopened.Out()[0]).Value.Uuid);
        BakeTests.Click(bake, "Minimize Unique Ids");
        var trimmed = new GH_IO.Serialization.GH_Chunk("frame");
        reopened.Write(trimmed);
        // After Minimize Unique Ids only the Uuid still in use is written, after the component's
        // InstanceGuid and a semicolon, under ggIds in the ggETABS chunk.
        Assert.Equal(reopened.InstanceGuid + ";" + ids[0], trimmed.FindChunk("ggETABS").GetString("ggIds"));
    }

    [Fact]
    public void ModelDecomposeReportsItIsNotImplemented()
    {
        var doc = Host.NewDocument();
        var d = doc.Add(new ggModelDecompose());
        // With no inputs, solving leaves exactly one error on the component.
        doc.NewSolution(false);
        Assert.Equal("Not Implemented yet, contact Sam!", d.Errors().Single());
    }

    [Fact]
    public void AnAreaBakesToRhino()
    {
        var doc = Host.NewDocument();
        var area = doc.Add(new ssiCreateArea());
        area.Wire(0, ElementTests.slab(doc));
        // The last point repeats the first, so the outline is a closed triangle; the area bakes to
        // a Brep.
        area.Set<GH_Curve>(1, new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(4, 0, 0), new Point3d(4, 3, 0), new Point3d(0, 0, 0) }));
        doc.NewSolution(false);
        Guid id;
        Assert.True(area.Out<GH_SAPArea>().BakeGeometry(RhinoDoc.ActiveDoc, new ObjectAttributes(), out id));
        Assert.Equal(ObjectType.Brep, RhinoDoc.ActiveDoc.Objects.Find(id).ObjectType);
    }
}
