/*
 * A hidden Grasshopper parameter that stores load combination types and lets the user choose one
 * from a StructLComboTypeUI control placed inside its context menu. Building the menu seeds the
 * control with the single stored value, or with ADDITIVE otherwise, and copies the current
 * persistent data into m_old_options. Enter swaps the data for the selected type. Escape or Cancel
 * reinstates the copy. Both expire the solution, and the copy is emptied once the dropdown closes.
 * Plural prompting is refused, and singular prompting yields a default-constructed value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using DALSALIO.Structure.SAP;
using System.Drawing;

using DALSALIO.Forms;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.GH.Structure
{
    public class ParamLoadComboType : GH_PersistentParam<GH_LoadComboType>
    {
        /// <summary>
        /// Snapshot used by Escape to undo the picker. It is emptied, never nulled, when the
        /// dropdown closes.
        /// </summary>
        protected List<GH_LoadComboType> m_old_options = new List<GH_LoadComboType>();

        public ParamLoadComboType()
          : base(new GH_InstanceDescription("Load Combo Type", "T", "Load Combo Type", ggGH.mGHCat, ggGH.mGHSubCat))
        {
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("{7D3B7A3F-A9BB-4B5F-88CC-8F4399835FD8}");
            }
        }

        protected override Bitmap Icon
        {
            get
            {
                return resourceLibrary.Properties.Resources.TributoryLoad;
            }
        }

        /// <summary>
        /// Exposure overriden to hide from potential users
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.hidden;
            }
        }

        protected override ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            ToolStripMenuItem item = new ToolStripMenuItem("Load Combo Type");

            StructLComboTypeUI ctrl = new StructLComboTypeUI();
            // The picker mirrors the stored value only when there is exactly one. Otherwise it
            // shows ADDITIVE.
            if (PersistentData.DataCount == 1)
            {
                ctrl.setArgs(PersistentData.get_FirstItem(true).Value);
            }
            else
            {
                ctrl.setArgs(StructLoadCaseCombination.Type.ADDITIVE);
            }
            // Taken before the control can modify PersistentData through a key press.
            m_old_options = new List<GH_LoadComboType>();
            foreach (GH_LoadComboType item2 in base.PersistentData)
            {
                this.m_old_options.Add(item2);
            }
            GH_DocumentObject.Menu_AppendCustomItem(item.DropDown, ctrl, new GH_MenuCustomControl.KeyDownEventHandler(this.Menu_PickerKeyDown), true, 150, true);
            // Discards the snapshot once the menu's dropdown is closed.
            item.DropDownClosed += new EventHandler(this.Menu_PickerClosed);
            return item;
        }

        protected void Menu_PickerClosed(object sender, EventArgs e)
        {
            this.m_old_options.Clear();
        }
        protected override GH_GetterResult Prompt_Plural(ref List<GH_LoadComboType> values)
        {
            // Entering several combination types at once is not offered.
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref GH_LoadComboType value)
        {
            // Stores a default GH_LoadComboType with no user prompt.
            value = new GH_LoadComboType();
            return GH_GetterResult.success;
        }
        protected void Menu_PickerKeyDown(GH_MenuCustomControl sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Cancel:
                case Keys.Escape:
                    {
                        // Clearing before AppendRange keeps the result equal to the snapshot
                        // rather than the current values plus the snapshot.
                        this.PersistentData.Clear();
                        if (this.m_old_options != null)
                        {
                            this.PersistentData.AppendRange(this.m_old_options);
                        }
                        // Expiring with recompute makes the reverted value flow downstream.
                        base.ExpireSolution(true);
                        return;
                    }
                case Keys.Return:
                    {
                        // Enter leaves a single value: the type returned by the control's getArgs.
                        this.PersistentData.Clear();
                        StructLoadCaseCombination.Type opts = ((StructLComboTypeUI)sender.Control).getArgs();
                        base.PersistentData.Append(new GH_LoadComboType(opts));
                        base.ExpireSolution(true);
                        return;
                    }
            }
        }
    }
}
