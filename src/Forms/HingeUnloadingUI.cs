using System;
using System.Windows.Forms;

using DALSALIO;
using DALSALIO.Structure.SAP;

namespace DALSALIO.Forms
{
  public class HingeUnloadingUI : DALSALIO.Forms.SSIenumUI
  {
    /// <summary>
    /// Represents a hinge unloading input dialog.
    /// </summary>
    public HingeUnloadingUI()
      : base()
    {
      listBox1.DataSource = Enum.GetNames(typeof(SAPHingeUnloading));
    }
    /// <summary>
    /// A function that pulls values from AUI and sets arguments .
    /// </summary>
    internal SAPHingeUnloading getArgs()
    {
      // The list holds the names in declaration order, so the index maps straight to the value.
      // This assumes the values start at 0 with no gaps.
      return (SAPHingeUnloading)listBox1.SelectedIndex;
    }
    /// <summary>
    /// A function that sets arguments .
    /// </summary>
    internal void setArgs(SAPHingeUnloading type)
    {
      // A value outside the list makes ListBox throw ArgumentOutOfRangeException.
      listBox1.SelectedIndex = (int)type;
    }
  }
}
