namespace DALSALIO
{
    /// <summary>Options of the plug-in.</summary>
    class MelmeBexOptions
    {
    }
}

namespace DALSALIO.GH
{
    static class ggBasic
    {
        internal static void printMessage(string message)
        {
            // Writes to the Rhino command line.
            Rhino.RhinoApp.WriteLine(message);
        }
    }
}

namespace DALSALIO.GH.Structure
{
    /// <summary>Names of component inputs shared between components.</summary>
    static class GH_NameConst
    {
        /// <summary>
        /// Kept in one place so that components sharing these input names stay consistent.
        /// </summary>
        internal const string iStructMaterialName = "Name";
        internal const string iStructDensity = "Density";
    }
}
