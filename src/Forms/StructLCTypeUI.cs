using System;
using System.Windows.Forms;
using DALSALIO;
using DALSALIO.Structure.SAP;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.Forms
{
  public class StructLCTypeUI : SSIenumUI
  {
    /// <summary>
    /// Represents a StructLCType input dialog.
    /// </summary>
    public StructLCTypeUI()
      : base()
    {
      listBox1.DataSource = Enum.GetNames(typeof(StructLoadCase.TYPE));
      // Defaults to the seventh row, which getArgs returns as enum value 6; with fewer than seven
      // names this throws.
      listBox1.SelectedIndex = 6;
    }
    /// <summary>
    /// A function that pulls values from AUI and sets arguments .
    /// </summary>
    internal StructLoadCase.TYPE getArgs()
    {

      return (StructLoadCase.TYPE)listBox1.SelectedIndex;
    }
    /// <summary>
    /// A function that sets arguments .
    /// </summary>
    internal void setArgs(StructLoadCase.TYPE type)
    {
      listBox1.SelectedIndex = (int)type;
    }


  }
}
