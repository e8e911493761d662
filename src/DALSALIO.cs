/*
 * Registers a Rhino file-import plug-in and the commands that drive it, and each of them hands its
 * work to static methods of GGRhinoUtil. Rhino loads the plug-in at startup; GGRhinoUtil is
 * initialized with the plug-in in OnLoad and unloaded in OnShutdown, so commands run against
 * whatever shared static state that init left behind. Importing an .e2k file and running the
 * interpret command both end in GGRhinoUtil.openModel. The plug-in's own data travels inside the
 * saved 3dm file as one versioned string chunk, written by WriteDocument and read back by
 * ReadDocument. Most command names are built from strCmdPref, so changing that field renames them.
 */
using System;
using Rhino.PlugIns;
using Rhino.Commands;
using Rhino.FileIO;
using Rhino.DocObjects;
using Rhino;
using RhinoCommon = Rhino;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Rhino.Input.Custom;
using Rhino.Geometry;
using Rhino.DocObjects.Tables;

namespace DALSALIO
{
    /// <summary>
    /// interface of DALSALIO to make Rhino read and write DALSALIO files
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true,  ApplyToMembers = true)]
    public class ggPluginAssembly : Rhino.PlugIns.FileImportPlugIn
    {
        /// <summary>
        /// Prefix joined to most command English names below and to mLicRequest; changing it
        /// renames those commands for users and scripts.
        /// </summary>
        internal static string strCmdPref = "ggETABS";
        public static Guid mPlugInID = new Guid("05F9404F-634F-42B7-8F1D-383E521DD3AA");
        /// <summary>
        /// Used as the label in the ReadDocument error message.
        /// </summary>
        internal static string mName = "ggRhinoETABS";
        internal static string abrev = "ETABS";

        internal static string mExt = ".e2k";
        internal static string fileDesc = "ETABS Structural Data (*.e2k)";
        /// <summary>
        /// Written in the "label|pattern" filter syntax that file dialogs expect.
        /// </summary>
        internal static string dlgFileDesc = "ETABS Structural Data (*.e2k)|*.e2k";
        internal static string mStrModelType = "ETABS";
        internal static string mStrModelTypeAbrev = "ETABS";
        
        /// <summary>
        /// Static initializers run in textual order, so abrev must stay declared above this line;
        /// otherwise it would still be null here and the tag would be just "gg".
        /// </summary>
        internal static string mSSITAG = "gg" + abrev;

        /// <summary>
        /// Relies on strCmdPref being initialized first for the same reason; the result is the
        /// prefix followed by "ZZLicenseRequest", which SSIRequestLicense uses as its command name.
        /// </summary>
        internal static string mLicRequest = strCmdPref+"ZZLicenseRequest";

        /// <summary>
        /// Read once when the type is first used, in the assembly's four-part
        /// major.minor.build.revision form.
        /// </summary>
        internal static string mVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        

        internal static bool mInit = true;
        public override Rhino.PlugIns.PlugInLoadTime LoadTime
        {
            // Loading at startup rather than on demand makes OnLoad, and with it GGRhinoUtil.init,
            // run before any of the commands can be used.
            get { return PlugInLoadTime.AtStartup; }
        }

        protected override Rhino.PlugIns.LoadReturnCode OnLoad(ref string errorMessage)
        {
            // A failure in init is only printed and then swallowed, so base.OnLoad still runs and
            // the plug-in stays loaded even if GGRhinoUtil was not fully set up.
            try
            {
                GGRhinoUtil.init(this); 
            }
            catch (Exception ex) { Rhino.RhinoApp.Write(ex.Message); }
            return base.OnLoad(ref errorMessage);
        }

        protected override void OnShutdown()
        {
            // Paired with the init call in OnLoad.
            GGRhinoUtil.unload();
        }

        protected override Rhino.PlugIns.FileTypeList AddFileTypes(Rhino.FileIO.FileReadOptions options)
        {
            Rhino.PlugIns.FileTypeList list = new Rhino.PlugIns.FileTypeList();
            // Both values are just placeholders: AddFileType returns the extension and fills
            // description through the ref parameter.
            string ext = "";
            string description = "";

            ext = GGRhinoUtil.AddFileType(ref description);
            // Only one file type is registered, so the index Rhino later passes to ReadFile can
            // only refer to this entry.
            list.AddFileType(description, ext);

            return list;
        }

        protected override bool ReadFile(string filename, int index, Rhino.RhinoDoc doc, Rhino.FileIO.FileReadOptions options)
        {
            // The index, document and options are not passed on; the path goes straight to
            // openModel with true as its second argument, and its success flag becomes the import
            // result.
            return GGRhinoUtil.openModel(filename, true);
        }

        /// <summary>
        /// Rhino asks this on every save to decide whether WriteDocument should add this plug-in's
        /// data to the 3dm file.
        /// </summary>
        protected override bool ShouldCallWriteDocument(Rhino.FileIO.FileWriteOptions options)
        {
            // Saves in the older version 2 and version 3 file formats get no plug-in data.
            if (options.FileVersion == 2)
                return false;

            if (options.FileVersion == 3)
                return false;

            // Exporting only the selection also skips the plug-in data, so it is written only on
            // full saves in newer formats.
            if (options.WriteSelectedObjectsOnly)
                return false;

            return true;
        }

        protected override void WriteDocument(Rhino.RhinoDoc doc, Rhino.FileIO.BinaryArchiveWriter archive, Rhino.FileIO.FileWriteOptions options)
        {
            // writeDoc hands back all of the plug-in's data as one string; when it is null or
            // empty, nothing at all is written for this plug-in.
            string rc = GGRhinoUtil.writeDoc();

            // Important , first Write3dmChunkVersion and then the value.
            if (!string.IsNullOrEmpty(rc))
            {
                // Version 1.0 header followed by the string; ReadDocument reads them back in this
                // same order, so the two must change together.
                archive.Write3dmChunkVersion(1, 0);
                archive.WriteString(rc);
            }

        }

        protected override void ReadDocument(Rhino.RhinoDoc doc, Rhino.FileIO.BinaryArchiveReader archive, Rhino.FileIO.FileReadOptions options)
        {
            int major = 0;
            int minor = 0;
            try
            {
                // Reads the chunk header before the string, mirroring the order used in
                // WriteDocument.
                archive.Read3dmChunkVersion(out major, out minor);

                // Read in the node id associations
                string read_in = archive.ReadString();
                // An empty stored string leaves GGRhinoUtil untouched.
                if (!string.IsNullOrEmpty(read_in))
                {
                    GGRhinoUtil.ReadDocument(read_in);    
                }
            }
            catch (Exception ex)
            {
                // Any read error is reported and swallowed, so opening the 3dm file still goes on
                // without the plug-in's data.
                Rhino.RhinoApp.WriteLine(mName + " could not read the model stored in the document: " + ex.Message);
            }
        }
        public override object GetPlugInObject()
        {
            // Passed by ref, so GGRhinoUtil may set it, but whatever it writes there is dropped
            // here and only the returned object reaches the caller.
            Guid id = Guid.Empty;
            return GGRhinoUtil.GetPlugInObjectInterface(ref id);
        }
    }
}

namespace DALSALIO.DALSALIORhino
{
    /// <summary>
    /// Opens a model file and interprets its geometry in Rhino
    /// </summary>
    [CommandStyle(Style.ScriptRunner)]
    public class GGInterpret : Rhino.Commands.Command
    {
        public override Guid Id
        {
            get
            {
                // Rhino identifies a command by this Id, so it must stay unique and unchanged for
                // existing aliases and scripts to keep working.
                return new Guid("{0E2A4809-10D0-4ACB-B715-F7F3D29C6B68}");
            }
        }
        public override string EnglishName
        {
            get
            {
                // A fixed literal rather than one built from strCmdPref, so changing the prefix
                // does not rename this command.
                return "ggInterpretETABS";
            }
        }

        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {
            // An empty path goes to openModel, and the second argument is true only in interactive
            // mode; a true result maps to Success and false to Failure.
            return GGRhinoUtil.openModel("",(mode == RunMode.Interactive)) ? Rhino.Commands.Result.Success : Rhino.Commands.Result.Failure;
        }
    }

    /// <summary>
    /// Redraws the model
    /// </summary>
    public class SSIRedraw : Rhino.Commands.Command
    {
        public override Guid Id
        {
            get
            {
                return new Guid("{479035BD-75C0-482B-8EF9-59ADA7D3BB9F}");
            }
        }
        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "DrawModel";
            }
        }
        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {
            // GGRhinoUtil's Result is returned unchanged.
            return GGRhinoUtil.drawModel();
        }
    }
    

    /// <summary>
    /// resets DALSALIO data in the document
    /// </summary>
    public class SSIReset : Rhino.Commands.Command
    {


        public override Guid Id
        {
            get
            {
                return new Guid("{67B186E6-598B-4133-B7DD-94A6AA02DE35}");
            }
        }
        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "ResetModel";
            }
        }
        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {

            // The document and run mode are not passed on; the command's outcome is whatever
            // resetModel reports.
            return (GGRhinoUtil.resetModel( false,true));
        }
    }

    /// <summary>
    ///  removes displayed lines and points, and clears DALSALIO data
    /// </summary>
    public class SSIDelete : Rhino.Commands.Command
    {

        public override Guid Id
        {
            get
            {
                return new Guid("{0A29A233-28C8-4ED6-A20C-0A1DE2C7BC10}");
            }
        }
        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "DeleteModel";
            }
        }
        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {
            // Returns stripOrDeleteStructure's Result unchanged.
            return GGRhinoUtil.stripOrDeleteStructure();
        }
    }

    public class exportCoords : Rhino.Commands.Command
    {
        public override Guid Id
        {
            get
            {
                return new Guid("{80CE7435-2E3B-4279-AD24-ADE7B83F38A2}");
            }
        }
        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "ExportPoints";
            }
        }
        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {

            // Returns extractNodes's Result unchanged.
            return GGRhinoUtil.extractNodes();
        }
    }
   
    /// <summary>
    /// requests a license to activate the fileimportplugin command
    /// </summary>
    public class SSIRequestLicense : Rhino.Commands.Command
    {
        public override Guid Id
        {
            get
            {
                return new Guid("{E637C513-1403-4C0F-A2AA-6CB85C1E51F0}");
            }
        }
        public override string EnglishName
        {
            get
            {
                // Built from strCmdPref, as described at mLicRequest.
                return ggPluginAssembly.mLicRequest;
            }
        }
        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {
            return GGRhinoUtil.requestLicense();
        }
    }

    /// <summary>
    /// updates the license
    /// </summary>
    public class SSIUpdateLicense : Rhino.Commands.Command
    {
        public override Guid Id
        {
            get
            {
                return new Guid("{80C22FCC-C46F-482B-ABAA-40B4B76D064D}");
            }
        }
        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "ZZLicenseUpdate";
            }
        }
        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {
            // The returned value is cast straight to the Result enum, so it has to match Result's
            // member values or Rhino receives an undefined result.
            return (Rhino.Commands.Result)(GGRhinoUtil.updateLicense());
        }
    }

    public class ssiVerCommand : Rhino.Commands.Command
    {

        public override System.Guid Id
        {
            get
            {
                return new System.Guid("{E76518DC-241D-44F6-AE83-669C2AEE2021}");
            }

        }
        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "Version";
            }
        }
        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // AssemblyName.ToString gives the full display name, which already contains the
            // version, so the version appears twice in this line.
            RhinoApp.Write((assembly.GetName()+" Version "+assembly.GetName().Version.ToString()+"\n"));
            return Result.Success;
        }
    }
    public class disableEventWatcher : Rhino.Commands.Command
    {

        public override Guid Id
        {
            get
            {
                return new Guid("{DE36D977-7DF3-4B8B-B02F-BECE9E1C51E6}");
            }
        }
        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "DisableEventWatcher";
            }
        }

        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {
            GGRhinoUtil.disableEventWatcher();
            // Reports Success whatever the call above did.
            return Rhino.Commands.Result.Success;
        }
    }
    ///======= debuggers
    public class getStructText : Rhino.Commands.Command
    {
        public override Guid Id
        {
            get
            {
                return new Guid("{05902331-15CD-4918-B365-8DB280F01316}");
            }
        }
        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "GetStructText";
            }
        }
        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {

            // Returns extractModelText's Result unchanged.
            return GGRhinoUtil.extractModelText();
        }
    }
    public class getSelectionSumm : Rhino.Commands.Command
    {
        public override Guid Id
        {
            get
            {
                return new Guid("{C70F7C66-39D5-4FA7-8CB2-1F151E8AE4C7}");
            }
        }
        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "GetSelectSummary";
            }
        }
        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {

            // Returns getSummary's Result unchanged.
            return GGRhinoUtil.getSummary();
        }
    }
    public class filterNonAlignedElems : Rhino.Commands.Command
    {
        public override Guid Id
        {
            get
            {
                return new Guid("{FF66CF84-0D05-4778-A239-23E2090B08DA}");
            }
        }
        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "FilterNonAlignedElements";
            }
        }
        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {

            // Returns filterNonStraightElements's Result unchanged.
            return GGRhinoUtil.filterNonStraightElements();
        }
    }
    public class straightenElements : Rhino.Commands.Command
    {
        public override Guid Id
        {
            get
            {
                return new Guid("{7EF8A548-3347-4AC4-A2EB-500E3D033D27}");
            }
        }
        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "StraightenElements";
            }
        }
        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {

            // Returns straightenElements's Result unchanged.
            return GGRhinoUtil.straightenElements();
        }
    }

    /// <summary>
    /// Hidden commands can still be run by name, but they do not appear in command-line
    /// autocomplete.
    /// </summary>
    [CommandStyle(Style.Hidden)]
    public class ssiApplyStructProps : Rhino.Commands.Command
    {
        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {

            return GGRhinoUtil.applyStructProps();
        }

        public override Guid Id
        {
            get
            {
                return new System.Guid("{6E91E299-6F39-49CA-BF3E-9BC0E8F927CC}");
            }
        }

        public override string EnglishName
        {
            get
            {
                // Named by ssiUtilApplyProps.mCmdName rather than strCmdPref, so renaming the
                // prefix leaves this command's name unchanged.
                return ssiUtilApplyProps.mCmdName;
            }
        }
    }


    public class ssiPropDialogcmd : Rhino.Commands.Command
    {

        public override System.Guid Id
        {
            get
            {
                return new System.Guid("{5C1C90A8-0F75-441C-B129-06487B9DAF3F}");
            }
        }
        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "Props";
            }
        }
        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {
            GGRhinoUtil.showDlg();
            // Returns Success regardless of what showDlg did.
            return Rhino.Commands.Result.Success;
        }
    }
}
