/*
 * Dialog listing the DIRECTION enum names; each list index is cast straight to the enum value and
 * back.
 */
using System;
using System.Windows.Forms;
using DALSALIO.Structure;

namespace DALSALIO.Forms
{
  public class DirectionUI : SSIenumUI
  {
    public DirectionUI()
      : base()
    {
      listBox1.DataSource = Enum.GetNames(typeof(DIRECTION));
      // Opens with the third name, index 2, preselected.
      listBox1.SelectedIndex = 2;
    }
    internal DIRECTION getArgs()
    {
      return (DIRECTION)listBox1.SelectedIndex;
    }
    internal void setArgs(DIRECTION type)
    {
      listBox1.SelectedIndex = (int)type;
    }


  }
}
