using System;
using System.Windows.Forms;

using DALSALIO;
using DALSALIO.Structure.SAP;

namespace DALSALIO.Forms
{
  public class NonPrismaticVariationUI : SSIenumUI
  {
    /// <summary>
    /// Represents a Non Prismatic Variation input dialog.
    /// </summary>
    public NonPrismaticVariationUI()
      : base()
    {

      listBox1.DataSource = Enum.GetNames(typeof(SapSectNonPrismatic.Variation));
      listBox1.SelectedIndex = 0;
    }
    /// <summary>
    /// A function that pulls values from AUI and sets arguments .
    /// </summary>
    internal SapSectNonPrismatic.Variation getArgs()
    {
      // Matching by name keeps numeric values out of the lookup.
      return (SapSectNonPrismatic.Variation)Enum.Parse(typeof(SapSectNonPrismatic.Variation), listBox1.SelectedItem.ToString());
    }
    /// <summary>
    /// A function that sets arguments .
    /// </summary>
    internal void setArgs(SapSectNonPrismatic.Variation type)
    {
      // The value is used as the row index, so this assumes values start at 0, while getArgs maps
      // back by name instead.
      listBox1.SelectedIndex = (int)type;
    }
  }
}
