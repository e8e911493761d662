/*
 * Builds and solves a small Grasshopper definition in code and prints the results to the console.
 * Main loads ggRhinoETABS.dll from the program folder as a Rhino plug-in and as a Grasshopper
 * assembly. It returns 1 only if the Grasshopper load fails, then makes a new document the active
 * one. It wires two nodes at (0,0,0) and (0,0,3), a beam between them, a DEAD load case, a
 * (0,0,-10) load on the upper node and a bake component. After one solution it prints each active
 * object's output data and runtime messages.
 */
using System;
using System.IO;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Rhino.PlugIns;
using DALSALIO.GH;
using DALSALIO.GH.Structure;

/// <summary>
/// Does Grasshopper's part: loads the plug-in (Rhino's, then its GH_AssemblyPriority), adds a document, places a small
/// definition, solves it and prints each component's outputs and runtime messages.
/// </summary>
static class Program
{
    /// <summary>
    /// Casts to the persistent parameter of goo type T, so T must match the input's type or the
    /// cast throws; the raw value is handed to SetPersistentData to convert.
    /// </summary>
    static void set<T>(IGH_Param p, object value) where T : class, IGH_Goo
    {
        ((GH_PersistentParam<T>)p).SetPersistentData(value);
    }

    static int Main(string[] args)
    {
        Guid id;
        string plugin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ggRhinoETABS.dll");
        PlugIn.LoadPlugIn(plugin, out id);
        if (!Instances.ComponentServer.LoadGHA(plugin))
        {
            Console.WriteLine("The Grasshopper plug-in did not load");
            return 1;
        }
        GH_Document doc = new GH_Document();
        Instances.DocumentServer.AddDocument(doc);
        Instances.ActiveCanvas.Document = doc;

        var node1 = new ggCreateOrFindNodeAtts();
        set<GH_Point>(node1.Params.Input[0], new Point3d(0, 0, 0));
        var node2 = new ggCreateOrFindNodeAtts();
        set<GH_Point>(node2.Params.Input[0], new Point3d(0, 0, 3));
        var frame = new ggCreateBeam();
        set<GH_Integer>(frame.Params.Input[0], 1);
        frame.Params.Input[1].AddSource(node1.Params.Output[0]);
        frame.Params.Input[2].AddSource(node2.Params.Output[0]);
        var pattern = new ssiLoadCase();
        set<GH_String>(pattern.Params.Input[0], "DEAD");
        var load = new ssiLoadNode();
        load.Params.Input[0].AddSource(pattern.Params.Output[0]);
        load.Params.Input[1].AddSource(node2.Params.Output[0]);
        set<GH_Vector>(load.Params.Input[2], new Vector3d(0, 0, -10));
        var bake = new GH_GGBakeStructure();
        // Added with update set to false; the six objects are computed together by the NewSolution
        // call below.
        foreach (IGH_DocumentObject o in new IGH_DocumentObject[] { node1, node2, frame, pattern, load, bake })
            doc.AddObject(o, false);

        doc.NewSolution(false);

        foreach (GH_ActiveObject o in doc.Objects.OfType<GH_ActiveObject>())
        {
            Console.WriteLine(o.Name + ":");
            GH_Component c = o as GH_Component;
            if (c != null)
                foreach (IGH_Param p in c.Params.Output)
                    Console.WriteLine("  " + p.Name + ": " + string.Join("; ", p.VolatileData.AllData(false).Select(g => g == null ? "null" : g.ToString())));
            else
                Console.WriteLine("  " + string.Join("; ", ((IGH_Param)o).VolatileData.AllData(false)));
            foreach (GH_RuntimeMessageLevel level in new[] { GH_RuntimeMessageLevel.Error, GH_RuntimeMessageLevel.Warning, GH_RuntimeMessageLevel.Remark })
                foreach (string m in o.RuntimeMessages(level))
                    Console.WriteLine("  " + level + ": " + m);
        }
        // Exit code stays 0 even when a component reported an error.
        return 0;
    }
}
