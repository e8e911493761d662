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
using DALSALIO.Structure.SAP;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.DALSALIORhino
{
    /// <summary>Scales between the Rhino document's units and the model's metres.</summary>
    public static class GGRhino
    {
        public static double mScaleToCAD = 1;
        public static double mScaleFromCAD = 1;
        public static Transform mXformFromCAD = Transform.Identity;

        /// <summary>Metres per unit of a unit system.</summary>
        public static double metresPerUnit(UnitSystem units)
        {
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

        public static void setScales()
        {
            mScaleFromCAD = metresPerUnit(RhinoDoc.ActiveDoc.ModelUnitSystem);
            mScaleToCAD = 1 / mScaleFromCAD;
            mXformFromCAD = Transform.Scale(mScaleFromCAD);
        }
    }

    /// <summary>The hidden command that applies the property chosen in the properties dialog.</summary>
    public static class ssiUtilApplyProps
    {
        public static string mCmdName = ggPluginAssembly.strCmdPref + "ApplyStructProps";
    }
}

namespace DALSALIO
{
    using DALSALIO.DALSALIORhino;

    /// <summary>The Rhino side: the model imported into the document, and what the commands do with it.</summary>
    static class GGRhinoUtil
    {
        internal static StructModel mModel = new StructModel();
        /// <summary>The objects drawn for the model, each tied to its model object by StructTag.</summary>
        internal static List<Guid> mDrawn = new List<Guid>();
        static bool mQuiet;

        internal static void init(ggPluginAssembly plugin)
        {
            GGRhino.setScales();
            RhinoDoc.DocumentPropertiesChanged += onDocumentProperties;
            RhinoDoc.DeleteRhinoObject += onDeleteObject;
        }

        static void onDocumentProperties(object sender, DocumentEventArgs e)
        {
            GGRhino.setScales();
        }

        internal static void unload()
        {
            RhinoDoc.DocumentPropertiesChanged -= onDocumentProperties;
            RhinoDoc.DeleteRhinoObject -= onDeleteObject;
        }

        /// <summary>The event watcher: a drawn object deleted from the document takes its model object with it.</summary>
        static void onDeleteObject(object sender, RhinoObjectEventArgs e)
        {
            string kind;
            int id;
            if (mQuiet || !mDrawn.Remove(e.ObjectId) || !StructTag.parse(e.TheObject, out kind, out id))
                return;
            if (kind == "NODE")
            {
                foreach (StructBeam b in mModel.Frames.Items.Where(b => b.NodeA == id || b.NodeB == id))
                    removeDrawn("FRAME", b.ID);
                foreach (StructObj a in mModel.Areas.Items.Where(a => a is SAPArea ? ((SAPArea)a).Nodes.Contains(id) : ((StructFiniteElement)a).NodeIDs.Contains(id)))
                    removeDrawn("AREA", a.ID);
            }
            remove(kind, id);
        }

        static void removeDrawn(string kind, int id)
        {
            foreach (RhinoObject o in RhinoDoc.ActiveDoc.Objects.Where(o => mDrawn.Contains(o.Id)).ToList())
            {
                string k;
                int i;
                if (StructTag.parse(o, out k, out i) && k == kind && i == id)
                {
                    mDrawn.Remove(o.Id);
                    mQuiet = true;
                    RhinoDoc.ActiveDoc.Objects.Delete(o.Id, true);
                    mQuiet = false;
                }
            }
            remove(kind, id);
        }

        static void remove(string kind, int id)
        {
            StructObj o = kind == "NODE" ? (StructObj)mModel.Nodes[id] : kind == "FRAME" ? mModel.Frames[id] : mModel.Areas[id];
            if (o == null)
                return;
            bool node = kind == "NODE", frame = kind == "FRAME";
            foreach (StructLoad l in mModel.Loads.Items.Where(l => l.Target == id
                && (node ? l is StructLoadNode || l is StructLoadNodeDisp : frame ? l is StructLoadFrame || l is StructLoadBeamTemp : l is StructLoadAreaUniform || l is StructLoadAreaTemp)))
                l.deleteObj();
            o.deleteObj();
        }

        internal static void disableEventWatcher()
        {
            RhinoDoc.DeleteRhinoObject -= onDeleteObject;
            RhinoApp.WriteLine(ggPluginAssembly.mName + " event watcher disabled.");
        }

        internal static string AddFileType(ref string description)
        {
            description = ggPluginAssembly.fileDesc;
            return ggPluginAssembly.mExt;
        }

        /// <summary>The object that tells the Grasshopper side the Rhino plug-in is loaded: the Rhino side's model.</summary>
        internal static object GetPlugInObjectInterface(ref Guid id)
        {
            id = ggPluginAssembly.mPlugInID;
            return mModel;
        }

        /// <summary>Reads an ETABS text file into the model and draws it; with no file name it asks for one.</summary>
        internal static void openModel(string file, bool interactive)
        {
            if (string.IsNullOrEmpty(file))
            {
                GetString gs = new GetString();
                gs.SetCommandPrompt("ETABS text file to read (" + ggPluginAssembly.dlgFileDesc + ")");
                if (gs.Get() != GetResult.String)
                {
                    RhinoApp.WriteLine("No file given.");
                    return;
                }
                file = gs.StringResult();
            }
            try
            {
                E2K.read(File.ReadAllText(file), mModel);
            }
            catch (Exception e)
            {
                mModel.clear();
                RhinoApp.WriteLine("Could not read " + file + ": " + e.Message);
                return;
            }
            RhinoApp.WriteLine(ggPluginAssembly.mName + " read " + file + ": " + E2K.summary(mModel));
            drawModel();
        }

        /// <summary>Named by the object's label (its name, else its ID) and tied to it.</summary>
        static ObjectAttributes label(string kind, StructObj o)
        {
            ObjectAttributes a = StructTag.attributes(kind, o.ID);
            if (!string.IsNullOrEmpty(o.Name))
                a.Name = o.Name;
            return a;
        }

        static void deleteDrawn()
        {
            mQuiet = true;
            foreach (Guid id in mDrawn)
                RhinoDoc.ActiveDoc.Objects.Delete(id, true);
            mQuiet = false;
            mDrawn.Clear();
        }

        /// <summary>Draws the model, replacing what was drawn before: a point per node, a line per frame, a mesh or planar brep per area.</summary>
        internal static Result drawModel()
        {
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
                if (a is StructFiniteElement)
                    mDrawn.Add(objects.AddMesh(((StructFiniteElement)a).Face, label("AREA", a)));
                else
                {
                    Brep brep = ((SAPArea)a).Brep;
                    brep.Scale(GGRhino.mScaleToCAD);
                    mDrawn.Add(objects.AddBrep(brep, label("AREA", a)));
                }
            }
            RhinoDoc.ActiveDoc.Views.Redraw();
            return Result.Success;
        }

        /// <summary>Clears the model data in the document; the drawn objects stay.</summary>
        internal static Result resetModel(bool quiet, bool keepDrawn)
        {
            mModel.clear();
            mDrawn.Clear();
            if (!quiet)
                RhinoApp.WriteLine(ggPluginAssembly.mName + " model data cleared.");
            return Result.Success;
        }

        /// <summary>Removes the drawn objects and clears the model.</summary>
        internal static Result stripOrDeleteStructure()
        {
            deleteDrawn();
            mModel.clear();
            RhinoDoc.ActiveDoc.Views.Redraw();
            return Result.Success;
        }

        /// <summary>The model as e2k text (SI, with GUIDs) to store in the .3dm, none when empty.</summary>
        internal static string writeDoc()
        {
            return mModel.Nodes.Count == 0 ? null : E2K.write(mModel, SAPModel.UNITS.N_m_C, true, ggPluginAssembly.mName);
        }

        /// <summary>Reads the model stored in the .3dm; the drawn objects are those tied to it.</summary>
        internal static void ReadDocument(string text)
        {
            E2K.read(text, mModel);
            string kind;
            int id;
            mDrawn = RhinoDoc.ActiveDoc.Objects.Where(o => StructTag.parse(o, out kind, out id)).Select(o => o.Id).ToList();
        }

        static Result later(string what)
        {
            throw new NotImplementedException(what);
        }

        internal static Result extractNodes() { return later("Export points (issue 9)"); }
        internal static Result requestLicense() { return later("Licence (issue 9)"); }
        internal static Result updateLicense() { return later("Licence (issue 9)"); }
        internal static Result extractModelText() { return later("Model text (issue 9)"); }
        internal static Result getSummary() { return later("Selection summary (issue 9)"); }
        internal static Result filterNonStraightElements() { return later("Filter (issue 9)"); }
        internal static Result straightenElements() { return later("Straighten (issue 9)"); }
        internal static Result applyStructProps() { return later("Properties (issue 9)"); }
        internal static void showDlg() { later("Properties (issue 9)"); }
        internal static Result generateElemsFromCurvesAndPoints() { return later("Generate (issue 9)"); }
        internal static Result selectString() { return later("Select (issue 9)"); }
        internal static Result visNames() { return later("Labels (issue 9)"); }
        internal static Result visNodes() { return later("Labels (issue 9)"); }
        internal static Result visElems() { return later("Labels (issue 9)"); }
        internal static Result visElemOrients() { return later("Labels (issue 9)"); }
        internal static Result visContourConnectivity() { return later("Labels (issue 9)"); }
    }
}
