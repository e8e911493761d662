using System;
using System.Windows.Forms;

using DALSALIO;
using DALSALIO.Structure.SAP;

namespace DALSALIO.Forms
{
  public class AreaTypeUI : SSIenumUI
  {
    /// <summary>
    /// Represents a Area type input dialog.
    /// </summary>
    public AreaTypeUI()
      : base()
    {

      listBox1.DataSource = Enum.GetNames(typeof(ShellType));
      listBox1.SelectedIndex = 0;
    }
    /// <summary>
    /// A function that pulls values from AUI and sets arguments .
    /// </summary>
    internal ShellType getArgs()
    {
      // Reading by name keeps this independent of numeric values.
      return (ShellType)Enum.Parse(typeof(ShellType), listBox1.SelectedItem.ToString());
    }
    /// <summary>
    /// A function that sets arguments .
    /// </summary>
    internal void setArgs(ShellType type)
    {
      // GetNames lists names in value order, so subtracting one maps enum value 1 to the first
      // row.
      listBox1.SelectedIndex = (int)type - 1;
    }
  }
}
