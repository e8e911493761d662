using System;
using System.Windows.Forms;

using DALSALIO;
using DALSALIO.Structure.SAP;

namespace DALSALIO.Forms
{
  public class FaceAreaUI : SSIenumUI
  {
    /// <summary>
    /// Represents an area face input dialog.
    /// </summary>
    public FaceAreaUI()
      : base()
    {
      listBox1.DataSource = Enum.GetNames(typeof(AreaFace));
      listBox1.SelectedIndex = 0;
    }
    /// <summary>
    /// A function that pulls values from AUI and sets arguments .
    /// </summary>
    internal AreaFace getArgs()
    {
      return (AreaFace)Enum.Parse(typeof(AreaFace), listBox1.SelectedItem.ToString());
    }
    /// <summary>
    /// A function that sets arguments .
    /// </summary>
    internal void setArgs(AreaFace type)
    {
      // Unlike getArgs, which reads the name, this uses the value as the row index, so it assumes
      // values start at 0.
      listBox1.SelectedIndex = (int)type;
    }
  }
}
