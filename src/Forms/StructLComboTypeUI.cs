using System;
using System.Windows.Forms;
using DALSALIO;
using DALSALIO.Structure.SAP;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.Forms
{
  public class StructLComboTypeUI : SSIenumUI
  {
    /// <summary>
    /// Represents a StructLComboType input dialog.
    /// </summary>
    public StructLComboTypeUI()
      : base()
    {
      listBox1.DataSource = Enum.GetNames(typeof(StructLoadCaseCombination.Type));
      listBox1.SelectedIndex = 0;
    }
    /// <summary>
    /// A function that pulls values from AUI and sets arguments .
    /// </summary>
    internal StructLoadCaseCombination.Type getArgs()
    {
      // The cast treats the row index as the value, so Type values must run 0, 1, 2 in order;
      // setArgs relies on the same mapping.
      return (StructLoadCaseCombination.Type)listBox1.SelectedIndex;
    }
    /// <summary>
    /// A function that sets arguments .
    /// </summary>
    internal void setArgs(StructLoadCaseCombination.Type type)
    {
      listBox1.SelectedIndex = (int)type;
    }


  }
}
