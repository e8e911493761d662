/*
 * Connects a six-checkbox picker labelled x to zz to a frame-end release: setArgs loads its six
 * flags into the boxes in that order, and getArgs builds a new release from the boxes.
 */
using DALSALIO.Forms;
using DALSALIO.Structure.Elements;

namespace DALSALIO.GH.Structure
{
    /// <summary>A picker of the six released directions at a frame end.</summary>
    public class BeamReleaseUI : SixDirectionsUI
    {
        public BeamReleaseUI() : base("x", "y", "z", "xx", "yy", "zz")
        {
        }

        internal void setArgs(GH_ElemRelease r)
        {
            Flags = new[] { r.Value.x, r.Value.y, r.Value.z, r.Value.xx, r.Value.yy, r.Value.zz };
        }

        internal GH_ElemRelease getArgs()
        {
            bool[] f = Flags;
            return new GH_ElemRelease(new StructElementRelease(f[0], f[1], f[2], f[3], f[4], f[5]));
        }
    }
}
