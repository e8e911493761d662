/*
 * Provides a persistent Grasshopper parameter that holds area units. Its context menu offers a
 * "Load Unit" picker built from AreaUnitUI, which starts at the stored unit or at mm2. Enter
 * replaces the persistent data with the picked unit, and Escape or Cancel puts back the values
 * captured when the menu was built. Prompting for a list is refused, and prompting for a single
 * value yields a default GH_AreaUnit without asking.
 */
using Grasshopper.GUI;
using Grasshopper.Kernel;
using DALSALIO.Forms;
using DALSALIO.GH.Structure;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DALSALIO.GH
{
   /// <summary>
   /// Provides a Grasshopper persistent parameter type. This class represents a single persistent Area Unit.
   /// </summary>
   public class ParamAreaUnit : GH_PersistentParam<GH_AreaUnit>
   {
      /// <summary>
      /// Copy of the persistent data taken when the menu is built, used to roll back on Escape;
      /// emptied when the dropdown closes.
      /// </summary>
      protected List<GH_AreaUnit> m_old_options = new List<GH_AreaUnit>();

      public ParamAreaUnit()
         : base(new GH_InstanceDescription("Area Unit", "U", "Area Unit", ggGH.mGHCat, ggGH.mGHSubCat))
      {
      }

      #region details
      /// <summary>
      /// Gets the unique ID for this parameter.
      /// </summary>
      public override Guid ComponentGuid
      {
         get { return new Guid("{95DA7ABA-D228-4116-882E-4571A6FD56A0}"); }
      }

      protected override System.Drawing.Bitmap Icon
      {
         get { return ggGH.mTribLoad; }
      }

      public override GH_Exposure Exposure
      {
         get { return GH_Exposure.hidden; }
      }
      #endregion details

      #region custom UI

      /// <summary>
      /// Overrides the base method to supply a custom UI to the parameter.
      /// </summary>
      protected override ToolStripMenuItem Menu_CustomSingleValueItem()
      {
         var item = new ToolStripMenuItem("Load Unit");
         AreaUnitUI ui = new AreaUnitUI();
         // The stored unit is preselected only when there is exactly one; with none or several the
         // picker starts at mm2.
         if (PersistentData.DataCount == 1)
         {
            ui.setArgs(PersistentData.get_FirstItem(true).Value);
         }
         else
         {
            ui.setArgs(Units.Area.mm2);
         }
         m_old_options = new List<GH_AreaUnit>();
         foreach (GH_AreaUnit option in PersistentData)
            m_old_options.Add(option);

         // Key presses in the picker are routed to Menu_PickerKeyDown, which applies or rolls back
         // the choice.
         GH_DocumentObject.Menu_AppendCustomItem(item.DropDown, ui, Menu_PickerKeyDown, true, 150, true);

         item.DropDownClosed += Menu_PickerClosed;

         return item;
      }

      protected void Menu_PickerClosed(Object sender, EventArgs e)
      {
         // Drops the copy once the picker closes; the next menu build takes a fresh one.
         m_old_options.Clear();
      }
      #endregion custom UI

      protected override GH_GetterResult Prompt_Plural(ref List<GH_AreaUnit> values)
      {
         // Setting a list of units interactively is not supported, so this always cancels.
         return GH_GetterResult.cancel;
      }
      protected override GH_GetterResult Prompt_Singular(ref GH_AreaUnit value)
      {
         // Returns a default-constructed unit without showing any prompt.
         value = new GH_AreaUnit();
         return GH_GetterResult.success;
      }

      #region event handlers
      protected void Menu_PickerKeyDown(GH_MenuCustomControl sender, KeyEventArgs e)
      {
         switch (e.KeyCode)
         {
            case Keys.Enter:
               // Any stored units are replaced, so the parameter then holds exactly the one picked
               // unit.
               PersistentData.Clear();
               Units.Area unit = ((AreaUnitUI)sender.Control).getArgs();
               PersistentData.Append(new GH_AreaUnit(unit));
               ExpireSolution(true);
               break;
            case Keys.Escape:
            case Keys.Cancel:
               PersistentData.Clear();
               // Restores the values copied when the menu opened, undoing earlier changes.
               if (m_old_options != null)
                  PersistentData.AppendRange(m_old_options);

               ExpireSolution(true);
               break;
            default:
               break;
         }
      }
      #endregion event handlers
   }
}
