using System.Windows.Forms;
using DALSALIO.Structure.Elements;

namespace DALSALIO.GH.Structure
{
    /// <summary>A picker of the six released directions at a frame end.</summary>
    public class BeamReleaseUI : UserControl
    {
        protected internal CheckBox[] mChecks;

        public BeamReleaseUI()
        {
            string[] names = { "x", "y", "z", "xx", "yy", "zz" };
            mChecks = new CheckBox[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                mChecks[i] = new CheckBox { Text = names[i], Left = 4 + 48 * (i % 3), Top = 4 + 24 * (i / 3), Width = 46 };
                Controls.Add(mChecks[i]);
            }
            Height = 56;
        }

        internal void setArgs(GH_ElemRelease r)
        {
            bool[] v = { r.Value.x, r.Value.y, r.Value.z, r.Value.xx, r.Value.yy, r.Value.zz };
            for (int i = 0; i < v.Length; i++)
                mChecks[i].Checked = v[i];
        }

        internal GH_ElemRelease getArgs()
        {
            return new GH_ElemRelease(new StructElementRelease(mChecks[0].Checked, mChecks[1].Checked, mChecks[2].Checked,
                mChecks[3].Checked, mChecks[4].Checked, mChecks[5].Checked));
        }
    }
}
