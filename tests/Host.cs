using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.PlugIns;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Does the hosts' part for the tests: loads the plug-ins once, makes documents, sets inputs, reads outputs.</summary>
static class Host
{
    /// <summary>
    /// The plug-in and the GHA are loaded once per test run; later calls return early. Tests share
    /// the canvas, the Rhino document and ggGHUtil.mModel, which is also why test parallelization
    /// is off.
    /// </summary>
    static bool sLoaded;
    public static Guid PlugInId;
    public static string PlugInPath { get { return typeof(DALSALIO.ggPluginAssembly).Assembly.Location; } }

    public static void Load()
    {
        if (sLoaded) return;
        PlugIn.LoadPlugIn(PlugInPath, out PlugInId);
        Assert.True(Instances.ComponentServer.LoadGHA(PlugInPath));
        sLoaded = true;
    }

    /// <summary>A new Rhino document (in metres unless told) and a new Grasshopper document on the canvas.</summary>
    public static GH_Document NewDocument(UnitSystem units = UnitSystem.Meters)
    {
        Load();
        RhinoDoc.Create(units);
        GH_Document doc = new GH_Document();
        Instances.DocumentServer.AddDocument(doc);
        // Putting the document on the canvas makes ggGHUtil.mModel return this document's model.
        Instances.ActiveCanvas.Document = doc;
        return doc;
    }

    public static T Add<T>(this GH_Document doc, T obj) where T : IGH_DocumentObject
    {
        doc.AddObject(obj, false);
        return obj;
    }

    /// <summary>
    /// Replaces the input's persistent data with the values. The cast throws unless T matches the
    /// parameter's goo type, so inputs that accept several kinds are set with IGH_Goo.
    /// </summary>
    public static void Set<T>(this GH_Component c, int input, params object[] values) where T : class, IGH_Goo
    {
        ((GH_PersistentParam<T>)c.Params.Input[input]).SetPersistentData(values);
    }

    public static void Wire(this GH_Component c, int input, GH_Component source, int output = 0)
    {
        c.Params.Input[input].AddSource(source.Params.Output[output]);
    }

    public static List<IGH_Goo> Out(this GH_Component c, int output = 0)
    {
        // Flattens every branch of the output and skips nulls.
        return c.Params.Output[output].VolatileData.AllData(true).ToList();
    }

    public static T Out<T>(this GH_Component c, int output = 0)
    {
        // Throws when no item of type T is present.
        return c.Out(output).OfType<T>().First();
    }

    public static IList<string> Errors(this GH_ActiveObject o)
    {
        return o.RuntimeMessages(GH_RuntimeMessageLevel.Error);
    }

    /// <summary>Opens a parameter's context menu and returns its value picker control.</summary>
    public static Control OpenPicker(GH_DocumentObject param)
    {
        ToolStripDropDownMenu menu = new ToolStripDropDownMenu();
        param.AppendMenuItems(menu);
        // Takes the first top-level menu item whose drop-down hosts a control, which is taken to
        // be the picker.
        ToolStripMenuItem item = menu.Items.OfType<ToolStripMenuItem>().First(i => i.DropDown.Items.OfType<ToolStripControlHost>().Any());
        return item.DropDown.Items.OfType<ToolStripControlHost>().First().Control;
    }

    /// <summary>A key pressed in a control, as Windows Forms delivers it.</summary>
    public static void Press(Control control, Keys key)
    {
        // OnKeyDown is protected, so it is called through reflection. The key skips the message
        // loop and key filtering.
        typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new KeyEventArgs(key) });
    }

    public static ListBox List(Control picker)
    {
        return picker.Controls.OfType<ListBox>().First();
    }

    /// <summary>Runs a command line as Rhino does and returns what it printed.</summary>
    public static string Run(string script)
    {
        Load();
        return Capture(() => RhinoApp.RunScript(script, false));
    }

    /// <summary>What an action printed on the command line.</summary>
    public static string Capture(Action action)
    {
        // Console.Out is restored even if the action throws. Only text written to Console is
        // captured.
        TextWriter old = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        try { action(); }
        finally { Console.SetOut(old); }
        return w.ToString();
    }

    /// <summary>A new empty folder for a test's files.</summary>
    public static string TempFolder()
    {
        // A new Guid per call keeps each folder separate.
        string d = Path.Combine(Path.GetTempPath(), "ggETABS-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(d);
        return d;
    }
}
