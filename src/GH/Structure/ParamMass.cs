/*
 * Hidden persistent parameter holding a mass unit, set from a list control in its context menu.
 * Opening the menu snapshots the current persistent data into m_old_options. Return replaces the
 * data with the selected unit, and Escape or Cancel restores the snapshot. Both paths then expire
 * the solution. Closing the drop-down clears the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using static Units;
using resourceLibrary;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using DALSALIO.Forms;

namespace DALSALIO.GH.Structure {
    public class ParamMass :GH_PersistentParam<GH_MassUnit> {
        /// <summary>
        /// This holds the values from the moment the menu opened, kept for Escape to restore. It is
        /// emptied when the drop-down closes.
        /// </summary>
        protected List<GH_MassUnit> m_old_options;
        public ParamMass()
            : base(new GH_InstanceDescription("Mass", "M", "Mass", ggGH.mGHCat, ggGH.mGHSubCat)) {
                m_old_options = new List<GH_MassUnit>();
            }
        public override Guid ComponentGuid {
            get { return new Guid("{58E19785-1D10-43EB-8B6C-20A4B65B6180}"); }
        }
        protected override Bitmap Icon {
            get { return ggGH.mTribLoad; }
        }
        public override GH_Exposure Exposure {
            get { return GH_Exposure.hidden; }
        }
        /// <summary>
        /// The list shows the stored unit only when there is exactly one item. With none or several
        /// it shows kg.
        /// </summary>
        protected override ToolStripMenuItem Menu_CustomSingleValueItem() {
            ToolStripMenuItem menu = new ToolStripMenuItem("Mass");
            MassUnitUI ui = new MassUnitUI();
            if (PersistentData.DataCount == 1) {
                ui.setArgs(PersistentData.get_FirstItem(true).Value);
            }else {
                ui.setArgs(Mass.kg);
            }
            // The snapshot is rebuilt on every menu open. Every item is cast to GH_MassUnit.
            m_old_options = new List<GH_MassUnit>();
            foreach (GH_MassUnit item in PersistentData) {
                m_old_options.Add(item);
            }
            GH_DocumentObject.Menu_AppendCustomItem(menu.DropDown, ui, new GH_MenuCustomControl.KeyDownEventHandler(Menu_PickerKeyDown), true, 150, true);
            // Once closed, the snapshot is empty, so Escape can no longer bring the old values
            // back.
            menu.DropDownClosed += new EventHandler(Menu_PickerClosed);
            return menu;
        }
        protected void Menu_PickerClosed(object sender, EventArgs e) {
            m_old_options.Clear();
        }
        protected override GH_GetterResult Prompt_Plural(ref List<GH_MassUnit> values) {
            // Setting several values through the prompt is refused.
            return GH_GetterResult.cancel;
        }
        protected override GH_GetterResult Prompt_Singular(ref GH_MassUnit value) {
            // This gives kg without showing any picker.
            value = new GH_MassUnit();
            return GH_GetterResult.success;
        }
        /// <summary>
        /// Other keys are ignored. Because the snapshot survives until the menu closes, pressing
        /// Return and then Escape restores the values from before Return.
        /// </summary>
        protected void Menu_PickerKeyDown(GH_MenuCustomControl sender, KeyEventArgs e) {
            switch (e.KeyCode) {
                case Keys.Return:
                    PersistentData.Clear();
                    // The control is the MassUnitUI created in Menu_CustomSingleValueItem.
                    Mass val = ((MassUnitUI)sender.Control).getArgs();
                    PersistentData.Append(new GH_MassUnit(val));
                    ExpireSolution(true);
                    break;
                case Keys.Cancel:
                case Keys.Escape:
                    PersistentData.Clear();
                    if (m_old_options != null) {
                        PersistentData.AppendRange(m_old_options);
                    }
                    ExpireSolution(true);
                    break;
            }
        }
    }
}
