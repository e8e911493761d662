using System;
using System.Windows.Forms;
using DALSALIO.Structure;

namespace DALSALIO.Forms
{
  public class CartAxisUI : SSIenumUI
  {
    /// <summary>
    /// Represents a cartesian axis input dialog.
    /// </summary>
    public CartAxisUI()
      : base()
    {
      listBox1.DataSource = Enum.GetNames(typeof(CARTAXIS));
      // Defaults to the third row, which the index cast below returns as enum value 2.
      listBox1.SelectedIndex = 2;
    }
    /// <summary>
    /// A function that pulls values from AUI and sets arguments .
    /// </summary>
    internal CARTAXIS getArgs()
    {
      // Assumes values count up from 0 without gaps.
      return (CARTAXIS)listBox1.SelectedIndex;
    }
    /// <summary>
    /// A function that sets arguments .
    /// </summary>
    internal void setArgs(CARTAXIS type)
    {
      listBox1.SelectedIndex = (int)type;
    }


  }
}
