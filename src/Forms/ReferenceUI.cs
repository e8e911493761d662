/*
 * RefAxisUI lists the AxisReference names and casts between list index and enum value, which
 * assumes the values run 0, 1, 2 in declaration order.
 */
using System;
using System.Windows.Forms;

using DALSALIO.Structure;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.Forms
{
  public class RefAxisUI : SSIenumUI
  {

    public RefAxisUI()
      : base()
    {
      listBox1.DataSource = Enum.GetNames(typeof(AxisReference));
    }

    internal AxisReference getArgs()
    {
      return (AxisReference)listBox1.SelectedIndex;
    }

    internal void setArgs(AxisReference type)
    {
      listBox1.SelectedIndex = (int)type;
    }


  }
}
