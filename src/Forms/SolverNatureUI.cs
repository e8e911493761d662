using System;
using System.Windows.Forms;

using DALSALIO;
using DALSALIO.Structure.SAP;

namespace DALSALIO.Forms
{
  public class SolverNatureUI : SSIenumUI
  {
    /// <summary>
    /// Represents a Nature type input dialog.
    /// </summary>
    public SolverNatureUI()
      : base()
    {

      listBox1.DataSource = Enum.GetNames(typeof(SAPSolverOptions.Nature));
      listBox1.SelectedIndex = 0;
    }
    /// <summary>
    /// A function that pulls values from AUI and sets arguments .
    /// </summary>
    internal SAPSolverOptions.Nature getArgs()
    {
      // Throws if nothing is selected, since SelectedItem is then null.
      return (SAPSolverOptions.Nature)Enum.Parse(typeof(SAPSolverOptions.Nature), listBox1.SelectedItem.ToString());
    }
    /// <summary>
    /// A function that sets arguments .
    /// </summary>
    internal void setArgs(SAPSolverOptions.Nature type)
    {
      // Row index equals value here, assuming values from 0 without gaps; getArgs instead maps the
      // selected name back.
      listBox1.SelectedIndex = (int)type;
    }
  }
}
