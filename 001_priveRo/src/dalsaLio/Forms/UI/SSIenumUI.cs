using System.Windows.Forms;
using DALSALIO.GH.Structure;

namespace DALSALIO.Forms
{
    /// <summary>A picker of one value of an enumeration, shown in a context menu.</summary>
    public class SSIenumUI : UserControl
    {
        protected internal ListBox listBox1;

        public SSIenumUI()
        {
            listBox1 = new ListBox { Dock = DockStyle.Fill };
            Controls.Add(listBox1);
            Height = 120;
        }
    }

    /// <summary>A picker of the six restrained directions of a node.</summary>
    public class NodeRestraintUI : UserControl
    {
        protected internal CheckBox[] mChecks;

        public NodeRestraintUI()
        {
            string[] names = { "X", "Y", "Z", "XX", "YY", "ZZ" };
            mChecks = new CheckBox[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                mChecks[i] = new CheckBox { Text = names[i], Left = 4 + 48 * (i % 3), Top = 4 + 24 * (i / 3), Width = 46 };
                Controls.Add(mChecks[i]);
            }
            Height = 56;
        }

        internal void setArgs(GH_NodeRestraint r)
        {
            bool[] v = { r.Value.X, r.Value.Y, r.Value.Z, r.Value.XX, r.Value.YY, r.Value.ZZ };
            for (int i = 0; i < v.Length; i++)
                mChecks[i].Checked = v[i];
        }

        internal GH_NodeRestraint getArgs()
        {
            return new GH_NodeRestraint(new DALSALIO.Structure.StructNodeRestraint(mChecks[0].Checked, mChecks[1].Checked, mChecks[2].Checked,
                mChecks[3].Checked, mChecks[4].Checked, mChecks[5].Checked));
        }
    }
}
