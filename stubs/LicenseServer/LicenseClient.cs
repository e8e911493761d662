// Stand-in for the licence server the plug-in asks (not reachable here): it always refuses.
namespace LicenseServer
{
    public static class LicenseClient
    {
        /// <summary>Asks for a licence of a product on a machine; the stand-in refuses.</summary>
        public static bool Request(string product, string machine, out string answer)
        {
            answer = "The licence server refused a licence of " + product + " for " + machine + ".";
            return false;
        }

        /// <summary>Asks for an update of the licence of a product on a machine; the stand-in refuses.</summary>
        public static bool Update(string product, string machine, out string answer)
        {
            answer = "The licence server refused to update the licence of " + product + " for " + machine + ".";
            return false;
        }
    }
}
