// Stand-in for RhinoCommon's application, document, plug-in, command, input and display types
// (the real SDK is not served by any registry). A plain host: it loads a plug-in, runs its commands
// by name with scripted answers to their prompts, and keeps the document's objects in memory.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.PlugIns;

namespace Rhino
{
    public enum UnitSystem { None = 0, Microns = 1, Millimeters = 2, Centimeters = 3, Meters = 4, Kilometers = 5, Inches = 8, Feet = 9 }

    public class DocumentEventArgs : EventArgs
    {
        public RhinoDoc Document { get; internal set; }
    }

    public class RhinoDoc
    {
        static RhinoDoc sActive;
        public static RhinoDoc ActiveDoc { get { return sActive ?? (sActive = new RhinoDoc()); } }
        /// <summary>Starts a new, empty active document.</summary>
        public static RhinoDoc Create(UnitSystem units)
        {
            sActive = new RhinoDoc();
            sActive.ModelUnitSystem = units;
            return sActive;
        }
        public RhinoDoc() { Objects = new ObjectTable(this); ModelAbsoluteTolerance = 0.001; ModelUnitSystem = UnitSystem.Meters; }
        public ObjectTable Objects { get; private set; }
        public double ModelAbsoluteTolerance { get; set; }
        UnitSystem mUnits;
        public UnitSystem ModelUnitSystem
        {
            get { return mUnits; }
            set { mUnits = value; if (DocumentPropertiesChanged != null) DocumentPropertiesChanged(this, new DocumentEventArgs { Document = this }); }
        }
        public string Path { get; set; }
        public static event EventHandler<DocumentEventArgs> DocumentPropertiesChanged;
        public static event EventHandler<RhinoObjectEventArgs> DeleteRhinoObject;
        internal void RaiseDelete(RhinoObject o) { if (DeleteRhinoObject != null) DeleteRhinoObject(this, new RhinoObjectEventArgs(o)); }
        public Views.ViewTable Views { get { return new Views.ViewTable(); } }
    }

    public static class RhinoApp
    {
        public static void Write(string message) { Console.Write(message); }
        public static void WriteLine(string message) { Console.WriteLine(message); }
        public static void WriteLine() { Console.WriteLine(); }
        public static object GetPlugInObject(Guid pluginId)
        {
            PlugIn p; return PlugIn.sLoaded.TryGetValue(pluginId, out p) ? p.GetPlugInObject() : null;
        }
        internal static Queue<string> sAnswers = new Queue<string>();
        /// <summary>Runs a command by its English name; the words after it answer its prompts in order.</summary>
        public static bool RunScript(string script, bool echo)
        {
            List<string> words = SplitWords(script);
            if (words.Count == 0) return false;
            string name = words[0].TrimStart('_', '-', '!', ' ');
            Command cmd = Command.sRegistered.FirstOrDefault(c => string.Equals(c.EnglishName, name, StringComparison.OrdinalIgnoreCase));
            if (cmd == null) { WriteLine("Unknown command: " + name); return false; }
            Queue<string> saved = sAnswers;
            sAnswers = new Queue<string>(words.Skip(1));
            try
            {
                if (echo) WriteLine("Command: " + cmd.EnglishName);
                Result r = cmd.Run(RhinoDoc.ActiveDoc, RunMode.Scripted);
                return r == Result.Success;
            }
            finally { sAnswers = saved; }
        }
        static List<string> SplitWords(string s)
        {
            List<string> words = new List<string>();
            System.Text.StringBuilder sb = new System.Text.StringBuilder(); bool quoted = false, any = false;
            foreach (char c in s)
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (char.IsWhiteSpace(c) && !quoted) { if (any) words.Add(sb.ToString()); sb.Clear(); any = false; continue; }
                sb.Append(c); any = true;
            }
            if (any) words.Add(sb.ToString());
            return words;
        }
        internal static bool NextAnswer(out string answer)
        {
            if (sAnswers.Count > 0) { answer = sAnswers.Dequeue(); return true; }
            answer = null; return false;
        }
    }
}

namespace Rhino.Views
{
    public class ViewTable
    {
        /// <summary>
        /// Redraw does nothing in this stub, whereas Rhino redraws the document's views.
        /// </summary>
        public void Redraw() { }
    }
}

namespace Rhino.DocObjects
{
    public enum ObjectType { None = 0, Point = 1, Curve = 4, Brep = 16, Mesh = 32, TextDot = 0x2000, AnyObject = -1 }

    public class ObjectAttributes
    {
        readonly Dictionary<string, string> mUser = new Dictionary<string, string>();
        public string Name { get; set; }
        public bool SetUserString(string key, string value) { if (value == null) mUser.Remove(key); else mUser[key] = value; return true; }
        public string GetUserString(string key) { string v; return mUser.TryGetValue(key, out v) ? v : null; }
        public ObjectAttributes Duplicate()
        {
            ObjectAttributes a = new ObjectAttributes { Name = Name };
            foreach (var kv in mUser) a.mUser[kv.Key] = kv.Value;
            return a;
        }
    }

    public class RhinoObject
    {
        internal bool mSelected;
        internal RhinoObject(Guid id, object geometry, ObjectAttributes att) { Id = id; Geometry = geometry; Attributes = att ?? new ObjectAttributes(); }
        public Guid Id { get; private set; }
        /// <summary>GeometryBase, Point or TextDot.</summary>
        public object Geometry { get; internal set; }
        public ObjectAttributes Attributes { get; set; }
        public ObjectType ObjectType
        {
            get
            {
                if (Geometry is Point) return ObjectType.Point;
                if (Geometry is Curve) return ObjectType.Curve;
                if (Geometry is Brep) return ObjectType.Brep;
                if (Geometry is Mesh) return ObjectType.Mesh;
                if (Geometry is TextDot) return ObjectType.TextDot;
                return ObjectType.None;
            }
        }
        public int IsSelected(bool checkSubObjects) { return mSelected ? 2 : 0; }
        public int Select(bool on) { mSelected = on; return 1; }
    }

    public class RhinoObjectEventArgs : EventArgs
    {
        public RhinoObjectEventArgs(RhinoObject o) { TheObject = o; ObjectId = o.Id; }
        public RhinoObject TheObject { get; private set; }
        public Guid ObjectId { get; private set; }
    }

    /// <summary>A point object's geometry.</summary>
    public class Point
    {
        public Point(Point3d location) { Location = location; }
        public Point3d Location { get; set; }
    }

    public class TextDot
    {
        public TextDot(string text, Point3d location) { Text = text; Point = location; }
        public string Text { get; set; }
        public Point3d Point { get; set; }
    }
}

namespace Rhino.DocObjects.Tables
{
    public class ObjectTable : IEnumerable<RhinoObject>
    {
        readonly List<RhinoObject> mObjects = new List<RhinoObject>();
        readonly RhinoDoc mDoc;
        internal ObjectTable(RhinoDoc doc) { mDoc = doc; }
        public int Count { get { return mObjects.Count; } }
        Guid Add(object g, ObjectAttributes att)
        {
            RhinoObject o = new RhinoObject(Guid.NewGuid(), g, att == null ? null : att.Duplicate());
            mObjects.Add(o); return o.Id;
        }
        public Guid AddPoint(Point3d point) { return Add(new Point(point), null); }
        public Guid AddPoint(Point3d point, ObjectAttributes attributes) { return Add(new Point(point), attributes); }
        public Guid AddCurve(Curve curve) { return Add(curve.DuplicateCurve(), null); }
        public Guid AddCurve(Curve curve, ObjectAttributes attributes) { return Add(curve.DuplicateCurve(), attributes); }
        public Guid AddLine(Point3d from, Point3d to) { return Add(new LineCurve(from, to), null); }
        public Guid AddLine(Point3d from, Point3d to, ObjectAttributes attributes) { return Add(new LineCurve(from, to), attributes); }
        public Guid AddMesh(Mesh mesh) { return Add(mesh.DuplicateMesh(), null); }
        public Guid AddMesh(Mesh mesh, ObjectAttributes attributes) { return Add(mesh.DuplicateMesh(), attributes); }
        public Guid AddBrep(Brep brep) { return Add(brep.DuplicateBrep(), null); }
        public Guid AddBrep(Brep brep, ObjectAttributes attributes) { return Add(brep.DuplicateBrep(), attributes); }
        public Guid AddTextDot(string text, Point3d location) { return Add(new TextDot(text, location), null); }
        public Guid AddTextDot(string text, Point3d location, ObjectAttributes attributes) { return Add(new TextDot(text, location), attributes); }
        public RhinoObject Find(Guid id) { return mObjects.FirstOrDefault(o => o.Id == id); }
        /// <summary>
        /// The quiet argument is ignored here; in Rhino it controls whether a warning is shown when
        /// the object cannot be deleted.
        /// </summary>
        public bool Delete(Guid objectId, bool quiet)
        {
            RhinoObject o = Find(objectId);
            if (o == null) return false;
            mObjects.Remove(o); mDoc.RaiseDelete(o); return true;
        }
        public bool Replace(Guid objectId, Curve curve)
        {
            RhinoObject o = Find(objectId);
            if (o == null) return false;
            o.Geometry = curve.DuplicateCurve(); return true;
        }
        public bool ModifyAttributes(Guid objectId, ObjectAttributes newAttributes, bool quiet) { RhinoObject o = Find(objectId); if (o == null) return false; o.Attributes = newAttributes.Duplicate(); return true; }
        public bool Select(Guid objectId) { RhinoObject o = Find(objectId); if (o == null) return false; o.mSelected = true; return true; }
        public int UnselectAll() { int n = 0; foreach (RhinoObject o in mObjects) if (o.mSelected) { o.mSelected = false; n++; } return n; }
        /// <summary>
        /// Both arguments are ignored in this stub, which keeps no lights or grips; every object
        /// whose flag is set is returned.
        /// </summary>
        public IEnumerable<RhinoObject> GetSelectedObjects(bool includeLights, bool includeGrips) { return mObjects.Where(o => o.mSelected).ToList(); }
        public IEnumerator<RhinoObject> GetEnumerator() { return mObjects.ToList().GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

namespace Rhino.Display
{
    public enum PointStyle { Simple, ControlPoint, RoundSimple }

    public class DisplayMaterial { }

    /// <summary>Viewport drawing: the stand-in draws nowhere.</summary>
    public class DisplayPipeline
    {
        public void DrawPoint(Point3d point, PointStyle style, int radius, Color color) { }
        public void DrawCurve(Curve curve, Color color) { }
        public void DrawCurve(Curve curve, Color color, int thickness) { }
        public void DrawMeshShaded(Mesh mesh, DisplayMaterial material) { }
        public void DrawMeshWires(Mesh mesh, Color color, int thickness) { }
        public void DrawMeshFalseColors(Mesh mesh) { }
        public void DrawBrepShaded(Brep brep, DisplayMaterial material) { }
        public void DrawBrepWires(Brep brep, Color color) { }
        public void DrawBrepWires(Brep brep, Color color, int wireDensity) { }
    }
}

namespace Rhino.Commands
{
    public enum Result { Success = 0, Cancel = 1, Nothing = 2, Failure = 3, UnknownCommand = 4 }
    public enum RunMode { Interactive = 0, Scripted = 1 }
    [Flags] public enum Style { None = 0, Hidden = 1, ScriptRunner = 2, Transparent = 4 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CommandStyleAttribute : Attribute
    {
        /// <summary>
        /// The styles argument is dropped, so unlike Rhino's attribute this one has no Styles value
        /// to read back.
        /// </summary>
        public CommandStyleAttribute(Style styles) { }
    }

    public abstract class Command
    {
        internal static List<Command> sRegistered = new List<Command>();
        public abstract Guid Id { get; }
        public abstract string EnglishName { get; }
        protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);
        internal Result Run(RhinoDoc doc, RunMode mode) { return RunCommand(doc, mode); }
    }
}

namespace Rhino.FileIO
{
    public class FileReadOptions { }

    public class FileWriteOptions
    {
        public int FileVersion { get; set; }
        public bool WriteSelectedObjectsOnly { get; set; }
    }

    /// <summary>A .3dm plug-in data chunk, kept in memory.</summary>
    public class BinaryArchiveWriter
    {
        internal readonly List<object> mItems = new List<object>();
        public void Write3dmChunkVersion(int major, int minor) { mItems.Add(new[] { major, minor }); }
        public void WriteString(string value) { mItems.Add(value); }
        public BinaryArchiveReader ToReader() { return new BinaryArchiveReader(mItems); }
    }

    public class BinaryArchiveReader
    {
        readonly Queue<object> mItems;
        internal BinaryArchiveReader(IEnumerable<object> items) { mItems = new Queue<object>(items); }
        public void Read3dmChunkVersion(out int major, out int minor)
        {
            int[] v = (int[])mItems.Dequeue(); major = v[0]; minor = v[1];
        }
        public string ReadString() { return (string)mItems.Dequeue(); }
    }
}

namespace Rhino.PlugIns
{
    public enum PlugInLoadTime { Disabled = 0, AtStartup = 1, WhenNeeded = 2 }
    public enum LoadReturnCode { Success = 1, ErrorShowDialog = 0, ErrorNoDialog = -1 }
    public enum LoadPlugInResult { Success = 0, SuccessAlreadyLoaded = 1, ErrorUnknown = 2 }

    public class FileTypeList
    {
        readonly List<string[]> mTypes = new List<string[]>();
        public int AddFileType(string description, string extension) { mTypes.Add(new[] { description, extension }); return mTypes.Count - 1; }
        public IList<string[]> Types { get { return mTypes; } }
    }

    public abstract class PlugIn
    {
        internal static Dictionary<Guid, PlugIn> sLoaded = new Dictionary<Guid, PlugIn>();
        public Guid Id { get; private set; }
        public static PlugIn Find(Guid plugInId) { PlugIn p; return sLoaded.TryGetValue(plugInId, out p) ? p : null; }
        public virtual PlugInLoadTime LoadTime { get { return PlugInLoadTime.WhenNeeded; } }
        protected virtual LoadReturnCode OnLoad(ref string errorMessage) { return LoadReturnCode.Success; }
        protected virtual void OnShutdown() { }
        public virtual object GetPlugInObject() { return null; }
        protected virtual bool ShouldCallWriteDocument(FileIO.FileWriteOptions options) { return false; }
        protected virtual void WriteDocument(RhinoDoc doc, FileIO.BinaryArchiveWriter archive, FileIO.FileWriteOptions options) { }
        protected virtual void ReadDocument(RhinoDoc doc, FileIO.BinaryArchiveReader archive, FileIO.FileReadOptions options) { }

        /// <summary>Loads a plug-in assembly as Rhino does: creates its PlugIn, calls OnLoad and registers its commands.</summary>
        public static LoadPlugInResult LoadPlugIn(string path, out Guid plugInId)
        {
            Assembly asm = Assembly.LoadFrom(path);
            var ga = asm.GetCustomAttribute<System.Runtime.InteropServices.GuidAttribute>();
            plugInId = ga != null ? new Guid(ga.Value) : Guid.Empty;
            if (sLoaded.ContainsKey(plugInId)) return LoadPlugInResult.SuccessAlreadyLoaded;
            Type[] types = asm.GetTypes();
            Type pt = types.FirstOrDefault(t => typeof(PlugIn).IsAssignableFrom(t) && !t.IsAbstract);
            if (pt == null) return LoadPlugInResult.ErrorUnknown;
            PlugIn p = (PlugIn)Activator.CreateInstance(pt, true);
            p.Id = plugInId;
            sLoaded[plugInId] = p;
            foreach (Type t in types.Where(t => typeof(Command).IsAssignableFrom(t) && !t.IsAbstract))
                Command.sRegistered.Add((Command)Activator.CreateInstance(t, true));
            string err = "";
            if (p.OnLoad(ref err) != LoadReturnCode.Success) { sLoaded.Remove(plugInId); return LoadPlugInResult.ErrorUnknown; }
            return LoadPlugInResult.Success;
        }
        /// <summary>Closes Rhino for this plug-in: OnShutdown, then forgets it and its commands.</summary>
        public static void UnloadPlugIn(Guid plugInId)
        {
            PlugIn p;
            if (!sLoaded.TryGetValue(plugInId, out p)) return;
            p.OnShutdown();
            sLoaded.Remove(plugInId);
            Command.sRegistered.RemoveAll(c => c.GetType().Assembly == p.GetType().Assembly);
        }
        /// <summary>Saving a .3dm: the plug-in's document data, if it asks to write it.</summary>
        public static FileIO.BinaryArchiveWriter SaveDocument(Guid plugInId, RhinoDoc doc, FileIO.FileWriteOptions options)
        {
            PlugIn p = sLoaded[plugInId];
            if (!p.ShouldCallWriteDocument(options)) return null;
            FileIO.BinaryArchiveWriter w = new FileIO.BinaryArchiveWriter();
            p.WriteDocument(doc, w, options);
            return w;
        }
        /// <summary>Opening a .3dm that holds the plug-in's document data.</summary>
        public static void OpenDocument(Guid plugInId, RhinoDoc doc, FileIO.BinaryArchiveReader archive)
        {
            sLoaded[plugInId].ReadDocument(doc, archive, new FileIO.FileReadOptions());
        }
    }

    public abstract class FileImportPlugIn : PlugIn
    {
        protected abstract FileTypeList AddFileTypes(FileIO.FileReadOptions options);
        protected abstract bool ReadFile(string filename, int index, RhinoDoc doc, FileIO.FileReadOptions options);
        /// <summary>The file types offered in File Import.</summary>
        public FileTypeList FileTypes { get { return AddFileTypes(new FileIO.FileReadOptions()); } }
        /// <summary>File Import of a file of this plug-in's type.</summary>
        public static bool ImportFile(Guid plugInId, string filename)
        {
            FileImportPlugIn p = (FileImportPlugIn)sLoaded[plugInId];
            return p.ReadFile(filename, 0, RhinoDoc.ActiveDoc, new FileIO.FileReadOptions());
        }
    }
}

namespace Rhino.Input
{
    public enum GetResult { NoResult = 0, Cancel = 1, Nothing = 2, Option = 3, Object = 12, String = 8 }
}

namespace Rhino.Input.Custom
{
    /// <summary>Prompts are answered by the words after the command name (RhinoApp.RunScript).</summary>
    public class GetString
    {
        string mResult = "";
        /// <summary>
        /// The prompt is discarded in this stub; Rhino shows it on the command line.
        /// </summary>
        public void SetCommandPrompt(string prompt) { }
        public Input.GetResult Get()
        {
            string a;
            // With no scripted answer left, this stub returns Cancel at once, where Rhino would
            // wait for the user to type a string.
            if (!RhinoApp.NextAnswer(out a)) return Input.GetResult.Cancel;
            mResult = a; return Input.GetResult.String;
        }
        public string StringResult() { return mResult; }
    }
}
