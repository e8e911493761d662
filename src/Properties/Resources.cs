/*
 * Hands out icon bitmaps for the components of two namespaces. Each property of a Resources class
 * returns that class's one shared, empty 24 by 24 bitmap, created once when the class is first
 * used, so all icons of a class are the same object.
 */
using System.Drawing;

namespace resourceLibrary.Properties
{
    /// <summary>Component icons: blank placeholder bitmaps.</summary>
    internal static class Resources
    {
        /// <summary>
        /// Shared by every property below, so anything drawn on one icon shows on all of them;
        /// nothing here disposes it.
        /// </summary>
        static readonly Bitmap mBlank = new Bitmap(24, 24);

        internal static Bitmap Axis { get { return mBlank; } }
        internal static Bitmap BakeStructure { get { return mBlank; } }
        internal static Bitmap BeamAttribute { get { return mBlank; } }
        internal static Bitmap BeamCreate { get { return mBlank; } }
        internal static Bitmap BeamRelease { get { return mBlank; } }
        internal static Bitmap BeamType { get { return mBlank; } }
        internal static Bitmap FEmesh { get { return mBlank; } }
        internal static Bitmap FEpoints { get { return mBlank; } }
        internal static Bitmap GWAExtract { get { return mBlank; } }
        internal static Bitmap ListCreate { get { return mBlank; } }
        internal static Bitmap NodeAttribute { get { return mBlank; } }
        internal static Bitmap NodeCreate { get { return mBlank; } }
        internal static Bitmap NodeRestraint { get { return mBlank; } }
        internal static Bitmap NodeSupport { get { return mBlank; } }
        internal static Bitmap props { get { return mBlank; } }
        internal static Bitmap rhMaterial { get { return mBlank; } }
        internal static Bitmap TributoryLoad { get { return mBlank; } }
    }
}

namespace DALSALIO.Properties
{
    /// <summary>Component icons: blank placeholder bitmaps.</summary>
    internal static class Resources
    {
        /// <summary>
        /// Same shared-bitmap scheme as the class above, for the icons of this namespace.
        /// </summary>
        static readonly Bitmap mBlank = new Bitmap(24, 24);

        internal static Bitmap acSlab { get { return mBlank; } }
        internal static Bitmap acWall { get { return mBlank; } }
        internal static Bitmap Area { get { return mBlank; } }
        internal static Bitmap rhRotate { get { return mBlank; } }
        internal static Bitmap SSI_IFC_Building_Storey { get { return mBlank; } }
    }
}
