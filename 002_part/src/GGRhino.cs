using System;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using DALSALIO.Structure;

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

        internal static void init(ggPluginAssembly plugin)
        {
            GGRhino.setScales();
            RhinoDoc.DocumentPropertiesChanged += onDocumentProperties;
        }

        static void onDocumentProperties(object sender, DocumentEventArgs e)
        {
            GGRhino.setScales();
        }

        internal static void unload()
        {
            RhinoDoc.DocumentPropertiesChanged -= onDocumentProperties;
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

        static Result later(string what)
        {
            throw new NotImplementedException(what);
        }

        internal static void openModel(string file, bool interactive) { later("Import (issue 8)"); }
        internal static string writeDoc() { later(".3dm persistence (issue 8)"); return null; }
        internal static void ReadDocument(string text) { later(".3dm persistence (issue 8)"); }
        internal static Result drawModel() { return later("Draw model (issue 8)"); }
        internal static Result resetModel(bool quiet, bool keepDrawn) { return later("Reset model (issue 8)"); }
        internal static Result stripOrDeleteStructure() { return later("Delete model (issue 8)"); }
        internal static void disableEventWatcher() { later("Event watcher (issue 8)"); }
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
