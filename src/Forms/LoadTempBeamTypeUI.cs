using System;
using System.Windows.Forms;

using DALSALIO;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.Forms
{
  public class LoadTempBeamTypeUI : DALSALIO.Forms.SSIenumUI
  {
    /// <summary>
    /// Represents a LoadTemp input dialog.
    /// </summary>
    public LoadTempBeamTypeUI()
      : base()
    {
      listBox1.DataSource = Enum.GetNames(typeof(StructLoadBeamTemp.TYPE));
    }
    /// <summary>
    /// A function that pulls values from AUI and sets arguments .
    /// </summary>
    internal StructLoadBeamTemp.TYPE getArgs()
    {

      // SelectedIndex is cast directly, so rows must map to values 0, 1, 2 without gaps; -1 with
      // no selection becomes an undefined value.
      return (StructLoadBeamTemp.TYPE)listBox1.SelectedIndex;
    }
    /// <summary>
    /// A function that sets arguments .
    /// </summary>
    internal void setArgs(StructLoadBeamTemp.TYPE type)
    {
      listBox1.SelectedIndex = (int)type;
    }


  }
}
