using System;
using System.Windows.Forms;
using DALSALIO;

namespace DALSALIO.Forms
{
  public class AreaUnitUI : SSIenumUI
  {
    /// <summary>
    /// Represents an area unit input dialog.
    /// </summary>
    public AreaUnitUI()
      : base()
    {

      listBox1.DataSource = Enum.GetNames(typeof(Units.Area));
      listBox1.SelectedIndex = 0;
    }
    /// <summary>
    /// A function that pulls values from AUI and sets arguments .
    /// </summary>
    internal Units.Area getArgs()
    {
      // The row index is cast straight to the enum, so this relies on values running 0, 1, 2
      // without gaps.
      return (Units.Area)listBox1.SelectedIndex;
    }
    /// <summary>
    /// A function that sets arguments .
    /// </summary>
    internal void setArgs(Units.Area type)
    {
      listBox1.SelectedIndex = (int)type;
    }


  }
}
