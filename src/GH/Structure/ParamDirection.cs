/*
 * Two hidden Grasshopper persistent parameters, one for GH_Direction values and one for
 * GH_AxisReference values, let the user set a single value through a custom control placed in the
 * right-click menu. When the menu item is built, the control is seeded from the one stored value
 * or from a default. The current persistent data is also copied into m_old_options at that point.
 * Pressing Return in the control replaces the persistent data with the control's value, while
 * Escape or Cancel puts back the copy; both then trigger a recompute. Setting one value from the
 * menu stores a fixed default without asking, and setting several values is refused.
 */
using System;
using System.Drawing;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using DALSALIO.Structure;
using DALSALIO.Structure.StructLoads;
using GH=DALSALIO.GH;
using Rhino.Geometry;

using Grasshopper.Kernel.Types;
using System.Collections.Generic;
using System.Drawing;

namespace DALSALIO.GH.Structure
{
    using Forms = System.Windows.Forms;

    /// <summary>
    /// Persistent parameter holding GH_Direction items; its only custom editor is the menu control
    /// built in Menu_CustomSingleValueItem.
    /// </summary>
    public class ParamDirection : GH_PersistentParam<GH_Direction>
    {
        /// <summary>
        /// Copy of the persistent data taken each time the menu item is built, so Escape can
        /// restore it. It is emptied when the dropdown closes.
        /// </summary>
        protected List<GH_Direction> m_old_options = new List<GH_Direction>();

        /// <summary>
        /// Name "Direction" and nickname "D", filed under the plugin's category and subcategory
        /// taken from ggGH.
        /// </summary>
        public ParamDirection()
            : base(new GH_InstanceDescription("Direction", "D", "Direction", DALSALIO.GH.ggGH.mGHCat, DALSALIO.GH.ggGH.mGHSubCat)) { }
        /// <summary>
        /// Fixed id that Grasshopper uses to recognise this parameter type in saved definitions.
        /// Changing it stops existing files from finding the parameter.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{5dbf2391-4ffa-4895-8180-bc35ecce7e54}"); }
        }
        protected override Bitmap Icon
        {
            get { return resourceLibrary.Properties.Resources.TributoryLoad; }
        }
        public override GH_Exposure Exposure
        {
            // Hidden keeps the parameter off the toolbar panels.
            get { return GH_Exposure.hidden; }
        }
        /// <summary>
        /// Builds the "Axis" menu entry with a DirectionUI control inside its dropdown, and wires
        /// key presses and closing back to this parameter.
        /// </summary>
        protected override Forms.ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            Forms.ToolStripMenuItem opts = new Forms.ToolStripMenuItem("Axis");
            DALSALIO.Forms.DirectionUI ui = new DALSALIO.Forms.DirectionUI();
            // The control only shows the stored value when exactly one exists. With zero or
            // several values it starts from a new DIRECTION.
            if (PersistentData.DataCount == 1)
                ui.setArgs(PersistentData.get_FirstItem(true).Value);
            else
                ui.setArgs(new DIRECTION());
            // A new list is made rather than the old one cleared, so each opening of the menu
            // starts from the data as it is now.
            m_old_options = new List<GH_Direction>();
            foreach (GH_Direction parameter in this.PersistentData)
                m_old_options.Add(parameter);

            // Key presses in the embedded control go to Menu_PickerKeyDown, which commits or
            // restores the value.
            GH_DocumentObject.Menu_AppendCustomItem(opts.DropDown, ui, new GH_MenuCustomControl.KeyDownEventHandler(this.Menu_PickerKeyDown), true, 150, true);

            // Closing the dropdown drops the snapshot.
            opts.DropDownClosed += new EventHandler(Menu_PickerClosed);

            return opts;
        }
        protected void Menu_PickerClosed(object sender, EventArgs e)
        {
            m_old_options.Clear();
        }
        #region compute functions
        /// <summary>
        /// Returning cancel means the menu offers no way to set several directions at once.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Direction> values)
        {
            return GH_GetterResult.cancel;
        }
        protected override GH_GetterResult Prompt_Singular(ref GH_Direction value)
        {
            // Setting one value needs no user input: it stores DIRECTION.PT wrapped in a
            // GH_Direction.
            value = new GH_Direction(DIRECTION.PT);
            return GH_GetterResult.success;
        }
        #endregion
        /// <summary>
        /// Return commits the control's value and Escape or Cancel restores the snapshot. Any other
        /// key is ignored.
        /// </summary>
        protected void Menu_PickerKeyDown(GH_MenuCustomControl sender, Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Forms.Keys.Return:
                    // Clearing first leaves exactly one item after the append. The cast to
                    // DirectionUI holds because the sender wraps the control created in
                    // Menu_CustomSingleValueItem.
                    this.PersistentData.Clear(); DIRECTION axis = (sender.Control as DALSALIO.Forms.DirectionUI).getArgs();
                    this.PersistentData.Append(new GH_Direction(axis));

                    // Expiring with true recomputes the document so downstream components see the
                    // new value.
                    this.ExpireSolution(true);
                    break;
                case Forms.Keys.Cancel:
                case Forms.Keys.Escape:
                    // Restores the items copied when the menu was built, so the data returns to
                    // its state before editing.
                    this.PersistentData.Clear();
                    if (this.m_old_options != null)
                        this.PersistentData.AppendRange(m_old_options);

                    this.ExpireSolution(true);
                    break;
            }
        }
    }
    /// <summary>
    /// Same pattern as ParamDirection, applied to GH_AxisReference values with a RefAxisUI control.
    /// </summary>
    public class ParamAxisRef : GH_PersistentParam<GH_AxisReference>
    {
        /// <summary>
        /// Snapshot of the persistent data taken when the menu is built, restored on Escape and
        /// emptied when the dropdown closes.
        /// </summary>
        protected List<GH_AxisReference> m_old_options = new List<GH_AxisReference>();

        public ParamAxisRef()
            : base(new GH_InstanceDescription("Axis Reference", "R", "Axis Reference", DALSALIO.GH.ggGH.mGHCat, DALSALIO.GH.ggGH.mGHSubCat)) { }
        public override Guid ComponentGuid
        {
            // Fixed id used by Grasshopper to match this parameter type in saved definitions.
            get { return new Guid("{fa2be8fa-d03f-434c-bb1d-cb6038399db2}"); }
        }
        protected override Bitmap Icon
        {
            get { return resourceLibrary.Properties.Resources.TributoryLoad; }
        }
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }
        protected override Forms.ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            Forms.ToolStripMenuItem opts = new Forms.ToolStripMenuItem("Axis Reference");
            DALSALIO.Forms.RefAxisUI ui = new DALSALIO.Forms.RefAxisUI();
            // Seeds the control from the sole stored value, or from a new AxisReference when there
            // are zero or several values.
            if (PersistentData.DataCount == 1)
                ui.setArgs(PersistentData.get_FirstItem(true).Value);
            else
                ui.setArgs(new AxisReference());
            m_old_options = new List<GH_AxisReference>();
            foreach (GH_AxisReference parameter in this.PersistentData)
                m_old_options.Add(parameter);

            GH_DocumentObject.Menu_AppendCustomItem(opts.DropDown, ui, new GH_MenuCustomControl.KeyDownEventHandler(this.Menu_PickerKeyDown), true, 150, true);

            opts.DropDownClosed += new EventHandler(Menu_PickerClosed);

            return opts;
        }
        protected void Menu_PickerClosed(object sender, EventArgs e)
        {
            m_old_options.Clear();
        }
        #region compute functions
        /// <summary>
        /// Multi-value setting is refused.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_AxisReference> values)
        {
            return GH_GetterResult.cancel;
        }
        protected override GH_GetterResult Prompt_Singular(ref GH_AxisReference value)
        {
            // Setting one value stores a default-constructed GH_AxisReference without user input.
            value = new GH_AxisReference();
            return GH_GetterResult.success;
        }
        #endregion
        protected void Menu_PickerKeyDown(GH_MenuCustomControl sender, Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Forms.Keys.Return:
                    // Replaces all data with the one AxisReference read from the RefAxisUI control
                    // in the menu.
                    this.PersistentData.Clear(); AxisReference args = (sender.Control as DALSALIO.Forms.RefAxisUI).getArgs();
                    this.PersistentData.Append(new GH_AxisReference(args));

                    this.ExpireSolution(true);
                    break;
                case Forms.Keys.Cancel:
                case Forms.Keys.Escape:
                    // Escape or Cancel restores the items captured when the menu was built, then
                    // recomputes.
                    this.PersistentData.Clear();
                    if (this.m_old_options != null)
                        this.PersistentData.AppendRange(m_old_options);

                    this.ExpireSolution(true);
                    break;
            }
        }
    }

}
