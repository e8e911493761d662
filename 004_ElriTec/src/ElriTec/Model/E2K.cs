using System.Globalization;

namespace DALSALIO.Structure
{
    /// <summary>The ETABS text file (.e2k): the records this product writes and reads.</summary>
    public static class E2K
    {
        /// <summary>A number as the file writes it (invariant culture).</summary>
        public static string num(double v)
        {
            return v.ToString("G10", CultureInfo.InvariantCulture);
        }
    }
}
