/*
 * Static values naming this assembly and its paired Rhino plugin: version and name read by
 * reflection, a shared options object, the plugin id, and strings for the model format's command
 * prefix, file extension and file dialog filter.
 */
using System;
using System.Reflection;
using ggOpts = DALSALIO.MelmeBexOptions;



namespace DALSALIO
{
    class ggAssembly
    {
        /// <summary>
        /// Read once at static initialisation from the executing assembly's metadata.
        /// </summary>
        internal static string Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        internal static ggOpts mOptions = new ggOpts();
        internal static string mName = Assembly.GetExecutingAssembly().GetName().Name;
     
 
    }

    class ggPluginBasic
    {
        internal static string strCmdPref = "ggETABS";
        /// <summary>
        /// Plugin id of the Rhino side of the plugin.
        /// </summary>
        public static Guid mPlugInID = new Guid("{05F9404F-634F-42B7-8F1D-383E521DD3AA}");
        internal static string abrev = "ETABS";
        internal static string mExt = ".e2k";
        internal static string fileDesc = "ETABS Structural Data (*.e2k)";
        /// <summary>
        /// Description and pattern separated by "|", as Windows Forms file dialogs expect.
        /// </summary>
        internal static string dlgFileDesc = "ETABS Structural Data (*.e2k)|*.e2k"; 
        internal static string mStrModelType = "ETABS";
        internal static string mStrModelTypeAbrev = "ETABS";

        /// <summary>
        /// Command name built at static initialisation by appending a suffix to strCmdPref.
        /// </summary>
        internal static string mLicRequest = strCmdPref + "ZZLicenseRequest";

    }
}
