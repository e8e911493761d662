/*
 * Persistent Grasshopper parameter holding a beam temperature load gradient type as
 * GH_LoadTempBeamType, edited with a LoadTempBeamTypeUI picker in the right-click menu. It follows
 * the same snapshot pattern as ggAreaPropType: the menu records the current items in
 * m_old_options, Enter writes the picker value and expires the solution, and Escape or Cancel puts
 * the recorded items back. Closing the drop-down clears the record.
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
  public class ggLoadTempBeamType : GH_PersistentParam<GH_LoadTempBeamType>
  {

    protected List<GH_LoadTempBeamType> m_old_options = new List<GH_LoadTempBeamType>();

    public ggLoadTempBeamType() : base(new GH_InstanceDescription("Beam Temp Load Gradient", "T", "Beam Temp Load Gradient", ggGH.mGHCat, ggGH.mGHSubCat)) { }

    public override Guid ComponentGuid { get { return new System.Guid("{88015274-07FD-499F-98D5-5B81E0245C14}"); } }

    protected override System.Drawing.Bitmap Icon { get { return resourceLibrary.Properties.Resources.BeamAttribute; } }

    public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

    protected override ToolStripMenuItem Menu_CustomSingleValueItem()
    {
      ToolStripMenuItem menu = new ToolStripMenuItem("Beam Temp Load Gradient");
      LoadTempBeamTypeUI picker = new LoadTempBeamTypeUI();

      // With exactly one stored item the picker shows it; otherwise it starts at
      // StructLoadBeamTemp.TYPE.UNIFORM.
      if (PersistentData.DataCount == 1) picker.setArgs(PersistentData.get_FirstItem(true).Value);
      else picker.setArgs(DALSALIO.Structure.StructLoads.StructLoadBeamTemp.TYPE.UNIFORM); 

      m_old_options = new List<GH_LoadTempBeamType>();
      // Stores the existing items themselves, whereas ggAreaPropType wraps each one in a new
      // GH_AreaPropType.
      foreach (GH_LoadTempBeamType oval in PersistentData) m_old_options.Add(oval);

      GH_DocumentObject.Menu_AppendCustomItem(menu.DropDown, picker, Menu_PickerKeyDown, true, 150, true);

      menu.DropDownClosed += Menu_PickerClosed;

      return menu;
    }

    protected void Menu_PickerClosed(object sender, EventArgs e)
    {
      m_old_options.Clear();
      return;
    }

    protected override GH_GetterResult Prompt_Plural(ref List<GH_LoadTempBeamType> values)
    { return GH_GetterResult.cancel; }

    /// <summary>
    /// A single prompt returns a default value without asking, and a plural prompt is refused.
    /// </summary>
    protected override GH_GetterResult Prompt_Singular(ref GH_LoadTempBeamType value)
    {
      value = new GH_LoadTempBeamType();
      return GH_GetterResult.success;
    }

    protected void Menu_PickerKeyDown(GH_MenuCustomControl sender, KeyEventArgs e)
    {

      switch (e.KeyCode)
      {
        case Keys.Enter:
          {
            // Clearing before appending leaves a single item, which matches the one-item case the
            // picker reads the next time the menu opens.
            PersistentData.Clear();
            PersistentData.Append(new GH_LoadTempBeamType(((LoadTempBeamTypeUI)sender.Control).getArgs()));
            ExpireSolution(true);
            break;
          }
        case Keys.Escape:
        case Keys.Cancel:
          {
            PersistentData.Clear();
            if (m_old_options != null)
              PersistentData.AppendRange(m_old_options);
            ExpireSolution(true);
            break;
          }

      }

    }

  }
}
