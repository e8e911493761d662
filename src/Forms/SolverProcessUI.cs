using System;
using System.Windows.Forms;

using DALSALIO;
using DALSALIO.Structure.SAP;

namespace DALSALIO.Forms
{
  public class SolverProcessUI : SSIenumUI
  {
    /// <summary>
    /// Represents a process input dialog.
    /// </summary>
    public SolverProcessUI()
      : base()
    {

      listBox1.DataSource = Enum.GetNames(typeof(SAPSolverOptions.Process));
      listBox1.SelectedIndex = 0;
    }
    /// <summary>
    /// A function that pulls values from AUI and sets arguments .
    /// </summary>
    internal SAPSolverOptions.Process getArgs()
    {
      // Throws if nothing is selected, since SelectedItem is then null.
      return (SAPSolverOptions.Process)Enum.Parse(typeof(SAPSolverOptions.Process), listBox1.SelectedItem.ToString());
    }
    /// <summary>
    /// A function that sets arguments .
    /// </summary>
    internal void setArgs(SAPSolverOptions.Process type)
    {
      // Row index equals value here, assuming values from 0 without gaps; getArgs instead maps the
      // selected name back.
      listBox1.SelectedIndex = (int)type;
    }
  }
}
