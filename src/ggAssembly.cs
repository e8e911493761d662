using System;
using RGB=System.Reflection;
using GH_IO;
using IGGGH = DALSALIO.GH;
using ggOpts = DALSALIO.MelmeBexOptions;
using Rhino.Commands;
using Grasshopper;
using Grasshopper.Kernel;



namespace DALSALIO
{
    class ggAssembly
    {
        internal static string Version = RGB.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        internal static ggOpts mOptions = new ggOpts();
        internal static string mName = RGB.Assembly.GetExecutingAssembly().GetName().Name;
     
 
    }

    class ggPluginBasic
    {
        internal static string strCmdPref = "ggETABS";
        public static Guid mPlugInID = new Guid("{05F9404F-634F-42B7-8F1D-383E521DD3AA}");
        internal static string abrev = "ETABS";
        internal static string mExt = ".e2k";
        internal static string fileDesc = "ETABS Structural Data (*.e2k)";
        internal static string dlgFileDesc = "ETABS Structural Data (*.e2k)|*.e2k"; 
        internal static string mStrModelType = "ETABS";
        internal static string mStrModelTypeAbrev = "ETABS";

        internal static string mLicRequest = strCmdPref + "ZZLicenseRequest";

    }
}
