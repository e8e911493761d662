using System;
using System.Windows.Forms;

using DALSALIO;
using DALSALIO.Structure.SAP;

namespace DALSALIO.Forms
{
  public class GeometricNonLinearityUI : DALSALIO.Forms.SSIenumUI
  {
    /// <summary>
    /// Represents a geometric non linearity input dialog.
    /// </summary>
    public GeometricNonLinearityUI()
      : base()
    {
      listBox1.DataSource = Enum.GetNames(typeof(SAPGeometricNonLinearity));
    }
    /// <summary>
    /// A function that pulls values from AUI and sets arguments .
    /// </summary>
    internal SAPGeometricNonLinearity getArgs()
    {
      // The index maps straight to the value because the names are listed in declaration order.
      // This assumes the values run 0, 1, 2 with no gaps.
      return (SAPGeometricNonLinearity)listBox1.SelectedIndex;
    }
    /// <summary>
    /// A function that sets arguments .
    /// </summary>
    internal void setArgs(SAPGeometricNonLinearity type)
    {
      // A value outside the list makes ListBox throw ArgumentOutOfRangeException.
      listBox1.SelectedIndex = (int)type;
    }
  }
}
