using System;
using System.IO;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.PlugIns;

/// <summary>
/// Does Rhino's part: loads the plug-in, runs each argument as a command line, then lists the document's objects.
/// Example: RhinoExample.exe "ggInterpretETABS model.e2k" ggETABSLabelNodes
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        Guid id;
        string plugin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ggRhinoETABS.dll");
        if (PlugIn.LoadPlugIn(plugin, out id) != LoadPlugInResult.Success)
        {
            Console.WriteLine("Could not load " + plugin);
            return 1;
        }
        foreach (string line in args)
            RhinoApp.RunScript(line, true);
        foreach (RhinoObject o in RhinoDoc.ActiveDoc.Objects)
            Console.WriteLine(o.ObjectType + " \"" + o.Attributes.Name + "\" " + location(o.Geometry));
        return 0;
    }

    static string location(object g)
    {
        if (g is Point) return ((Point)g).Location.ToString();
        if (g is TextDot) return ((TextDot)g).Point.ToString() + " \"" + ((TextDot)g).Text + "\"";
        if (g is Curve) return ((Curve)g).PointAtStart + " to " + ((Curve)g).PointAtEnd;
        if (g is GeometryBase) return ((GeometryBase)g).GetBoundingBox(true).ToString();
        return "";
    }
}
