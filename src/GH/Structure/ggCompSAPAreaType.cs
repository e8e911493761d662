/*
 * Persistent Grasshopper parameter holding a SAP shell type as GH_AreaPropType, edited through an
 * AreaTypeUI picker in its right-click menu. Opening the menu snapshots the current persistent
 * data into m_old_options. Enter replaces the data with the picker's value, while Escape or Cancel
 * restores the snapshot, and either key expires the solution. Closing the drop-down empties the
 * snapshot.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using DALSALIO.Forms;
using DALSALIO.Structure;

using resourceLibrary.Properties;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;

namespace DALSALIO.GH.Structure
{
  public class ggAreaPropType : GH_PersistentParam<GH_AreaPropType>
  {

    protected List<GH_AreaPropType> m_old_options = new List<GH_AreaPropType>();

    public ggAreaPropType() : base(new GH_InstanceDescription("SAP Shell Type", "T", "SAP Shell Type", ggGH.mGHCat, ggGH.mGHSubCat)) { }

    public override Guid ComponentGuid { get { return new System.Guid("{a8030c97-cb5e-4715-832a-433e3067f2c6}"); } }

    protected override System.Drawing.Bitmap Icon { get { return resourceLibrary.Properties.Resources.NodeRestraint; } }

    public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

    protected override ToolStripMenuItem Menu_CustomSingleValueItem()
    {
      ToolStripMenuItem menu = new ToolStripMenuItem("Shell Type");
      AreaTypeUI picker = new AreaTypeUI();

      // The picker shows the stored value only when exactly one item exists. With none or several,
      // it starts from a default GH_AreaPropType.
      if (PersistentData.DataCount == 1) picker.setArgs(PersistentData.get_FirstItem(true).Value);
      else picker.setArgs(new GH_AreaPropType().Value);

      m_old_options = new List<GH_AreaPropType>();
      foreach (GH_AreaPropType oval in PersistentData) m_old_options.Add(new GH_AreaPropType(oval));

      GH_DocumentObject.Menu_AppendCustomItem(menu.DropDown, picker, Menu_PickerKeyDown, true, 150, true);

      menu.DropDownClosed += Menu_PickerClosed;

      return menu;
    }

    protected void Menu_PickerClosed(object sender, EventArgs e)
    {
      m_old_options.Clear();
      return;
    }

    /// <summary>
    /// Prompting for several values is refused, and a single prompt just returns a default shell
    /// type without asking.
    /// </summary>
    protected override GH_GetterResult Prompt_Plural(ref List<GH_AreaPropType> values)
    { return GH_GetterResult.cancel; }

    protected override GH_GetterResult Prompt_Singular(ref GH_AreaPropType value)
    {
      value = new GH_AreaPropType();
      return GH_GetterResult.success;
    }

    protected void Menu_PickerKeyDown(GH_MenuCustomControl sender, KeyEventArgs e)
    {

      switch (e.KeyCode)
      {
        case Keys.Enter:
          {
            PersistentData.Clear();
            PersistentData.Append(new GH_AreaPropType(((AreaTypeUI)sender.Control).getArgs()));
            ExpireSolution(true);
            break;
          }
        case Keys.Escape:
        case Keys.Cancel:
          {
            PersistentData.Clear();
            // Restores the snapshot taken when the menu opened, then recomputes so downstream
            // components see the old value again.
            if (m_old_options != null)
              PersistentData.AppendRange(m_old_options);
            ExpireSolution(true);
            break;
          }

      }

    }

  }
}
