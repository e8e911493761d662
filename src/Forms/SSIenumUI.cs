using System.Linq;
using System.Windows.Forms;
using DALSALIO.GH.Structure;

namespace DALSALIO.Forms
{
    /// <summary>A picker of one value of an enumeration, shown in a context menu.</summary>
    public class SSIenumUI : UserControl
    {
        /// <summary>
        /// Each subclass fills this with the names of one enumeration. getArgs and setArgs map the
        /// row index to the value.
        /// </summary>
        protected internal ListBox listBox1;

        public SSIenumUI()
        {
            listBox1 = new ListBox { Dock = DockStyle.Fill };
            Controls.Add(listBox1);
            // Fixed height for the list when it is shown inside a context menu.
            Height = 120;
        }
    }

    /// <summary>A picker of six directions (three translations, three rotations), shown in a context menu.</summary>
    public class SixDirectionsUI : UserControl
    {
        protected internal CheckBox[] mChecks;

        public SixDirectionsUI(params string[] names)
        {
            // Boxes are laid out three to a row. For i = 4: Left = 4 + 48·1 = 52 and Top = 4 +
            // 24·1 = 28, giving the second box of the second row.
            mChecks = names.Select((n, i) => new CheckBox { Text = n, Left = 4 + 48 * (i % 3), Top = 4 + 24 * (i / 3), Width = 46 }).ToArray();
            Controls.AddRange(mChecks);
            Height = 56;
        }

        protected bool[] Flags
        {
            get { return mChecks.Select(c => c.Checked).ToArray(); }
            // value needs at least as many entries as there are boxes, or indexing throws.
            set { for (int i = 0; i < mChecks.Length; i++) mChecks[i].Checked = value[i]; }
        }
    }

    /// <summary>A picker of the six restrained directions of a node.</summary>
    public class NodeRestraintUI : SixDirectionsUI
    {
        public NodeRestraintUI() : base("X", "Y", "Z", "XX", "YY", "ZZ")
        {
        }

        internal void setArgs(GH_NodeRestraint r)
        {
            // The order X, Y, Z, XX, YY, ZZ must match the box order given in the constructor,
            // because Flags is positional.
            Flags = new[] { r.Value.X, r.Value.Y, r.Value.Z, r.Value.XX, r.Value.YY, r.Value.ZZ };
        }

        internal GH_NodeRestraint getArgs()
        {
            bool[] f = Flags;
            return new GH_NodeRestraint(new DALSALIO.Structure.StructNodeRestraint(f[0], f[1], f[2], f[3], f[4], f[5]));
        }
    }
}
