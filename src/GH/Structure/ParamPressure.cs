/*
 * Hidden persistent parameter holding a stress unit, labelled Pressure and chosen from a
 * StressTypeUI list in its context menu. Opening the menu snapshots the current values into
 * m_old_options. Return stores the selected unit as the only value. Escape or Cancel puts the
 * snapshot back. Either key expires the solution. Closing the drop-down empties the snapshot.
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
    public class ParamPressure :GH_PersistentParam<GH_Pressure> {
        /// <summary>
        /// Values present when the menu opened, used only by Escape or Cancel.
        /// </summary>
        protected List<GH_Pressure> m_old_options;
        public ParamPressure()
            : base(new GH_InstanceDescription("Pressure", "P", "Pressure", ggGH.mGHCat, ggGH.mGHSubCat)) {
                m_old_options = new List<GH_Pressure>();
            }
        public override Guid ComponentGuid {
            get { return new Guid("{0934a2d1-79d0-4588-a3cd-0b4c6d229d01}"); }
        }
        protected override Bitmap Icon {
            get { return ggGH.mTribLoad; }
        }
        public override GH_Exposure Exposure {
            get { return GH_Exposure.hidden; }
        }
        /// <summary>
        /// The list shows the stored unit only with exactly one item; otherwise it shows kipFT2.
        /// That fallback differs from kipIN2, the default used by GH_Pressure and Prompt_Singular.
        /// </summary>
        protected override ToolStripMenuItem Menu_CustomSingleValueItem() {
            ToolStripMenuItem menu = new ToolStripMenuItem("Pressure");
            StressTypeUI ui = new StressTypeUI();
            if (PersistentData.DataCount == 1) {
                ui.setArgs(PersistentData.get_FirstItem(true).Value);
            }else {
                ui.setArgs(Stress.kipFT2);
            }
            // Each item is cast to GH_Pressure while copying. The list is replaced rather than
            // appended to on each open.
            m_old_options = new List<GH_Pressure>();
            foreach (GH_Pressure item in PersistentData) {
                m_old_options.Add(item);
            }
            GH_DocumentObject.Menu_AppendCustomItem(menu.DropDown,ui, new GH_MenuCustomControl.KeyDownEventHandler(Menu_PickerKeyDown), true, 150, true);
            // Clearing on close means a later Escape has nothing to restore.
            menu.DropDownClosed += new EventHandler(Menu_PickerClosed);
            return menu;
        }
        protected void Menu_PickerClosed(object sender, EventArgs e) {
            m_old_options.Clear();
        }
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Pressure> values) {
            // No prompt for several values; the request is cancelled.
            return GH_GetterResult.cancel;
        }
        protected override GH_GetterResult Prompt_Singular(ref GH_Pressure value) {
            // The default GH_Pressure holds kipIN2, and no picker is shown.
            value = new GH_Pressure();
            return GH_GetterResult.success;
        }
        /// <summary>
        /// Only Return, Cancel and Escape act. Return then Escape, while the menu stays open,
        /// restores the pre-menu values, since the snapshot is still held.
        /// </summary>
        protected void Menu_PickerKeyDown(GH_MenuCustomControl sender, KeyEventArgs e) {
            switch (e.KeyCode) {
                case Keys.Return:
                    PersistentData.Clear();
                    // The cast relies on the control being the StressTypeUI added by
                    // Menu_CustomSingleValueItem.
                    Stress val= ((StressTypeUI)sender.Control).getArgs();
                    PersistentData.Append(new GH_Pressure(val));
                    ExpireSolution(true);
                    break;
                case Keys.Cancel:
                case Keys.Escape:
                    // The data is cleared first, so the snapshot replaces rather than adds to the
                    // current values.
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
