// Stand-in for Grasshopper's kernel: documents, components, parameters and the solution
// (the real SDK is not served by any registry). A plain host that lets the product's components run:
// objects are added to a GH_Document, inputs come from persistent data or from wires, and
// NewSolution solves every expired, unlocked object in wire order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper
{
    using Grasshopper.Kernel;

    public static class Instances
    {
        static GH_ComponentServer sComponents = new GH_ComponentServer();
        static GH_DocumentServer sDocuments = new GH_DocumentServer();
        static GH_Canvas sCanvas;
        public static GH_ComponentServer ComponentServer { get { return sComponents; } }
        public static GH_DocumentServer DocumentServer { get { return sDocuments; } }
        /// <summary>
        /// This getter never returns null here, because it builds a canvas the first time it is
        /// read. In Grasshopper, ActiveCanvas is null when no canvas is open.
        /// </summary>
        public static GH_Canvas ActiveCanvas { get { return sCanvas ?? (sCanvas = new GH_Canvas()); } }
    }
}

namespace Grasshopper.Kernel
{
    [Flags]
    public enum GH_Exposure
    {
        hidden = -1, primary = 2, secondary = 4, tertiary = 8, quarternary = 16, quinary = 32, senary = 64, septenary = 128, obscure = 65536
    }
    public enum GH_ParamAccess { item, list, tree }
    public enum GH_RuntimeMessageLevel { Blank, Remark, Warning, Error }
    public enum GH_GetterResult { success, cancel, accept }
    public enum GH_ParamData { unknown, @void, local, remote }
    public enum GH_ParamKind { unknown, floating, input, output }
    public enum GH_DataMapping { None, Flatten, Graft }
    public enum GH_SolutionPhase { Blank, Collecting, Collected, Computing, Computed, Failed }
    public enum GH_LoadingInstruction { Proceed, Abort }

    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }

    public abstract class GH_AssemblyInfo
    {
        public virtual string AuthorName { get { return ""; } }
        public virtual string AuthorContact { get { return ""; } }
    }

    public class GH_ComponentServer
    {
        readonly Dictionary<string, string> mShortNames = new Dictionary<string, string>();
        readonly Dictionary<string, char> mSymbols = new Dictionary<string, char>();
        public void AddCategoryShortName(string name, string shortname) { mShortNames[name] = shortname; }
        public void AddCategorySymbolName(string name, char symbol) { mSymbols[name] = symbol; }
        public string GetCategoryShortName(string name) { string s; return mShortNames.TryGetValue(name, out s) ? s : null; }
        public char GetCategorySymbolName(string name) { char c; return mSymbols.TryGetValue(name, out c) ? c : '\0'; }
        /// <summary>Loads a GHA as Grasshopper does: runs its GH_AssemblyPriority classes; false when one aborts.</summary>
        public bool LoadGHA(string path)
        {
            Assembly asm = Assembly.LoadFrom(path);
            foreach (Type t in asm.GetTypes().Where(t => typeof(GH_AssemblyPriority).IsAssignableFrom(t) && !t.IsAbstract))
                if (((GH_AssemblyPriority)Activator.CreateInstance(t)).PriorityLoad() == GH_LoadingInstruction.Abort) return false;
            return true;
        }
    }

    public class GH_DocumentServer
    {
        public delegate void DocumentAddedEventHandler(GH_DocumentServer sender, GH_Document doc);
        public delegate void DocumentRemovedEventHandler(GH_DocumentServer sender, GH_Document doc);
        public event DocumentAddedEventHandler DocumentAdded;
        public event DocumentRemovedEventHandler DocumentRemoved;
        readonly List<GH_Document> mDocs = new List<GH_Document>();
        public void AddDocument(GH_Document doc) { mDocs.Add(doc); if (DocumentAdded != null) DocumentAdded(this, doc); }
        public void RemoveDocument(GH_Document doc) { mDocs.Remove(doc); if (DocumentRemoved != null) DocumentRemoved(this, doc); }
    }

    public class GH_SolutionEventArgs : EventArgs
    {
        public GH_SolutionEventArgs(GH_Document doc) { Document = doc; }
        public GH_Document Document { get; private set; }
    }

    public class GH_Document
    {
        static ulong sNextId = 1;
        public delegate void SolutionStartEventHandler(object sender, GH_SolutionEventArgs e);
        public delegate void SolutionEndEventHandler(object sender, GH_SolutionEventArgs e);
        public event SolutionStartEventHandler SolutionStart;
        public event SolutionEndEventHandler SolutionEnd;
        readonly List<IGH_DocumentObject> mObjects = new List<IGH_DocumentObject>();
        bool mScheduled, mSolving;
        public GH_Document() { RuntimeID = sNextId++; }
        public ulong RuntimeID { get; private set; }
        public string FilePath { get; set; }
        public IList<IGH_DocumentObject> Objects { get { return mObjects.AsReadOnly(); } }
        public bool AddObject(IGH_DocumentObject obj, bool update) { return AddObject(obj, update, -1); }
        public bool AddObject(IGH_DocumentObject obj, bool update, int index)
        {
            if (index < 0 || index > mObjects.Count) mObjects.Add(obj); else mObjects.Insert(index, obj);
            GH_DocumentObject o = obj as GH_DocumentObject;
            if (o != null) { o.mDocument = this; if (o.Attributes == null) o.CreateAttributes(); }
            return true;
        }
        /// <summary>
        /// The delay is ignored and no timer is started. The flag only makes a NewSolution that is
        /// already running solve again before it returns; if none is running, nothing is solved
        /// until NewSolution is called. Grasshopper, by contrast, starts a solution once the delay
        /// has passed.
        /// </summary>
        public void ScheduleSolution(int delay) { mScheduled = true; }
        /// <summary>Raises SolutionStart, solves every expired unlocked object in wire order, raises SolutionEnd,
        /// then runs the solutions that were scheduled meanwhile.</summary>
        public void NewSolution(bool expireAllObjects)
        {
            if (mSolving) { mScheduled = true; return; }
            if (expireAllObjects) foreach (GH_ActiveObject a in mObjects.OfType<GH_ActiveObject>()) a.Expire();
            int guard = 0;
            do
            {
                mScheduled = false; mSolving = true;
                try
                {
                    if (SolutionStart != null) SolutionStart(this, new GH_SolutionEventArgs(this));
                    HashSet<GH_ActiveObject> done = new HashSet<GH_ActiveObject>();
                    foreach (GH_ActiveObject a in mObjects.OfType<GH_ActiveObject>()) SolveInOrder(a, done);
                    if (SolutionEnd != null) SolutionEnd(this, new GH_SolutionEventArgs(this));
                }
                finally { mSolving = false; }
            } while (mScheduled && ++guard < 100);
        }
        void SolveInOrder(GH_ActiveObject a, HashSet<GH_ActiveObject> done)
        {
            if (!done.Add(a)) return;
            foreach (IGH_Param src in a.Upstream()) SolveInOrder(src.TopLevelObject(), done);
            if (a.Phase != GH_SolutionPhase.Computed && !a.Locked) a.ComputeData();
        }
    }

    public class GH_InstanceDescription
    {
        public GH_InstanceDescription(string name, string nickname, string description, string category, string subcategory)
        { Name = name; NickName = nickname; Description = description; Category = category; SubCategory = subcategory; }
        public string Name, NickName, Description, Category, SubCategory;
    }

    public interface IGH_DocumentObject
    {
        Guid InstanceGuid { get; }
        Guid ComponentGuid { get; }
        string Name { get; set; }
        string NickName { get; set; }
        IGH_Attributes Attributes { get; }
        void CreateAttributes();
        GH_Document OnPingDocument();
        bool Write(GH_IWriter writer);
        bool Read(GH_IReader reader);
    }

    public interface IGH_StateAwareObject
    {
        void LoadState(string state);
        string SaveState();
    }

    public abstract class GH_DocumentObject : IGH_DocumentObject
    {
        internal GH_Document mDocument;
        protected IGH_Attributes m_attributes;
        protected GH_DocumentObject(GH_InstanceDescription tag)
        {
            Name = tag.Name; NickName = tag.NickName; Description = tag.Description; Category = tag.Category; SubCategory = tag.SubCategory;
            InstanceGuid = Guid.NewGuid();
        }
        public Guid InstanceGuid { get; private set; }
        public abstract Guid ComponentGuid { get; }
        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
        public virtual GH_Exposure Exposure { get { return GH_Exposure.primary; } }
        protected virtual Bitmap Icon { get { return null; } }
        public IGH_Attributes Attributes { get { return m_attributes; } }
        public abstract void CreateAttributes();
        public GH_Document OnPingDocument() { return Document(); }
        internal virtual GH_Document Document() { return mDocument; }
        public virtual void ExpireSolution(bool recompute) { }
        /// <summary>
        /// The stub leaves this empty, so nothing is redrawn; in Grasshopper, expiring the preview
        /// clears the cached preview and can redraw the Rhino viewports.
        /// </summary>
        public virtual void ExpirePreview(bool redraw) { }
        /// <summary>Builds the object's context menu.</summary>
        public void AppendMenuItems(ToolStripDropDown menu) { AppendAdditionalMenuItems(menu); }
        public virtual void AppendAdditionalMenuItems(ToolStripDropDown menu) { }
        public virtual bool Write(GH_IWriter writer)
        {
            writer.SetGuid("InstanceGuid", InstanceGuid);
            writer.SetString("Name", Name); writer.SetString("NickName", NickName);
            return true;
        }
        public virtual bool Read(GH_IReader reader)
        {
            if (reader.ItemExists("InstanceGuid")) InstanceGuid = reader.GetGuid("InstanceGuid");
            if (reader.ItemExists("NickName")) NickName = reader.GetString("NickName");
            return true;
        }

        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text) { return Menu_AppendItem(menu, text, null, true, false); }
        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click) { return Menu_AppendItem(menu, text, click, true, false); }
        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click, bool enabled) { return Menu_AppendItem(menu, text, click, enabled, false); }
        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click, bool enabled, bool @checked)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text) { Enabled = enabled, Checked = @checked };
            if (click != null) item.Click += click;
            menu.Items.Add(item);
            return item;
        }
        public static void Menu_AppendSeparator(ToolStrip menu) { menu.Items.Add(new ToolStripSeparator()); }
        public static GH_MenuCustomControl Menu_AppendCustomItem(ToolStrip menu, Control control, GH_MenuCustomControl.KeyDownEventHandler keydown)
        {
            return Menu_AppendCustomItem(menu, control, keydown, true, 150, true);
        }
        /// <summary>
        /// The lockwidth argument is ignored in this stub and is never handed to the control.
        /// </summary>
        public static GH_MenuCustomControl Menu_AppendCustomItem(ToolStrip menu, Control control, GH_MenuCustomControl.KeyDownEventHandler keydown, bool enabled, int width, bool lockwidth)
        {
            return new GH_MenuCustomControl(menu, control, keydown, enabled, width);
        }
    }

    public abstract class GH_ActiveObject : GH_DocumentObject
    {
        readonly List<KeyValuePair<GH_RuntimeMessageLevel, string>> mMessages = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();
        protected GH_ActiveObject(GH_InstanceDescription tag) : base(tag) { Phase = GH_SolutionPhase.Blank; }
        public bool Locked { get; set; }
        public bool Hidden { get; set; }
        public GH_SolutionPhase Phase { get; set; }
        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text) { mMessages.Add(new KeyValuePair<GH_RuntimeMessageLevel, string>(level, text)); }
        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) { return mMessages.Where(m => m.Key == level).Select(m => m.Value).ToList(); }
        public void ClearRuntimeMessages() { mMessages.Clear(); }
        public virtual void ClearData() { ClearRuntimeMessages(); }
        internal void Expire()
        {
            Phase = GH_SolutionPhase.Blank;
            ClearData();
            foreach (GH_ActiveObject r in Downstream()) r.Expire();
        }
        public override void ExpireSolution(bool recompute)
        {
            Expire();
            GH_Document doc = OnPingDocument();
            if (recompute && doc != null) doc.NewSolution(false);
        }
        internal abstract IEnumerable<IGH_Param> Upstream();
        internal abstract IEnumerable<GH_ActiveObject> Downstream();
        internal abstract void ComputeData();
        internal static IEnumerable<GH_ActiveObject> RecipientsOf(IEnumerable<IGH_Param> outputs)
        {
            foreach (IGH_Param p in outputs)
                foreach (IGH_Param r in p.Recipients) yield return r.TopLevelObject();
        }
    }

    public interface IGH_Param : IGH_DocumentObject
    {
        string Description { get; }
        GH_ParamAccess Access { get; set; }
        bool Optional { get; set; }
        GH_DataMapping DataMapping { get; set; }
        IList<IGH_Param> Sources { get; }
        IList<IGH_Param> Recipients { get; }
        void AddSource(IGH_Param source);
        IGH_Structure VolatileData { get; }
        int VolatileDataCount { get; }
        GH_ActiveObject TopLevelObject();
    }

    public abstract class GH_Param<T> : GH_ActiveObject, IGH_Param, IParamData where T : class, IGH_Goo
    {
        protected GH_Structure<T> m_data = new GH_Structure<T>();
        readonly List<IGH_Param> mSources = new List<IGH_Param>(), mRecipients = new List<IGH_Param>();
        internal GH_Component mOwner;
        protected GH_Param(GH_InstanceDescription tag) : base(tag) { Access = GH_ParamAccess.item; }
        protected GH_Param(GH_InstanceDescription tag, GH_ParamAccess access) : base(tag) { Access = access; }
        public GH_ParamAccess Access { get; set; }
        public bool Optional { get; set; }
        public GH_DataMapping DataMapping { get; set; }
        public virtual GH_ParamData DataType { get { return mSources.Count > 0 ? GH_ParamData.remote : GH_ParamData.@void; } }
        /// <summary>
        /// Any parameter that has an owner reports input here, including a component's outputs. In
        /// Grasshopper, output parameters report output.
        /// </summary>
        public virtual GH_ParamKind Kind { get { return mOwner == null ? GH_ParamKind.floating : GH_ParamKind.input; } }
        public virtual bool IconCapableUI { get { return true; } }
        public Type Type { get { return typeof(T); } }
        public IList<IGH_Param> Sources { get { return mSources; } }
        public IList<IGH_Param> Recipients { get { return mRecipients; } }
        public void AddSource(IGH_Param source)
        {
            mSources.Add(source); source.Recipients.Add(this);
            TopLevelObject().ExpireSolution(false);
        }
        public IGH_Structure VolatileData { get { return m_data; } }
        public int VolatileDataCount { get { return m_data.DataCount; } }
        public GH_ActiveObject TopLevelObject() { return (GH_ActiveObject)mOwner ?? this; }
        public override void CreateAttributes() { m_attributes = new Attributes.GH_FloatingParamAttributes(this); }
        public override void ClearData() { m_data.Clear(); base.ClearData(); }
        internal override IEnumerable<IGH_Param> Upstream() { return mSources; }
        internal override IEnumerable<GH_ActiveObject> Downstream()
        {
            return mOwner != null && mOwner.Params.Input.Contains(this) ? new GH_ActiveObject[] { mOwner } : RecipientsOf(new[] { this });
        }
        internal override GH_Document Document() { return mOwner != null ? mOwner.OnPingDocument() : mDocument; }
        /// <summary>Collects the data from the sources, else from CollectVolatileData_Custom.</summary>
        internal void CollectData()
        {
            m_data.Clear();
            if (mSources.Count > 0)
            {
                foreach (IGH_Param s in mSources)
                    foreach (IGH_Goo g in s.VolatileData.AllData(false))
                    {
                        T t = ConvertGoo(g);
                        if (g != null && t == null) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Data conversion failed from " + g.TypeName + " to " + typeof(T).Name);
                        m_data.Append(t);
                    }
            }
            else CollectVolatileData_Custom();
        }
        protected virtual void CollectVolatileData_Custom() { }
        internal override void ComputeData()
        {
            ClearRuntimeMessages();
            CollectData();
            Phase = GH_SolutionPhase.Computed;
        }
        /// <summary>Converts as Grasshopper does: same type, then CastTo, then CastFrom.</summary>
        internal T ConvertGoo(IGH_Goo goo)
        {
            if (goo == null) return null;
            if (goo is T) return (T)goo;
            T t;
            if (goo.CastTo(out t) && t != null) return t;
            if (!typeof(T).IsAbstract && !typeof(T).IsInterface && typeof(T).GetConstructor(Type.EmptyTypes) != null)
            {
                T n = (T)Activator.CreateInstance(typeof(T));
                if (n.CastFrom(goo)) return n;
            }
            return null;
        }
        internal T ConvertOutput(object data)
        {
            if (data == null) return null;
            IGH_Goo goo = data as IGH_Goo ?? GH_Convert.ToGoo(data);
            return ConvertGoo(goo);
        }
        void IParamData.AppendOutput(object data) { m_data.Append(ConvertOutput(data)); }
        void IParamData.ReplaceLastOutput(object data) { m_data.ReplaceLast(ConvertOutput(data)); }
        void IParamData.CollectData() { CollectData(); }
        void IParamData.SetOwner(GH_Component owner) { mOwner = owner; }
    }

    public abstract class GH_PersistentParam<T> : GH_Param<T> where T : class, IGH_Goo
    {
        readonly GH_Structure<T> mPersistent = new GH_Structure<T>();
        protected GH_PersistentParam(GH_InstanceDescription tag) : base(tag) { }
        public GH_Structure<T> PersistentData { get { return mPersistent; } }
        public override GH_ParamData DataType { get { return Sources.Count > 0 ? GH_ParamData.remote : GH_ParamData.local; } }
        public void SetPersistentData(params object[] values)
        {
            mPersistent.Clear();
            foreach (object v in values) mPersistent.Append(ConvertOutput(v));
        }
        protected override void CollectVolatileData_Custom() { m_data.AppendRange(mPersistent); }
        protected abstract GH_GetterResult Prompt_Singular(ref T value);
        protected abstract GH_GetterResult Prompt_Plural(ref List<T> values);
        protected virtual ToolStripMenuItem Menu_CustomSingleValueItem() { return null; }
        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            ToolStripMenuItem item = Menu_CustomSingleValueItem();
            if (item != null) menu.Items.Add(item);
        }
        public override bool Write(GH_IWriter writer)
        {
            GH_IWriter pd = writer.CreateChunk("PersistentData");
            pd.SetInt32("Count", mPersistent.DataCount);
            int i = 0;
            foreach (T t in mPersistent) t.Write(pd.CreateChunk("Item" + i++));
            return base.Write(writer);
        }
        public override bool Read(GH_IReader reader)
        {
            GH_IReader pd = reader.FindChunk("PersistentData");
            if (pd != null && typeof(T).GetConstructor(Type.EmptyTypes) != null)
            {
                mPersistent.Clear();
                int n = pd.GetInt32("Count");
                for (int i = 0; i < n; i++)
                {
                    T t = (T)Activator.CreateInstance(typeof(T));
                    t.Read(pd.FindChunk("Item" + i));
                    mPersistent.Append(t);
                }
            }
            return base.Read(reader);
        }
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool SetData(int paramIndex, object data);
        bool SetDataList(int paramIndex, IEnumerable data);
    }

    public class GH_ComponentParamServer
    {
        public List<IGH_Param> Input { get; private set; }
        public List<IGH_Param> Output { get; private set; }
        internal GH_ComponentParamServer() { Input = new List<IGH_Param>(); Output = new List<IGH_Param>(); }
    }

    public abstract class GH_Component : GH_ActiveObject
    {
        readonly GH_ComponentParamServer mParams = new GH_ComponentParamServer();
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(new GH_InstanceDescription(name, nickname, description, category, subCategory))
        {
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }
        public GH_ComponentParamServer Params { get { return mParams; } }
        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);
        public virtual bool IsBakeCapable { get { return mParams.Output.Any(p => p.VolatileData.AllData(true).Any(g => g is IGH_BakeAwareData)); } }
        /// <summary>Bakes the outputs' bake-aware data, adding the new object ids.</summary>
        public virtual void BakeGeometry(Rhino.RhinoDoc doc, List<Guid> obj_ids)
        {
            foreach (IGH_Param p in mParams.Output)
                foreach (IGH_BakeAwareData d in p.VolatileData.AllData(true).OfType<IGH_BakeAwareData>())
                {
                    Guid id;
                    if (d.BakeGeometry(doc, new Rhino.DocObjects.ObjectAttributes(), out id) && id != Guid.Empty) obj_ids.Add(id);
                }
        }
        public override void CreateAttributes() { m_attributes = new Attributes.GH_ComponentAttributes(this); }
        public override void ClearData()
        {
            foreach (IGH_Param p in mParams.Output) ((GH_ActiveObject)p).ClearData();
            base.ClearData();
        }
        internal override IEnumerable<IGH_Param> Upstream() { return mParams.Input.SelectMany(p => p.Sources); }
        internal override IEnumerable<GH_ActiveObject> Downstream() { return RecipientsOf(mParams.Output); }
        internal override void ComputeData()
        {
            ClearRuntimeMessages();
            foreach (IGH_Param p in mParams.Input) ((IParamData)p).CollectData();
            foreach (IGH_Param p in mParams.Output) ((GH_ActiveObject)p).ClearData();
            Phase = GH_SolutionPhase.Computing;
            int iterations = 1;
            foreach (IGH_Param p in mParams.Input)
            {
                int n = p.VolatileDataCount;
                if (n == 0 && !p.Optional)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input parameter " + p.NickName + " failed to collect data");
                    Phase = GH_SolutionPhase.Computed; return;
                }
                if (p.Access == GH_ParamAccess.item) iterations = Math.Max(iterations, n);
            }
            for (int i = 0; i < iterations; i++)
            {
                try { SolveInstance(new GH_DataAccess(this, i)); }
                catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solution exception:" + e.Message); }
            }
            Phase = GH_SolutionPhase.Computed;
        }

        internal sealed class Param<T> : GH_PersistentParam<T> where T : class, IGH_Goo
        {
            readonly Guid mId = Guid.NewGuid();
            internal Param(GH_InstanceDescription tag) : base(tag) { }
            public override Guid ComponentGuid { get { return mId; } }
            protected override GH_GetterResult Prompt_Singular(ref T value) { return GH_GetterResult.cancel; }
            protected override GH_GetterResult Prompt_Plural(ref List<T> values) { return GH_GetterResult.cancel; }
        }

        public class GH_InputParamManager
        {
            readonly GH_Component mOwner;
            internal GH_InputParamManager(GH_Component owner) { mOwner = owner; }
            public IGH_Param this[int index] { get { return mOwner.mParams.Input[index]; } }
            int Add<T>(string name, string nick, string desc, GH_ParamAccess access, object[] defaults) where T : class, IGH_Goo
            {
                return AddParameter(Typed<T>(name, nick, desc, access, defaults), name, nick, desc, access);
            }
            internal static GH_PersistentParam<T> Typed<T>(string name, string nick, string desc, GH_ParamAccess access, object[] defaults) where T : class, IGH_Goo
            {
                Param<T> p = new Param<T>(new GH_InstanceDescription(name, nick, desc, "", ""));
                if (defaults != null) p.SetPersistentData(defaults);
                return p;
            }
            public int AddParameter(IGH_Param parameter, string name, string nickname, string description, GH_ParamAccess access)
            {
                parameter.Name = name; parameter.NickName = nickname; parameter.Access = access;
                SetOwner(parameter, mOwner);
                mOwner.mParams.Input.Add(parameter);
                return mOwner.mParams.Input.Count - 1;
            }
            internal static void SetOwner(IGH_Param p, GH_Component owner) { ((IParamData)p).SetOwner(owner); }
            public int AddGenericParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<IGH_Goo>(n, nn, d, a, null); }
            public int AddGeometryParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<IGH_GeometricGoo>(n, nn, d, a, null); }
            public int AddPointParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<GH_Point>(n, nn, d, a, null); }
            public int AddNumberParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<GH_Number>(n, nn, d, a, null); }
            public int AddNumberParameter(string n, string nn, string d, GH_ParamAccess a, double def) { return Add<GH_Number>(n, nn, d, a, new object[] { def }); }
            public int AddIntegerParameter(string n, string nn, string d, GH_ParamAccess a) { return AddParameter(new Param_Integer(), n, nn, d, a); }
            public int AddIntegerParameter(string n, string nn, string d, GH_ParamAccess a, int def)
            {
                Param_Integer p = new Param_Integer(); p.SetPersistentData(def); return AddParameter(p, n, nn, d, a);
            }
            public int AddTextParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<GH_String>(n, nn, d, a, null); }
            public int AddTextParameter(string n, string nn, string d, GH_ParamAccess a, string def) { return Add<GH_String>(n, nn, d, a, new object[] { def }); }
            public int AddBooleanParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<GH_Boolean>(n, nn, d, a, null); }
            public int AddBooleanParameter(string n, string nn, string d, GH_ParamAccess a, bool def) { return Add<GH_Boolean>(n, nn, d, a, new object[] { def }); }
            public int AddVectorParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<GH_Vector>(n, nn, d, a, null); }
            public int AddVectorParameter(string n, string nn, string d, GH_ParamAccess a, Vector3d def) { return Add<GH_Vector>(n, nn, d, a, new object[] { def }); }
            public int AddPlaneParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<GH_Plane>(n, nn, d, a, null); }
            public int AddPlaneParameter(string n, string nn, string d, GH_ParamAccess a, Plane def) { return Add<GH_Plane>(n, nn, d, a, new object[] { def }); }
            public int AddColourParameter(string n, string nn, string d, GH_ParamAccess a, Color def) { return Add<GH_Colour>(n, nn, d, a, new object[] { def }); }
            public int AddCurveParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<GH_Curve>(n, nn, d, a, null); }
            public int AddMeshParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<GH_Mesh>(n, nn, d, a, null); }
            public int AddBrepParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<GH_Brep>(n, nn, d, a, null); }
            public int AddTransformParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<GH_Transform>(n, nn, d, a, null); }
            public void Register_StringParam(string n, string nn, string d) { Add<GH_String>(n, nn, d, GH_ParamAccess.item, null); }
            public void Register_StringParam(string n, string nn, string d, GH_ParamAccess a, string def) { Add<GH_String>(n, nn, d, a, new object[] { def }); }
            public void Register_DoubleParam(string n, string nn, string d) { Add<GH_Number>(n, nn, d, GH_ParamAccess.item, null); }
            public void Register_IntegerParam(string n, string nn, string d, GH_ParamAccess a, int def) { AddIntegerParameter(n, nn, d, a, def); }
        }

        public class GH_OutputParamManager
        {
            readonly GH_Component mOwner;
            internal GH_OutputParamManager(GH_Component owner) { mOwner = owner; }
            public IGH_Param this[int index] { get { return mOwner.mParams.Output[index]; } }
            int Add<T>(string name, string nick, string desc, GH_ParamAccess access) where T : class, IGH_Goo
            {
                GH_PersistentParam<T> p = GH_InputParamManager.Typed<T>(name, nick, desc, access, null);
                p.Access = access;
                GH_InputParamManager.SetOwner(p, mOwner);
                mOwner.mParams.Output.Add(p);
                return mOwner.mParams.Output.Count - 1;
            }
            public int AddGenericParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<IGH_Goo>(n, nn, d, a); }
            public int AddGeometryParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<IGH_GeometricGoo>(n, nn, d, a); }
            public int AddIntegerParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<GH_Integer>(n, nn, d, a); }
            public int AddNumberParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<GH_Number>(n, nn, d, a); }
            public int AddTextParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<GH_String>(n, nn, d, a); }
            public int AddCurveParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<GH_Curve>(n, nn, d, a); }
            public int AddPlaneParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<GH_Plane>(n, nn, d, a); }
            public int AddVectorParameter(string n, string nn, string d, GH_ParamAccess a) { return Add<GH_Vector>(n, nn, d, a); }
            public void Register_GenericParam(string n, string nn, string d) { Add<IGH_Goo>(n, nn, d, GH_ParamAccess.item); }
            public void Register_PlaneParam(string n, string nn, string d) { Add<GH_Plane>(n, nn, d, GH_ParamAccess.item); }
            public void Register_MeshParam(string n, string nn, string d) { Add<GH_Mesh>(n, nn, d, GH_ParamAccess.item); }
            public void Register_CurveParam(string n, string nn, string d, GH_ParamAccess a) { Add<GH_Curve>(n, nn, d, a); }
        }

        sealed class GH_DataAccess : IGH_DataAccess
        {
            readonly GH_Component mOwner;
            readonly int mIteration;
            readonly HashSet<int> mSet = new HashSet<int>();
            internal GH_DataAccess(GH_Component owner, int iteration) { mOwner = owner; mIteration = iteration; }
            public bool GetData<T>(int index, ref T destination)
            {
                IGH_Param p = mOwner.mParams.Input[index];
                List<IGH_Goo> data = p.VolatileData.AllData(false).ToList();
                if (data.Count == 0) return false;
                IGH_Goo item = data[Math.Min(mIteration, data.Count - 1)];
                return Convert(item, ref destination);
            }
            static bool Convert<T>(IGH_Goo item, ref T destination)
            {
                if (item == null) return false;
                if (item is T) { destination = (T)(object)item; return true; }
                T t;
                if (item.CastTo(out t)) { destination = t; return true; }
                return GH_Convert.ToType(item, ref destination);
            }
            public bool GetDataList<T>(int index, List<T> list)
            {
                IGH_Param p = mOwner.mParams.Input[index];
                bool any = false;
                foreach (IGH_Goo g in p.VolatileData.AllData(true))
                {
                    T t = default(T);
                    if (Convert(g, ref t)) { list.Add(t); any = true; }
                }
                return any;
            }
            /// <summary>An item output holds one item an iteration: setting it again in the same iteration replaces it.</summary>
            public bool SetData(int paramIndex, object data)
            {
                IGH_Param p = mOwner.mParams.Output[paramIndex];
                if (p.Access == GH_ParamAccess.item && !mSet.Add(paramIndex)) ((IParamData)p).ReplaceLastOutput(data);
                else ((IParamData)p).AppendOutput(data);
                return true;
            }
            public bool SetDataList(int paramIndex, IEnumerable data)
            {
                foreach (object o in data) ((IParamData)mOwner.mParams.Output[paramIndex]).AppendOutput(o);
                return true;
            }
        }
    }

    internal interface IParamData
    {
        void CollectData();
        void AppendOutput(object data);
        void ReplaceLastOutput(object data);
        void SetOwner(GH_Component owner);
    }

    public interface IGH_BakeAwareData
    {
        bool BakeGeometry(Rhino.RhinoDoc doc, Rhino.DocObjects.ObjectAttributes att, out Guid obj_guid);
    }

    public interface IGH_PreviewData
    {
        BoundingBox ClippingBox { get; }
        void DrawViewportWires(GH_PreviewWireArgs args);
        void DrawViewportMeshes(GH_PreviewMeshArgs args);
    }

    public class GH_PreviewWireArgs
    {
        public Rhino.Display.DisplayPipeline Pipeline { get; set; }
        public Color Color { get; set; }
        public int Thickness { get; set; }
    }

    public class GH_PreviewMeshArgs
    {
        public Rhino.Display.DisplayPipeline Pipeline { get; set; }
        public Rhino.Display.DisplayMaterial Material { get; set; }
    }

    public interface IGH_Attributes
    {
        bool Selected { get; set; }
        RectangleF Bounds { get; set; }
        PointF Pivot { get; set; }
        void PerformLayout();
        void ExpireLayout();
        void RenderToCanvas(GH_Canvas canvas, GH_CanvasChannel channel);
        GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e);
    }

    public abstract class GH_Attributes<T> : IGH_Attributes where T : IGH_DocumentObject
    {
        protected GH_Attributes(T owner) { Owner = owner; }
        public T Owner { get; private set; }
        public bool Selected { get; set; }
        public RectangleF Bounds { get; set; }
        public PointF Pivot { get; set; }
        public virtual bool HasInputGrip { get { return true; } }
        public virtual bool TooltipEnabled { get { return true; } }
        public PointF OutputGrip { get { return new PointF(Bounds.Right, Bounds.Y + Bounds.Height / 2); } }
        public void PerformLayout() { Layout(); }
        public virtual void ExpireLayout() { }
        /// <summary>
        /// Bounds are always a fixed 50 by 20 box at the pivot. Grasshopper sizes a component's
        /// layout from its parameters and names.
        /// </summary>
        protected virtual void Layout() { Bounds = new RectangleF(Pivot.X, Pivot.Y, 50, 20); }
        protected virtual void PrepareForRender(GH_Canvas canvas) { }
        protected virtual void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            if (channel == GH_CanvasChannel.Objects) GH_Capsule.CreateCapsule(Bounds, GH_Palette.Normal).Render(graphics, Selected, false, false);
        }
        public void RenderToCanvas(GH_Canvas canvas, GH_CanvasChannel channel) { PrepareForRender(canvas); Render(canvas, canvas.Graphics, channel); }
        public virtual GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e) { return GH_ObjectResponse.Ignore; }
    }
}

namespace Grasshopper.Kernel.Attributes
{
    public class GH_ComponentAttributes : GH_Attributes<GH_Component>
    {
        public GH_ComponentAttributes(GH_Component owner) : base(owner) { }
    }

    public class GH_FloatingParamAttributes : GH_Attributes<IGH_Param>
    {
        public GH_FloatingParamAttributes(IGH_Param owner) : base(owner) { }
    }
}

namespace Grasshopper.Kernel.Data
{
    public interface IGH_Structure
    {
        int DataCount { get; }
        IEnumerable<IGH_Goo> AllData(bool skipNulls);
    }

    /// <summary>A parameter's data, kept as one flat branch.</summary>
    public class GH_Structure<T> : IGH_Structure, IEnumerable<T> where T : IGH_Goo
    {
        readonly List<T> mItems = new List<T>();
        public int DataCount { get { return mItems.Count; } }
        public T FirstItem { get { return get_FirstItem(false); } }
        public T get_FirstItem(bool skipNulls) { return skipNulls ? mItems.FirstOrDefault(t => t != null) : mItems.FirstOrDefault(); }
        public void Clear() { mItems.Clear(); }
        public void Append(T data) { mItems.Add(data); }
        internal void ReplaceLast(T data) { mItems[mItems.Count - 1] = data; }
        public void AppendRange(IEnumerable<T> data) { mItems.AddRange(data.ToList()); }
        public IEnumerable<IGH_Goo> AllData(bool skipNulls) { return mItems.Where(t => !skipNulls || t != null).Cast<IGH_Goo>().ToList(); }
        public IEnumerator<T> GetEnumerator() { return mItems.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

namespace Grasshopper.Kernel.Parameters
{
    public class Param_Integer : GH_PersistentParam<GH_Integer>
    {
        readonly List<KeyValuePair<string, int>> mNamed = new List<KeyValuePair<string, int>>();
        public Param_Integer() : base(new GH_InstanceDescription("Integer", "Int", "Contains a collection of integer numbers", "Params", "Primitive")) { }
        public override Guid ComponentGuid { get { return new Guid("{2E3AB970-8545-46bb-836C-1C11E5610BCE}"); } }
        public void AddNamedValue(string name, int value) { mNamed.Add(new KeyValuePair<string, int>(name, value)); }
        /// <summary>The named values on the context menu: choosing one sets it.</summary>
        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            foreach (KeyValuePair<string, int> v in mNamed) Menu_AppendItem(menu, v.Key, (s, e) => { SetPersistentData(v.Value); ExpireSolution(true); });
        }
        /// <summary>
        /// The stub always gives cancel, so no value is ever entered this way. Grasshopper's
        /// integer parameter asks the user for a value.
        /// </summary>
        protected override GH_GetterResult Prompt_Singular(ref GH_Integer value) { return GH_GetterResult.cancel; }
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Integer> values) { return GH_GetterResult.cancel; }
    }
}
