/*
 * A hidden Grasshopper parameter that stores load pattern types and lets the user pick one from a
 * LoadPatternTypeUI control embedded in its right-click menu. When the menu is built, the picker
 * is seeded from the stored value and the current persistent data is copied into m_old_options.
 * Pressing Enter in the picker replaces the data with the chosen type. Escape or Cancel puts the
 * copy back. Either key expires the solution, and closing the dropdown empties the copy. The
 * plural prompt is refused, and the singular prompt stores a default-constructed value without
 * asking.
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

namespace DALSALIO.GH.Structure
{
    public class ParamLoadCaseType : GH_PersistentParam<GH_LoadCaseType>
    {
        /// <summary>
        /// Copy of PersistentData taken when the menu opens, so that Escape can restore it. It is
        /// emptied rather than set to null when the dropdown closes, so the null check in
        /// Menu_PickerKeyDown still passes.
        /// </summary>
        protected List<GH_LoadCaseType> m_old_options = new List<GH_LoadCaseType>();

        public ParamLoadCaseType()
          : base(new GH_InstanceDescription("Load Pattern Type", "T", "Load Pattern Type", ggGH.mGHCat, ggGH.mGHSubCat))
        {
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("{2E1905F6-E0E2-40E6-AC50-690D9B810AA9}");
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
            ToolStripMenuItem item = new ToolStripMenuItem("Load Pattern Type");

            LoadPatternTypeUI ctrl = new LoadPatternTypeUI();
            // Only a single stored value seeds the picker. With zero or several values it starts
            // at DEAD.
            if (PersistentData.DataCount == 1)
            {
                ctrl.setArgs(PersistentData.get_FirstItem(true).Value);
            }
            else
            {
                ctrl.setArgs(SAPLoadPattern.LOADTYPE.DEAD);
            }
            // The copy must be taken here, before any key press in the picker clears
            // PersistentData.
            m_old_options = new List<GH_LoadCaseType>();
            foreach (GH_LoadCaseType item2 in base.PersistentData)
            {
                this.m_old_options.Add(item2);
            }
            GH_DocumentObject.Menu_AppendCustomItem(item.DropDown, ctrl, new GH_MenuCustomControl.KeyDownEventHandler(this.Menu_PickerKeyDown), true, 150, true);
            // Ties the snapshot's lifetime to the dropdown, so a stale copy is not kept after the
            // menu goes away.
            item.DropDownClosed += new EventHandler(this.Menu_PickerClosed);
            return item;
        }

        protected void Menu_PickerClosed(object sender, EventArgs e)
        {
            this.m_old_options.Clear();
        }
        protected override GH_GetterResult Prompt_Plural(ref List<GH_LoadCaseType> values)
        {
            // Asking for several values at once is not supported, so the request is reported as
            // cancelled.
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref GH_LoadCaseType value)
        {
            // No interactive input is gathered. The parameter simply receives a default
            // GH_LoadCaseType.
            value = new GH_LoadCaseType();

            return GH_GetterResult.success;
        }
        protected void Menu_PickerKeyDown(GH_MenuCustomControl sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Cancel:
                case Keys.Escape:
                    {
                        // Cleared first so that the restored copy replaces the current values
                        // instead of being appended after them.
                        this.PersistentData.Clear();
                        if (this.m_old_options != null)
                        {
                            this.PersistentData.AppendRange(this.m_old_options);
                        }
                        // Recomputes the solution so downstream components see the restored
                        // values.
                        base.ExpireSolution(true);
                        return;
                    }
                case Keys.Return:
                    {
                        // After Enter the parameter always holds exactly one value: the type read
                        // from the picker control.
                        this.PersistentData.Clear();
                        SAPLoadPattern.LOADTYPE opts = ((LoadPatternTypeUI)sender.Control).getArgs();
                        base.PersistentData.Append(new GH_LoadCaseType(opts));
                        base.ExpireSolution(true);
                        return;
                    }
            }
        }
    }
}
