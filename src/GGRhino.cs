/*
 * Keeps a structural model on the Rhino side in step with the objects drawn for it in the active
 * document. GGRhino holds the scale factors between document units and metres, which setScales
 * derives from the document's unit system; init calls it before it subscribes to the document
 * events. GGRhinoUtil reads an ETABS text file into mModel and draws nodes, frames and areas as
 * tagged objects whose ids it keeps in mDrawn. When such an object is deleted, the deletion
 * handler removes the matching model object and its loads; mQuiet keeps the handler from reacting
 * to the plug-in's own deletions. The commands query, select, edit, label and export the drawn
 * model, and mLabels keeps the label objects per command so that a new set replaces the old one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Commands;
using Rhino.Geometry;
using DALSALIO.Structure;
using DALSALIO.Structure.Elements;
using DALSALIO.Structure.Props;
using DALSALIO.Structure.SAP;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.DALSALIORhino
{
    /// <summary>Scales between the Rhino document's units and the model's metres.</summary>
    public static class GGRhino
    {
        /// <summary>
        /// Document units per metre; it stays 1 until setScales runs.
        /// </summary>
        public static double mScaleToCAD = 1;
        /// <summary>
        /// Metres per document unit, for example 0.001 in a millimetre document, which makes
        /// mScaleToCAD 1000.
        /// </summary>
        public static double mScaleFromCAD = 1;
        /// <summary>
        /// A uniform scale about the origin by mScaleFromCAD, applied to curves and meshes to bring
        /// them from document units to metres.
        /// </summary>
        public static Transform mXformFromCAD = Transform.Identity;

        /// <summary>Metres per unit of a unit system.</summary>
        public static double metresPerUnit(UnitSystem units)
        {
            // Metres and any unit system not listed fall through to 1, so they are treated as
            // metres.
            switch (units)
            {
                case UnitSystem.Microns: return 1e-6;
                case UnitSystem.Millimeters: return 1e-3;
                case UnitSystem.Centimeters: return 1e-2;
                case UnitSystem.Kilometers: return 1e3;
                case UnitSystem.Inches: return 0.0254;
                case UnitSystem.Feet: return 0.3048;
                default: return 1;
            }
        }

        /// <summary>
        /// Reads the active document's units once; the three fields keep these values until
        /// setScales is called again.
        /// </summary>
        public static void setScales()
        {
            mScaleFromCAD = metresPerUnit(RhinoDoc.ActiveDoc.ModelUnitSystem);
            // Example: a feet document gives mScaleFromCAD 0.3048 and mScaleToCAD 1/0.3048, about
            // 3.2808.
            mScaleToCAD = 1 / mScaleFromCAD;
            mXformFromCAD = Transform.Scale(mScaleFromCAD);
        }
    }

    /// <summary>The hidden command that applies the property chosen in the properties dialog.</summary>
    public static class ssiUtilApplyProps
    {
        /// <summary>
        /// The command prefix followed by "ApplyStructProps"; showDlg's Apply button runs this name
        /// with the chosen property name in quotes.
        /// </summary>
        public static string mCmdName = ggPluginAssembly.strCmdPref + "ApplyStructProps";
    }
}

namespace DALSALIO
{
    using DALSALIO.DALSALIORhino;

    /// <summary>The Rhino side: the model imported into the document, and what the commands do with it.</summary>
    static class GGRhinoUtil
    {
        /// <summary>
        /// openModel replaces this model after a successful read, while ReadDocument reads into the
        /// existing instance.
        /// </summary>
        internal static StructModel mModel = new StructModel();
        /// <summary>The objects drawn for the model, each tied to its model object by StructTag.</summary>
        internal static List<Guid> mDrawn = new List<Guid>();
        /// <summary>
        /// Set only around the plug-in's own deletions so that onDeleteObject returns at once for
        /// them and does not remove model objects a second time.
        /// </summary>
        static bool mQuiet;

        /// <summary>
        /// The scales are set before the handlers are attached; the properties-changed handler
        /// belongs to the Grasshopper side.
        /// </summary>
        internal static void init(ggPluginAssembly plugin)
        {
            GGRhino.setScales();
            RhinoDoc.DocumentPropertiesChanged += DALSALIO.GH.ggGHInit.mEH.RhinoDocPropChange;
            RhinoDoc.DeleteRhinoObject += onDeleteObject;
        }

        /// <summary>
        /// Detaches the same two handlers that init attached.
        /// </summary>
        internal static void unload()
        {
            RhinoDoc.DocumentPropertiesChanged -= DALSALIO.GH.ggGHInit.mEH.RhinoDocPropChange;
            RhinoDoc.DeleteRhinoObject -= onDeleteObject;
        }

        /// <summary>The event watcher: a drawn object deleted from the document takes its model object with it.</summary>
        static void onDeleteObject(object sender, RhinoObjectEventArgs e)
        {
            string kind;
            int id;
            // The object leaves mDrawn before its tag is parsed, so an untagged drawn object is
            // still forgotten. An object that was never drawn by the plug-in makes Remove return
            // false and is ignored.
            if (mQuiet || !mDrawn.Remove(e.ObjectId) || !StructTag.parse(e.TheObject, out kind, out id))
                return;
            // A deleted node takes with it every frame that ends at it and every area that has it
            // as a corner, in the drawing and in the model, before the node itself is removed.
            if (kind == "NODE")
            {
                foreach (StructBeam b in mModel.Frames.Items.Where(b => b.NodeA == id || b.NodeB == id))
                    removeDrawn("FRAME", b.ID);
                foreach (StructObj a in mModel.Areas.Items.Where(a => StructModel.cornerNodes(a).Contains(id)))
                    removeDrawn("AREA", a.ID);
            }
            // Runs for every kind, so a frame or area deletion removes only that object and its
            // loads.
            remove(kind, id);
        }

        /// <summary>
        /// Deletes the drawn objects tagged with this kind and id, then removes the model object.
        /// The object list is copied first so that the deletions do not happen while the table is
        /// being enumerated.
        /// </summary>
        static void removeDrawn(string kind, int id)
        {
            foreach (RhinoObject o in RhinoDoc.ActiveDoc.Objects.Where(o => mDrawn.Contains(o.Id)).ToList())
            {
                string k;
                int i;
                if (StructTag.parse(o, out k, out i) && k == kind && i == id)
                {
                    mDrawn.Remove(o.Id);
                    // Without mQuiet the deletion would re-enter onDeleteObject, and a node
                    // deletion would cascade into its frames again.
                    mQuiet = true;
                    RhinoDoc.ActiveDoc.Objects.Delete(o.Id, true);
                    mQuiet = false;
                }
            }
            // The model object is removed even when no drawn object matched.
            remove(kind, id);
        }

        static void remove(string kind, int id)
        {
            // Any kind other than NODE or FRAME looks in the area table.
            StructObj o = kind == "NODE" ? (StructObj)mModel.Nodes[id] : kind == "FRAME" ? mModel.Frames[id] : mModel.Areas[id];
            // An id that is no longer in the model, for example one removed by an earlier cascade,
            // changes nothing.
            if (o == null)
                return;
            bool node = kind == "NODE", frame = kind == "FRAME";
            // A load is deleted only when its Target equals the id and its type is one of the two
            // listed for that kind: node force or displacement, frame or beam temperature, area
            // uniform or temperature.
            foreach (StructLoad l in mModel.Loads.Items.Where(l => l.Target == id
                && (node ? l is StructLoadNode || l is StructLoadNodeDisp : frame ? l is StructLoadFrame || l is StructLoadBeamTemp : l is StructLoadAreaUniform || l is StructLoadAreaTemp)))
                l.deleteObj();
            // The object is deleted after its loads.
            o.deleteObj();
        }

        /// <summary>
        /// Detaches only the deletion handler; the properties-changed handler stays attached until
        /// unload.
        /// </summary>
        internal static void disableEventWatcher()
        {
            RhinoDoc.DeleteRhinoObject -= onDeleteObject;
            RhinoApp.WriteLine(ggPluginAssembly.mName + " event watcher disabled.");
        }

        internal static string AddFileType(ref string description)
        {
            // The description goes back through the ref parameter and the extension is the return
            // value.
            description = ggPluginAssembly.fileDesc;
            return ggPluginAssembly.mExt;
        }

        /// <summary>The object that tells the Grasshopper side the Rhino plug-in is loaded: the Rhino side's model.</summary>
        internal static object GetPlugInObjectInterface(ref Guid id)
        {
            // The plug-in id goes back through the ref parameter, and the returned object is the
            // current model instance.
            id = ggPluginAssembly.mPlugInID;
            return mModel;
        }

        /// <summary>Reads an ETABS text file into the model and draws it; with no file name it asks for one.</summary>
        internal static bool openModel(string file, bool interactive)
        {
            // With no file name the user is asked on the command line; a cancel or any non-string
            // answer returns false.
            if (string.IsNullOrEmpty(file))
            {
                GetString gs = new GetString();
                gs.SetCommandPrompt("ETABS text file to read (" + ggPluginAssembly.dlgFileDesc + ")");
                if (gs.Get() != GetResult.String)
                {
                    RhinoApp.WriteLine("No file given.");
                    return false;
                }
                file = gs.StringResult();
            }
            // The file is read into a fresh model, so a failed read leaves mModel and the drawing
            // unchanged.
            StructModel model = new StructModel();
            try
            {
                E2K.read(File.ReadAllText(file), model);
            }
            catch (Exception e)
            {
                RhinoApp.WriteLine("Could not read " + file + ": " + e.Message);
                return false;
            }
            // The model is replaced, reported and redrawn only after a successful read.
            mModel = model;
            RhinoApp.WriteLine(ggPluginAssembly.mName + " read " + file + ": " + E2K.summary(mModel));
            drawModel();
            return true;
        }

        /// <summary>Named by the object's label (its name, else its ID) and tied to it.</summary>
        static ObjectAttributes label(string kind, StructObj o)
        {
            // Example: an unnamed node with ID 12 gets the name "12" together with the tag
            // attributes for NODE 12.
            ObjectAttributes a = StructTag.attributes(kind, o.ID);
            a.Name = labelOf(o);
            return a;
        }

        static void deleteDrawn()
        {
            // The deletions run under mQuiet so onDeleteObject does not remove the model objects;
            // the list is cleared afterwards.
            mQuiet = true;
            foreach (Guid id in mDrawn)
                RhinoDoc.ActiveDoc.Objects.Delete(id, true);
            mQuiet = false;
            mDrawn.Clear();
        }

        /// <summary>Draws the model, replacing what was drawn before: a point per node, a line per frame, a mesh or planar brep per area (a non-planar area object is reported, not drawn).</summary>
        internal static Result drawModel()
        {
            // The previous drawing is deleted first, so a call with an empty model still leaves
            // nothing drawn.
            deleteDrawn();
            if (mModel.Nodes.Count == 0)
            {
                RhinoApp.WriteLine("No " + ggPluginAssembly.mStrModelType + " model to draw.");
                return Result.Nothing;
            }
            ObjectTable objects = RhinoDoc.ActiveDoc.Objects;
            foreach (StructNode n in mModel.Nodes.Items)
                mDrawn.Add(objects.AddPoint(n.Point, label("NODE", n)));
            foreach (StructBeam b in mModel.Frames.Items)
                mDrawn.Add(objects.AddCurve(b.Curve, label("FRAME", b)));
            foreach (StructObj a in mModel.Areas.Items)
            {
                // Finite elements are drawn as their Face mesh; any other area is cast to SAPArea
                // and drawn as its brep.
                if (a is StructFiniteElement)
                    mDrawn.Add(objects.AddMesh(((StructFiniteElement)a).Face, label("AREA", a)));
                else
                {
                    Brep brep = ((SAPArea)a).Brep;
                    if (brep == null)
                    {
                        RhinoApp.WriteLine("Area " + labelOf(a) + " is not planar and is not drawn.");
                        continue;
                    }
                    // The brep is scaled by mScaleToCAD before it is added.
                    brep.Scale(GGRhino.mScaleToCAD);
                    mDrawn.Add(objects.AddBrep(brep, label("AREA", a)));
                }
            }
            RhinoDoc.ActiveDoc.Views.Redraw();
            return Result.Success;
        }

        /// <summary>Clears the model data in the document; the drawn objects stay, no longer tied to it.</summary>
        internal static Result resetModel(bool quiet, bool keepDrawn)
        {
            // Clears the model but keeps the drawn objects. Each of them loses its tag user
            // string, and mDrawn is emptied so that later deletions of these objects no longer
            // reach the model.
            mModel.clear();
            foreach (RhinoObject o in RhinoDoc.ActiveDoc.Objects.Where(o => mDrawn.Contains(o.Id)))
            {
                ObjectAttributes a = o.Attributes.Duplicate();
                a.SetUserString(StructTag.Key, null);
                RhinoDoc.ActiveDoc.Objects.ModifyAttributes(o.Id, a, true);
            }
            mDrawn.Clear();
            if (!quiet)
                RhinoApp.WriteLine(ggPluginAssembly.mName + " model data cleared.");
            return Result.Success;
        }

        /// <summary>Removes the drawn objects and labels and clears the model.</summary>
        internal static Result stripOrDeleteStructure()
        {
            // The drawn objects are deleted quietly. Label objects are never in mDrawn, so
            // deleting them without mQuiet still leaves the handler idle.
            deleteDrawn();
            foreach (Guid id in mLabels.Values.SelectMany(l => l))
                RhinoDoc.ActiveDoc.Objects.Delete(id, true);
            mLabels.Clear();
            mModel.clear();
            RhinoDoc.ActiveDoc.Views.Redraw();
            return Result.Success;
        }

        /// <summary>The model as e2k text (SI, with GUIDs, IDs and names) to store in the .3dm, none when empty.</summary>
        internal static string writeDoc()
        {
            // Returns null when there are no nodes; otherwise it writes in N_m_C units.
            return mModel.Nodes.Count == 0 ? null : E2K.write(mModel, SAPModel.UNITS.N_m_C, true, ggPluginAssembly.mName, true);
        }

        /// <summary>Reads the model stored in the .3dm; the drawn objects are those tied to it.</summary>
        internal static void ReadDocument(string text)
        {
            // Reads into the current model without clearing it first. mDrawn is then rebuilt from
            // every document object that carries a parsable tag, whoever added it.
            E2K.read(text, mModel);
            string kind;
            int id;
            mDrawn = RhinoDoc.ActiveDoc.Objects.Where(o => StructTag.parse(o, out kind, out id)).Select(o => o.Id).ToList();
        }

        #region commands on the drawn model

        /// <summary>The drawn objects of a kind, with their model IDs.</summary>
        static List<KeyValuePair<RhinoObject, int>> drawn(string kind, bool selectedOnly)
        {
            List<KeyValuePair<RhinoObject, int>> res = new List<KeyValuePair<RhinoObject, int>>();
            // Only objects in mDrawn are considered; with selectedOnly set, an object must also
            // report a selection state above zero.
            foreach (RhinoObject o in RhinoDoc.ActiveDoc.Objects.Where(o => mDrawn.Contains(o.Id) && (!selectedOnly || o.IsSelected(false) > 0)))
            {
                string k;
                int id;
                if (StructTag.parse(o, out k, out id) && k == kind)
                    res.Add(new KeyValuePair<RhinoObject, int>(o, id));
            }
            return res;
        }

        static string labelOf(StructObj o)
        {
            // Falls back to the numeric ID when the name is null or empty.
            return string.IsNullOrEmpty(o.Name) ? o.ID.ToString() : o.Name;
        }

        static bool noModel()
        {
            // A model counts as present only when it has at least one node; frames or areas
            // without nodes still count as no model.
            if (mModel.Nodes.Count > 0)
                return false;
            RhinoApp.WriteLine("No " + ggPluginAssembly.mStrModelType + " model: import one first.");
            return true;
        }

        static string ask(string prompt)
        {
            GetString gs = new GetString();
            gs.SetCommandPrompt(prompt);
            // Null both on a cancel and on an empty answer, so callers test for null only.
            return gs.Get() == GetResult.String && !string.IsNullOrEmpty(gs.StringResult()) ? gs.StringResult() : null;
        }

        /// <summary>Writes a line per node: label, x, y, z in document units.</summary>
        internal static Result extractNodes()
        {
            if (noModel())
                return Result.Nothing;
            string file = ask("File to write the points to");
            if (file == null)
            {
                RhinoApp.WriteLine("No file given.");
                return Result.Cancel;
            }
            // Writes one line per node as label, x, y, z, with each coordinate formatted by
            // E2K.num, and overwrites any existing file.
            File.WriteAllLines(file, mModel.Nodes.Items.Select(n => labelOf(n) + "," + E2K.num(n.Point.X) + "," + E2K.num(n.Point.Y) + "," + E2K.num(n.Point.Z)));
            RhinoApp.WriteLine("Wrote " + mModel.Nodes.Count + " points to " + file);
            return Result.Success;
        }

        /// <summary>The SAP units that follow the document's units.</summary>
        static SAPModel.UNITS documentUnits()
        {
            // Millimetres, centimetres, inches and feet map to matching force-length-temperature
            // sets; metres and every other unit fall back to kN_m_C.
            switch (RhinoDoc.ActiveDoc.ModelUnitSystem)
            {
                case UnitSystem.Millimeters: return SAPModel.UNITS.kN_mm_C;
                case UnitSystem.Centimeters: return SAPModel.UNITS.kN_cm_C;
                case UnitSystem.Inches: return SAPModel.UNITS.kip_in_F;
                case UnitSystem.Feet: return SAPModel.UNITS.kip_ft_F;
                default: return SAPModel.UNITS.kN_m_C;
            }
        }

        internal static Result extractModelText()
        {
            if (noModel())
                return Result.Nothing;
            // Prints the model text to the command line in those units, with an empty path when
            // the document is unsaved.
            RhinoApp.Write(E2K.write(mModel, documentUnits(), false, RhinoDoc.ActiveDoc.Path ?? ""));
            return Result.Success;
        }

        /// <summary>How many nodes, frames and areas are selected, with their labels.</summary>
        internal static Result getSummary()
        {
            int total = 0;
            // Each kind is counted and listed by its object names; the result is Nothing when none
            // of the three kinds has a selected object.
            foreach (string kind in new[] { "NODE", "FRAME", "AREA" })
            {
                List<KeyValuePair<RhinoObject, int>> sel = drawn(kind, true);
                total += sel.Count;
                RhinoApp.WriteLine(sel.Count + " " + kind.ToLowerInvariant() + "s selected" + (sel.Count > 0 ? ": " + string.Join(" ", sel.Select(kv => kv.Key.Attributes.Name)) : ""));
            }
            return total > 0 ? Result.Success : Result.Nothing;
        }

        /// <summary>Leaves selected only the drawn frames whose curve is not a straight line.</summary>
        internal static Result filterNonStraightElements()
        {
            // All selected objects, drawn or not; afterwards only the non-straight drawn frames
            // stay selected and everything else is unselected.
            List<RhinoObject> sel = RhinoDoc.ActiveDoc.Objects.GetSelectedObjects(false, false).ToList();
            if (sel.Count == 0)
            {
                RhinoApp.WriteLine("Nothing selected.");
                return Result.Nothing;
            }
            // A curve counts as straight when IsLinear holds within the document's absolute
            // tolerance.
            HashSet<Guid> keep = new HashSet<Guid>(drawn("FRAME", true).Where(kv => !((Curve)kv.Key.Geometry).IsLinear(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance)).Select(kv => kv.Key.Id));
            foreach (RhinoObject o in sel)
                o.Select(keep.Contains(o.Id));
            RhinoApp.WriteLine(keep.Count + " frames are not straight.");
            return Result.Success;
        }

        /// <summary>Makes the selected frames straight between their end nodes, in the drawing and in the model.</summary>
        internal static Result straightenElements()
        {
            // Only selected drawn frames are taken; ids missing from the model are skipped.
            List<KeyValuePair<RhinoObject, int>> sel = drawn("FRAME", true);
            if (sel.Count == 0)
            {
                RhinoApp.WriteLine("No frames selected.");
                return Result.Nothing;
            }
            foreach (var kv in sel)
            {
                StructBeam b = mModel.Frames[kv.Value];
                if (b == null)
                    continue;
                // The stored curve is cleared before b.Curve is read, and the drawn object's
                // geometry is replaced by what b.Curve then returns.
                b.mCurve = null;
                RhinoDoc.ActiveDoc.Objects.Replace(kv.Key.Id, b.Curve);
            }
            return Result.Success;
        }

        /// <summary>Assigns the frame section, shell property or material named in the answer to the selected drawn objects.</summary>
        internal static Result applyStructProps()
        {
            // The name is asked before the model check; both a missing name and a missing model
            // give Cancel.
            string name = ask("Property to apply");
            if (name == null || noModel())
                return Result.Cancel;
            List<KeyValuePair<RhinoObject, int>> frames = drawn("FRAME", true), areas = drawn("AREA", true);
            if (frames.Count + areas.Count == 0)
            {
                RhinoApp.WriteLine("No frames or areas selected.");
                return Result.Nothing;
            }
            // The name is looked up in all three tables; for shells and materials the last match
            // by name wins.
            StructPropSec section = mModel.findSection(name);
            Struct2DProp shell = mModel.Props2D.Items.LastOrDefault(p => p.Name == name);
            StructMaterial material = mModel.Materials.Items.LastOrDefault(m => m.Name == name);
            // A matching section replaces the frame's section. Otherwise a matching material is
            // set on the frame's current section object, not on the frame.
            foreach (StructBeam b in frames.Select(kv => mModel.Frames[kv.Value]).Where(b => b != null))
            {
                if (section != null) b.PropID = section.ID;
                else if (material != null && mModel.Sections[b.PropID] != null) mModel.Sections[b.PropID].Material = material;
            }
            // A shell property replaces the area's property: directly on an SAPArea, or by id and
            // name on a finite element. Otherwise a matching material is set on the current
            // property object.
            foreach (StructObj a in areas.Select(kv => mModel.Areas[kv.Value]).Where(a => a != null))
            {
                SAPArea area = a as SAPArea;
                StructFiniteElement fe = a as StructFiniteElement;
                Struct2DProp current = area != null ? area.Prop : mModel.Props2D[fe.PropID];
                if (shell != null && area != null) area.Prop = shell;
                else if (shell != null) { fe.PropID = shell.ID; fe.PropName = shell.Name; }
                else if (material != null && current != null) current.Material = material;
            }
            // The check runs after the loops, which change nothing when all three lookups are
            // null.
            if (section == null && shell == null && material == null)
            {
                RhinoApp.WriteLine(name + " is no property of the model.");
                return Result.Failure;
            }
            return Result.Success;
        }

        /// <summary>The properties dialog: the model's frame sections, shell properties and materials; Apply runs the hidden apply command.</summary>
        internal static void showDlg()
        {
            // The form is modeless. Names are merged across sections, shell properties and
            // materials, and duplicates are dropped, so one entry can match in more than one
            // table.
            if (noModel())
                return;
            System.Windows.Forms.Form f = new System.Windows.Forms.Form { Text = ggPluginAssembly.mName + " Properties", Width = 300, Height = 360 };
            System.Windows.Forms.ListBox list = new System.Windows.Forms.ListBox { Dock = System.Windows.Forms.DockStyle.Fill };
            list.Items.AddRange(mModel.Sections.Items.Select(x => x.Name).Concat(mModel.Props2D.Items.Select(x => x.Name))
                .Concat(mModel.Materials.Items.Select(x => x.Name)).Distinct().Cast<object>().ToArray());
            System.Windows.Forms.Button apply = new System.Windows.Forms.Button { Text = "Apply", Dock = System.Windows.Forms.DockStyle.Bottom };
            // Apply does nothing without a selection; the command runs through the script with
            // echo off, and the name is quoted so it can hold spaces.
            apply.Click += (s, e) =>
            {
                if (list.SelectedItem != null)
                    RhinoApp.RunScript(ssiUtilApplyProps.mCmdName + " \"" + list.SelectedItem + "\"", false);
            };
            f.Controls.Add(list);
            f.Controls.Add(apply);
            f.Show();
        }

        /// <summary>
        /// Nodes at the ends of the selected curves, at the selected points that lie on a curve and where the curves cross;
        /// each curve split at its nodes into frames; all drawn.
        /// </summary>
        internal static Result generateElemsFromCurvesAndPoints()
        {
            // Objects already drawn for the model are left out; the curves are duplicated so that
            // splitting and scaling never touch the document's geometry.
            List<RhinoObject> sel = RhinoDoc.ActiveDoc.Objects.GetSelectedObjects(false, false).Where(o => !mDrawn.Contains(o.Id)).ToList();
            List<Curve> curves = sel.Select(o => o.Geometry as Curve).Where(c => c != null).Select(c => c.DuplicateCurve()).ToList();
            if (curves.Count == 0)
            {
                RhinoApp.WriteLine("Select curves (and points) to generate frames from.");
                return Result.Nothing;
            }
            double tol = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            List<Point3d> points = sel.Select(o => o.Geometry as Point).Where(p => p != null).Select(p => p.Location).ToList();
            foreach (Curve c in curves)
            {
                List<double> cuts = new List<double>();
                // A selected point cuts a curve when the curve's closest point lies within the
                // tolerance of it; the cut is that point's parameter.
                foreach (Point3d p in points)
                {
                    double t;
                    if (c.ClosestPoint(p, out t) && c.PointAt(t).DistanceTo(p) <= tol)
                        cuts.Add(t);
                }
                // Curves are compared by reference; ParameterA is the crossing's parameter on c,
                // so each curve gets its own cuts at every crossing.
                foreach (Curve other in curves.Where(o => o != c))
                    cuts.AddRange(Rhino.Geometry.Intersect.Intersection.CurveCurve(c, other, tol, tol).Select(e => e.ParameterA));
                foreach (Curve piece in c.Split(cuts))
                {
                    // Pieces no longer than the tolerance are dropped.
                    if (piece.GetLength() <= tol)
                        continue;
                    piece.Transform(GGRhino.mXformFromCAD);
                    // The tolerance follows the piece into metres; for example, 0.01 in a
                    // millimetre document becomes 0.00001.
                    double t = tol * GGRhino.mScaleFromCAD;
                    // There are no attributes and the property id is 0; node ids of -1 let the
                    // model find or create nodes at the end points, and a curve is kept only when
                    // the piece is not straight.
                    mModel.allocateBeam(null, 0, -1, -1, piece.PointAtStart, piece.PointAtEnd, piece.IsLinear(t) ? null : piece, -1, Point3d.Unset, 0, t);
                }
            }
            // Redraws the whole model, which replaces the earlier drawing, so the new frames
            // become drawn objects.
            return drawModel();
        }

        /// <summary>Selects the drawn structural objects whose name holds the text given.</summary>
        internal static Result selectString()
        {
            string text = ask("Text in the names to select");
            if (text == null)
            {
                RhinoApp.WriteLine("No text given.");
                return Result.Cancel;
            }
            // The previous selection is cleared first. The match is an ordinal, case-sensitive
            // Contains, and a null name counts as empty.
            RhinoDoc.ActiveDoc.Objects.UnselectAll();
            int n = 0;
            foreach (RhinoObject o in RhinoDoc.ActiveDoc.Objects.Where(o => mDrawn.Contains(o.Id) && (o.Attributes.Name ?? "").Contains(text)))
            {
                o.Select(true);
                n++;
            }
            RhinoApp.WriteLine(n + " objects selected.");
            return n > 0 ? Result.Success : Result.Nothing;
        }

        #endregion

        #region labels

        /// <summary>
        /// Keyed by the set name a label command uses ("names", "nodes", "elements",
        /// "orientations", "connectivity"); each value holds the ids of the objects that command
        /// added.
        /// </summary>
        static readonly Dictionary<string, List<Guid>> mLabels = new Dictionary<string, List<Guid>>();

        /// <summary>Replaces the labels of a command by new ones.</summary>
        static List<Guid> relabel(string command)
        {
            // The command's previous label objects are deleted and a new empty list is stored
            // under the same key; the caller fills that list as it adds objects.
            List<Guid> old;
            if (mLabels.TryGetValue(command, out old))
                foreach (Guid id in old)
                    RhinoDoc.ActiveDoc.Objects.Delete(id, true);
            return mLabels[command] = new List<Guid>();
        }

        /// <summary>
        /// A frame's middle is at the middle of its curve's parameter domain. An area's middle is
        /// the average of its corner node points; for example, corners (0,0,0), (2,0,0), (2,2,0)
        /// and (0,2,0) give (1,1,0).
        /// </summary>
        static Point3d middle(StructObj o)
        {
            if (o is StructBeam)
            {
                Curve c = ((StructBeam)o).Curve;
                return c.PointAt(c.Domain.Mid);
            }
            List<int> nodes = StructModel.cornerNodes(o);
            return nodes.Select(n => mModel.Nodes[n].Point).Aggregate(Point3d.Origin, (a, b) => a + b) / nodes.Count;
        }

        static IEnumerable<StructObj> elements()
        {
            // Frames come first, then areas.
            return mModel.Frames.Items.Cast<StructObj>().Concat(mModel.Areas.Items);
        }

        static void drawIfNeeded(string kind)
        {
            // The whole model is drawn when no drawn object of this kind exists.
            if (drawn(kind, false).Count == 0)
                drawModel();
        }

        /// <summary>A text dot with each element's name at its middle.</summary>
        internal static Result visNames()
        {
            if (noModel())
                return Result.Nothing;
            List<Guid> l = relabel("names");
            // Unnamed elements get no dot.
            foreach (StructObj o in elements().Where(o => !string.IsNullOrEmpty(o.Name)))
                l.Add(RhinoDoc.ActiveDoc.Objects.AddTextDot(o.Name, middle(o)));
            return Result.Success;
        }

        /// <summary>A dot with each node's label; the nodes are drawn first if they are not.</summary>
        internal static Result visNodes()
        {
            if (noModel())
                return Result.Nothing;
            drawIfNeeded("NODE");
            List<Guid> l = relabel("nodes");
            foreach (StructNode n in mModel.Nodes.Items)
                l.Add(RhinoDoc.ActiveDoc.Objects.AddTextDot(n.ID.ToString(), n.Point));
            return Result.Success;
        }

        /// <summary>A dot with each element's label; the elements are drawn first if they are not.</summary>
        internal static Result visElems()
        {
            if (noModel())
                return Result.Nothing;
            // Only drawn frames are checked before drawing.
            drawIfNeeded("FRAME");
            List<Guid> l = relabel("elements");
            foreach (StructObj o in elements())
                l.Add(RhinoDoc.ActiveDoc.Objects.AddTextDot(o.ID.ToString(), middle(o)));
            return Result.Success;
        }

        /// <summary>Each frame's local axes (1 along it, 2 its orientation, 3) drawn at its middle, a tenth of its length long.</summary>
        internal static Result visElemOrients()
        {
            if (noModel())
                return Result.Nothing;
            List<Guid> l = relabel("orientations");
            foreach (StructBeam b in mModel.Frames.Items)
            {
                Curve c = b.Curve;
                Point3d m = c.PointAt(c.Domain.Mid);
                // Example: a frame 5 long gets axes 0.5 long.
                double size = 0.1 * c.GetLength();
                // Axis 1 is the unit chord from start to end, axis 2 is OrientZ as given, and axis
                // 3 is their cross product; the lines are named ID.1, ID.2 and ID.3.
                Vector3d x = c.PointAtEnd - c.PointAtStart, z = b.OrientZ;
                x.Unitize();
                Vector3d[] axes = { x, z, Vector3d.CrossProduct(x, z) };
                for (int i = 0; i < 3; i++)
                {
                    ObjectAttributes a = new ObjectAttributes { Name = b.ID + "." + (i + 1) };
                    l.Add(RhinoDoc.ActiveDoc.Objects.AddLine(m, m + axes[i] * size, a));
                }
            }
            return Result.Success;
        }

        /// <summary>A dot at each node with the number of elements that meet there.</summary>
        internal static Result visContourConnectivity()
        {
            if (noModel())
                return Result.Nothing;
            List<Guid> l = relabel("connectivity");
            foreach (StructNode n in mModel.Nodes.Items)
            {
                // Counts the frames that end at the node plus the areas that have it as a corner.
                int count = mModel.Frames.Items.Count(b => b.NodeA == n.ID || b.NodeB == n.ID)
                    + mModel.Areas.Items.Count(a => StructModel.cornerNodes(a).Contains(n.ID));
                l.Add(RhinoDoc.ActiveDoc.Objects.AddTextDot(count.ToString(), n.Point));
            }
            return Result.Success;
        }

        #endregion

        #region licence

        /// <summary>Asks the licence server; it answers on the command line.</summary>
        static Result license(bool update)
        {
            string answer;
            // Sends the model type and the machine name; the server's answer is printed whether or
            // not the call succeeds.
            bool ok = update ? LicenseServer.LicenseClient.Update(ggPluginAssembly.mStrModelType, Environment.MachineName, out answer)
                : LicenseServer.LicenseClient.Request(ggPluginAssembly.mStrModelType, Environment.MachineName, out answer);
            RhinoApp.WriteLine(answer);
            return ok ? Result.Success : Result.Failure;
        }

        internal static Result requestLicense()
        {
            return license(false);
        }

        internal static Result updateLicense()
        {
            return license(true);
        }

        #endregion
    }
}
