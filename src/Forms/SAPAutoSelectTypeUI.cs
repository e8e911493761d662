using System;
using System.Windows.Forms;

using DALSALIO;
using DALSALIO.Structure.SAP;

namespace DALSALIO.Forms
{
  public class SAPAutoSelectTypeUI : DALSALIO.Forms.SSIenumUI
  {
    /// <summary>
    /// Represents a autoselecttype input dialog.
    /// </summary>
    public SAPAutoSelectTypeUI()
      : base()
    {
      listBox1.DataSource = Enum.GetNames(typeof(DALSALIO.Structure.SAP.SAPAutoSelect.Type));
    }
    /// <summary>
    /// A function that pulls values from AUI and sets arguments .
    /// </summary>
    internal DALSALIO.Structure.SAP.SAPAutoSelect.Type getArgs()
    {
      // The list holds the names in declaration order, so the index maps straight to the value.
      // This assumes the values start at 0 with no gaps.
      return (DALSALIO.Structure.SAP.SAPAutoSelect.Type)listBox1.SelectedIndex;
    }
    /// <summary>
    /// A function that sets arguments .
    /// </summary>
    internal void setArgs(DALSALIO.Structure.SAP.SAPAutoSelect.Type type)
    {
      // A value outside the list makes ListBox throw ArgumentOutOfRangeException.
      listBox1.SelectedIndex = (int)type;
    }
  }
}
