/*
 * Four hidden Grasshopper persistent parameters, for force, moment, force-per-length and stress
 * units, let the user pick a unit from a custom control placed in the parameter's right-click
 * menu. Opening the menu seeds the control from the stored value and copies the stored data into
 * m_old_options. Return in the control replaces the stored data with the one chosen unit. Escape
 * or Cancel puts the copy back. Both then expire the solution so downstream components recompute.
 * The copy is emptied when the drop-down closes, so Escape can restore it only while the menu is
 * still open.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;

using Rhino.Geometry;

using DALSALIO.DALSALIORhino;
using DALSALIO.GH;
using DALSALIO.Structure.Elements;
using static Units;
using System.Windows.Forms;
using DALSALIO.Forms;

namespace DALSALIO.GH.Structure
{
    #region Units Parameters
    /// <summary>
    /// Persistent parameter holding force units; the menu picker falls back to kip when there is
    /// not exactly one stored value.
    /// </summary>
    public class ParamForceUnit : GH_PersistentParam<GH_ForceUnit>
    {
        public ParamForceUnit()
            : base(new GH_InstanceDescription("Force Unit", "U", "Force Unit", ggGH.mGHCat, ggGH.mGHSubCat))
        { }

        public override Guid ComponentGuid
        { get { return new Guid("{5B983827-CA3B-443E-BAA2-3FE85D248344}"); } }

        protected override System.Drawing.Bitmap Icon { get { return resourceLibrary.Properties.Resources.TributoryLoad; } }

        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        /// <summary>
        /// Copy of the stored data taken each time the menu is built, used by Escape/Cancel to undo
        /// what the picker changed.
        /// </summary>
        protected List<GH_ForceUnit> m_old_options = new List<GH_ForceUnit>();

        protected override ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem("Load Unit");
            ForceUnitUI ui = new ForceUnitUI();
            // Only a single stored value can seed the picker; with zero or several values there is
            // no one unit to show, so the kip default is used instead.
            if (PersistentData.DataCount == 1)
                ui.setArgs(PersistentData.FirstItem.Value);
            else
                ui.setArgs(Units.Force.GRAVITATIONALIMPERIAL_kip);

            // A new list is made on each menu build, and it is filled before the control exists,
            // so it always holds the data as it was before this picker session.
            m_old_options = new List<GH_ForceUnit>();
            foreach (GH_ForceUnit f in PersistentData)
                m_old_options.Add(f);

            // Menu_PickerKeyDown receives key presses from the embedded control; that handler is
            // the only place the stored data is changed.
            Menu_AppendCustomItem(menuItem.DropDown, ui, Menu_PickerKeyDown);
            // Hooks the close of the drop-down so the copy is released when the menu goes away.
            menuItem.DropDownClosed += Menu_PickerClosed;

            return menuItem;
        }

        /// <summary>
        /// These two events are called as Cleanup() Events
        /// </summary>
        protected void Menu_PickerClosed(Object sender, EventArgs e)
        {
            // After this runs, an Escape handled later would restore nothing, because the copy
            // list is now empty.
            m_old_options.Clear();
        }
        /// <summary>
        /// Returning cancel makes the plural "set multiple" prompt change nothing, so only the menu
        /// picker or the singular prompt can set values.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_ForceUnit> values)
        {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref GH_ForceUnit value)
        {
            // No dialog is shown; the singular prompt stores a default-constructed unit and
            // reports success straight away.
            value = new GH_ForceUnit();
            return GH_GetterResult.success;
        }

        protected void Menu_PickerKeyDown(GH_MenuCustomControl sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    // Clearing before appending leaves exactly one unit stored, which is also what
                    // lets the next menu build seed the picker from FirstItem.
                    PersistentData.Clear();
                    Units.Force unitForce = ((ForceUnitUI)sender.Control).getArgs();
                    PersistentData.Append(new GH_ForceUnit(unitForce));
                    // Passing true expires the parameter and asks Grasshopper for a new solution,
                    // so consumers see the new unit at once.
                    this.ExpireSolution(true);
                    break;
                // Cancel and Escape share one branch: clear, then re-append the copy taken when
                // the menu opened.
                case Keys.Cancel:
                case Keys.Escape:
                    PersistentData.Clear();
                    // A null copy just leaves the data empty; the field starts as an empty list
                    // and is only reassigned to new lists.
                    if (m_old_options != null)
                        PersistentData.AppendRange(m_old_options);
                    this.ExpireSolution(true);
                    break;
            }
        }
    }
    /// <summary>
    /// Same picker pattern as ParamForceUnit, for moment units; the default seed is kgf·m.
    /// </summary>
    public class ParamMomentUnit : GH_PersistentParam<GH_MomentUnit>
    {
        public ParamMomentUnit()
            : base(new GH_InstanceDescription("Moment Unit", "U", "Moment Unit", ggGH.mGHCat, ggGH.mGHSubCat))
        { }

        public override Guid ComponentGuid
        { get { return new Guid("{A61CF0FF-D151-4D43-B68E-9CCC1AD4B6DC}"); } }

        protected override System.Drawing.Bitmap Icon { get { return ggGH.mTribLoad; } }

        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        protected List<GH_MomentUnit> m_old_options = new List<GH_MomentUnit>();

        protected override ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem("Moment Unit");
            MomentUnitUI ui = new MomentUnitUI();
            // With a single stored moment the picker shows it; otherwise kgf·m is shown.
            if (PersistentData.DataCount == 1)
                ui.setArgs(PersistentData.FirstItem.Value);
            else
                ui.setArgs(Moment.GRAVITATIONALMETRIC_kgf_m);

            // Fresh copy of the stored moments, taken before the picker can touch PersistentData.
            m_old_options = new List<GH_MomentUnit>();
            foreach (GH_MomentUnit m in PersistentData)
                m_old_options.Add(m);

            Menu_AppendCustomItem(menuItem.DropDown, ui, Menu_PickerKeyDown);
            menuItem.DropDownClosed += Menu_PickerClosed;

            return menuItem;
        }

        /// <summary>
        /// These two events are called as Cleanup() Events
        /// </summary>
        protected void Menu_PickerClosed(Object sender, EventArgs e)
        {
            m_old_options.Clear();
        }
        protected override GH_GetterResult Prompt_Plural(ref List<GH_MomentUnit> values)
        {
            // Multiple-value prompting is refused, so moments come only from the picker, wires or
            // the singular prompt.
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref GH_MomentUnit value)
        {
            // A default-constructed moment unit is stored without asking the user.
            value = new GH_MomentUnit();
            return GH_GetterResult.success;
        }

        protected void Menu_PickerKeyDown(GH_MenuCustomControl sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    // Clear, then append the unit read back from MomentUnitUI, so one moment unit
                    // remains.
                    PersistentData.Clear();
                    Units.Moment moment = ((MomentUnitUI)sender.Control).getArgs();
                    PersistentData.Append(new GH_MomentUnit(moment));
                    this.ExpireSolution(true);
                    break;
                case Keys.Cancel:
                case Keys.Escape:
                    // Escape/Cancel rebuilds the data from the copy, then recomputes like the
                    // Return branch.
                    PersistentData.Clear();
                    if (m_old_options != null)
                        PersistentData.AppendRange(m_old_options);
                    this.ExpireSolution(true);
                    break;
            }
        }
    }
    /// <summary>
    /// Same picker pattern, for force-per-length units; the picker default is kip per inch.
    /// </summary>
    public class ParamForcePerLength : GH_PersistentParam<GH_ForcePerLength>
    {
        public ParamForcePerLength()
            : base(new GH_InstanceDescription("Force Per Length", "F", "Force Per length", ggGH.mGHCat, ggGH.mGHSubCat))
        { }

        public override Guid ComponentGuid
        { get { return new Guid("{11A9EA79-3C3F-40D3-89FF-5324C403BD37}"); } }

        protected override System.Drawing.Bitmap Icon { get { return resourceLibrary.Properties.Resources.TributoryLoad; } }

        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        protected List<GH_ForcePerLength> m_old_options = new List<GH_ForcePerLength>();

        protected override ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem("ForcePerLength");
            ForcePerLengthUnitUI ui = new ForcePerLengthUnitUI();
            // One stored value seeds the picker; any other count falls back to kip per inch.
            if (PersistentData.DataCount == 1)
                ui.setArgs(PersistentData.FirstItem.Value);
            else
                ui.setArgs(Units.ForcePerLength.GRAVITATIONALIMPERIAL_kip_in);

            m_old_options = new List<GH_ForcePerLength>();
            foreach (GH_ForcePerLength f in PersistentData)
                m_old_options.Add(f);

            Menu_AppendCustomItem(menuItem.DropDown, ui, Menu_PickerKeyDown);
            menuItem.DropDownClosed += Menu_PickerClosed;

            return menuItem;
        }

        /// <summary>
        /// These two events are called as Cleanup() Events
        /// </summary>
        protected void Menu_PickerClosed(Object sender, EventArgs e)
        {
            m_old_options.Clear();
        }
        /// <summary>
        /// The plural prompt is turned down, as in the other unit parameters.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_ForcePerLength> values)
        {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref GH_ForcePerLength value)
        {
            // The singular prompt stores a default-constructed force-per-length value and
            // succeeds.
            value = new GH_ForcePerLength();
            return GH_GetterResult.success;
        }

        protected void Menu_PickerKeyDown(GH_MenuCustomControl sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    // Replacing rather than adding keeps one force-per-length unit in the data
                    // after Return.
                    PersistentData.Clear();
                    Units.ForcePerLength forcePer = ((ForcePerLengthUnitUI)sender.Control).getArgs();
                    PersistentData.Append(new GH_ForcePerLength(forcePer));
                    this.ExpireSolution(true);
                    break;
                case Keys.Cancel:
                case Keys.Escape:
                    PersistentData.Clear();
                    if (m_old_options != null)
                        PersistentData.AppendRange(m_old_options);
                    this.ExpireSolution(true);
                    break;
            }
        }
    }
    /// <summary>
    /// Same picker pattern, for stress units; the picker default is kgf/cm².
    /// </summary>
    public class ParamStress : GH_PersistentParam<GH_Stress>
    {
        public ParamStress()
            : base(new GH_InstanceDescription("Stress", "S", "Stress", ggGH.mGHCat, ggGH.mGHSubCat))
        { }

        public override Guid ComponentGuid
        { get { return new Guid("{6585acd9-4520-43aa-89e9-b89ace46163a}"); } }

        protected override System.Drawing.Bitmap Icon { get { return ggGH.mTribLoad; } }

        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        protected List<GH_Stress> m_old_options = new List<GH_Stress>();

        protected override ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem("Stress");
            StressTypeUI ui = new StressTypeUI();
            // A single stored stress seeds StressTypeUI; otherwise it starts at kgf/cm².
            if (PersistentData.DataCount == 1)
                ui.setArgs(PersistentData.FirstItem.Value);
            else
                ui.setArgs(Units.Stress.METRIC_kgf_cm2);

            // Copy of the current stress data used for undo on Escape/Cancel.
            m_old_options = new List<GH_Stress>();
            foreach (GH_Stress s in PersistentData)
                m_old_options.Add(s);

            Menu_AppendCustomItem(menuItem.DropDown, ui, Menu_PickerKeyDown);
            menuItem.DropDownClosed += Menu_PickerClosed;

            return menuItem;
        }

        /// <summary>
        /// These two events are called as Cleanup() Events
        /// </summary>
        protected void Menu_PickerClosed(Object sender, EventArgs e)
        {
            m_old_options.Clear();
        }
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Stress> values)
        {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref GH_Stress value)
        {
            value = new GH_Stress();
            return GH_GetterResult.success;
        }

        protected void Menu_PickerKeyDown(GH_MenuCustomControl sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    // The chosen stress unit replaces everything stored, then the solution is
                    // expired.
                    PersistentData.Clear();
                    Units.Stress stress = ((StressTypeUI)sender.Control).getArgs();
                    PersistentData.Append(new GH_Stress(stress));
                    this.ExpireSolution(true);
                    break;
                case Keys.Cancel:
                case Keys.Escape:
                    // Restores the copy taken at menu build and triggers a recompute.
                    PersistentData.Clear();
                    if (m_old_options != null)
                        PersistentData.AppendRange(m_old_options);
                    this.ExpireSolution(true);
                    break;
            }
        }
    }
    #endregion
}
