using System;
using System.Windows.Forms;

using DALSALIO;
using DALSALIO.Structure;
using DALSALIO.Structure.SAP;
using static DALSALIO.Structure.SAP.SAPSect;
using DALSALIO.Forms;

namespace DALSALIO.Forms
{
  public class InsertPointUI : DALSALIO.Forms.SSIenumUI
  {
    /// <summary>
    /// Represents an insertion point input dialog.
    /// </summary>
    public InsertPointUI()
      : base()
    {
      listBox1.DataSource = Enum.GetNames(typeof(Cardinal));
      listBox1.SelectedIndex = 0;
    }
    /// <summary>
    /// A function that pulls values from AUI and sets arguments .
    /// </summary>
    internal Cardinal getArgs()
    {
      // Cardinal values start at 1, so index 0 is value 1 and index 9 is value 10. With nothing
      // selected (-1) this returns 0.
      return (Cardinal)(listBox1.SelectedIndex + 1);
    }
    /// <summary>
    /// A function that sets arguments .
    /// </summary>
    internal void setArgs(Cardinal type)
    {
      // This is the inverse of getArgs. Value 1 selects the first row, and 0 gives -1, which
      // clears the selection.
      listBox1.SelectedIndex = (int)(type) - 1;
    }
  }
}
