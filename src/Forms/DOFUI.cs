using System;
using System.Windows.Forms;

using DALSALIO;
using DALSALIO.Structure.SAP;

namespace DALSALIO.Forms
{
  public class DOFUI : DALSALIO.Forms.SSIenumUI
  {
    /// <summary>
    /// Represents a degree of freedom input dialog.
    /// </summary>
    public DOFUI()
      : base()
    {
      listBox1.DataSource = Enum.GetNames(typeof(SAPFullLoadApplicationControl.DOF));
    }
    /// <summary>
    /// A function that pulls values from AUI and sets arguments .
    /// </summary>
    internal SAPFullLoadApplicationControl.DOF getArgs()
    {
      // The list holds the enum names in declaration order, so the index maps straight to the
      // value. This assumes the values run 0, 1, 2 with no gaps.
      return (SAPFullLoadApplicationControl.DOF)listBox1.SelectedIndex;
    }
    /// <summary>
    /// A function that sets arguments .
    /// </summary>
    internal void setArgs(SAPFullLoadApplicationControl.DOF type)
    {
      // A value outside the list makes ListBox throw ArgumentOutOfRangeException.
      listBox1.SelectedIndex = (int)type;
    }
  }
}
