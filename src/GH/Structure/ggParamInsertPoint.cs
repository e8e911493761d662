/*
 * Hidden persistent parameter holding a section insertion point, picked from an InsertPointUI
 * control in its context menu. Opening the menu snapshots the current values. Return replaces them
 * with the picked point. Escape or Cancel restores the snapshot. Either key expires the solution
 * so downstream components recompute. Closing the drop-down discards the snapshot.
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
using DALSALIO.Structure.SAP;
namespace DALSALIO.GH.Structure {
    public class ggParamInsertPoint :GH_PersistentParam<GH_StructPropInsertPoint> {
        /// <summary>
        /// These are the values from when the menu last opened. They are emptied on close, so they
        /// exist only while the menu is shown.
        /// </summary>
        protected List<GH_StructPropInsertPoint> m_old_options;
        public ggParamInsertPoint()
            : base(new GH_InstanceDescription("InsertionPoint", "I", "InsertionPoint", ggGH.mGHCat, ggGH.mGHSubCat)) {
                m_old_options = new List<GH_StructPropInsertPoint>();
            }
        public override Guid ComponentGuid {
            get { return new Guid("{cce26df5-4bbb-4c94-89c9-082ce9d50fde}"); }
        }
        protected override Bitmap Icon {
            get { return resourceLibrary.Properties.Resources.BeamAttribute; }
        }
        public override GH_Exposure Exposure {
            get { return GH_Exposure.hidden; }
        }
        /// <summary>
        /// The control starts on the stored point only when exactly one is stored; otherwise it
        /// starts on MC_MC.
        /// </summary>
        protected override ToolStripMenuItem Menu_CustomSingleValueItem() {
            ToolStripMenuItem menu = new ToolStripMenuItem("Insert Point");
            InsertPointUI ui = new InsertPointUI();
            if (PersistentData.DataCount == 1) {
                ui.setArgs(PersistentData.get_FirstItem(true).Value);
            }else {
                ui.setArgs(SAPSect.Cardinal.MC_MC);
            }
            // The snapshot is made before the menu appears. Every item is cast to
            // GH_StructPropInsertPoint.
            m_old_options = new List<GH_StructPropInsertPoint>();
            foreach (GH_StructPropInsertPoint item in PersistentData) {
                m_old_options.Add(item);
            }
            GH_DocumentObject.Menu_AppendCustomItem(menu.DropDown, ui, new GH_MenuCustomControl.KeyDownEventHandler(Menu_PickerKeyDown), true, 150, true);
            // After this fires, Escape restores an empty list, because the snapshot is gone.
            menu.DropDownClosed += new EventHandler(Menu_PickerClosed);
            return menu;
        }
        protected void Menu_PickerClosed(object sender, EventArgs e) {
            m_old_options.Clear();
        }
        protected override GH_GetterResult Prompt_Plural(ref List<GH_StructPropInsertPoint> values) {
            // Several values cannot be entered by prompt.
            return GH_GetterResult.cancel;
        }
        protected override GH_GetterResult Prompt_Singular(ref GH_StructPropInsertPoint value) {
            // This yields MC_MC straight away, matching the menu's fallback.
            value = new GH_StructPropInsertPoint();
            return GH_GetterResult.success;
        }
        /// <summary>
        /// Keys other than Return, Cancel and Escape do nothing. After Return, Escape still brings
        /// back the pre-menu values, because Return does not touch m_old_options.
        /// </summary>
        protected void Menu_PickerKeyDown(GH_MenuCustomControl sender, KeyEventArgs e) {
            switch (e.KeyCode) {
                case Keys.Return:
                    PersistentData.Clear();
                    // The value is read from the control through the same cast the menu set up. It
                    // is appended as the single persistent item.
                    PersistentData.Append(new GH_StructPropInsertPoint(((InsertPointUI)sender.Control).getArgs()));
                    ExpireSolution(true);
                    break;
                case Keys.Cancel:
                case Keys.Escape:
                    // Clearing first makes the restore exact, e.g. two stored points come back as
                    // exactly those two.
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
