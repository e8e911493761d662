using System;
using System.Windows.Forms;

using DALSALIO;
using DALSALIO.Structure.SAP;

namespace DALSALIO.Forms
{
  public class LoadPatternTypeUI : SSIenumUI
  {
    /// <summary>
    /// Represents a Load type input dialog.
    /// </summary>
    public LoadPatternTypeUI()
      : base()
    {
      listBox1.DataSource = Enum.GetNames(typeof(SAPLoadPattern.LOADTYPE));
      listBox1.SelectedIndex = 0;
    }
    /// <summary>
    /// A function that pulls values from AUI and sets arguments .
    /// </summary>
    internal SAPLoadPattern.LOADTYPE getArgs()
    {
      // With nothing selected, SelectedItem is null and this throws.
      return (SAPLoadPattern.LOADTYPE)Enum.Parse(typeof(SAPLoadPattern.LOADTYPE), listBox1.SelectedItem.ToString());
    }
    /// <summary>
    /// A function that sets arguments .
    /// </summary>
    internal void setArgs(SAPLoadPattern.LOADTYPE type)
    {
      // Values sit one above their row indices in GetNames value order, so value 1 selects row 0.
      listBox1.SelectedIndex = (int)type - 1;
    }
  }
}
