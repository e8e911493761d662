/*
 * Defines end releases for structural beams in two ways: a persistent parameter that stores
 * releases and can be edited through a drop-down menu, and a component that builds a release from
 * six boolean inputs. The parameter's menu opens a BeamReleaseUI seeded with the stored release.
 * It copies the current persistent data before editing. Return commits the UI's values and Escape
 * or Cancel puts the copies back. Either key then recomputes the solution. The component's output
 * is a GH_ElemRelease, the same type the parameter stores. ggBeamAtts uses that parameter for its
 * two release inputs.
 */
using System;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace DALSALIO.GH.Structure
{
    /// <summary>
    /// Hidden parameter type for GH_ElemRelease values that adds a custom menu editor for its
    /// persistent data.
    /// </summary>
    public class ggParamBeamRelease : GH_PersistentParam<GH_ElemRelease>
    {
        /// <summary>
        /// Snapshot of the persistent releases taken when the menu opens, used to restore them when
        /// editing is cancelled.
        /// </summary>
        protected System.Collections.Generic.List<GH_ElemRelease> m_old_options = new System.Collections.Generic.List<GH_ElemRelease>();
        public ggParamBeamRelease()
            : base(new GH_InstanceDescription("Beam Release", "BR", "End Release for Structural Beam", ggGH.mGHCat, ggGH.mGHSubCat))
        { }

        public override System.Guid ComponentGuid
        {
            get
            {
                return new Guid("{54f80cb8-ed77-48b0-a18c-8f3053e8acc8}");
            }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return ggGH.mBeamRel;
            }
        }
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }

        /// <summary>
        /// Builds the "Beam Release" menu item. The editor shows the stored release only when
        /// exactly one is stored; with none or several it starts from a default release.
        /// </summary>
        protected override System.Windows.Forms.ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem("Beam Release");
            BeamReleaseUI brui = new BeamReleaseUI();
            if (this.PersistentData.DataCount == 1)
                brui.setArgs(this.PersistentData.get_FirstItem(true));
            else
                brui.setArgs(new GH_ElemRelease());

            // Each release is copied with DuplicateElemRelease so that edits through the UI cannot
            // change the snapshot.
            m_old_options = new System.Collections.Generic.List<GH_ElemRelease>();
            foreach (GH_ElemRelease release in this.PersistentData)
                m_old_options.Add(release.DuplicateElemRelease());
            Menu_AppendCustomItem(toolStripMenuItem.DropDown, brui, new GH_MenuCustomControl.KeyDownEventHandler(this.Menu_PickerKeyDown), true, 150, true);
            // When the drop-down closes the snapshot is emptied, so the saved copies live only
            // while the menu is open.
            toolStripMenuItem.DropDownClosed += new EventHandler(this.Menu_PickerClosed);

            return toolStripMenuItem;
        }
        protected void Menu_PickerClosed(object sender, EventArgs e)
        {
            m_old_options.Clear();
        }
        /// <summary>
        /// Picking several releases from the Rhino viewport is not supported and always cancels.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref System.Collections.Generic.List<GH_ElemRelease> values)
        {
            return GH_GetterResult.cancel;
        }
        /// <summary>
        /// A singular prompt sets a default release instead of asking the user for anything.
        /// </summary>
        protected override GH_GetterResult Prompt_Singular(ref GH_ElemRelease value)
        {
            value = new GH_ElemRelease();
            return GH_GetterResult.success;
        }
        /// <summary>
        /// Keys other than Return, Cancel and Escape are ignored.
        /// </summary>
        protected void Menu_PickerKeyDown(GH_MenuCustomControl sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Return:
                    // Return replaces all persistent data with the one release read from the UI,
                    // then expires the solution so downstream components recompute.
                    this.PersistentData.Clear();
                    this.PersistentData.Append(((BeamReleaseUI)sender.Control).getArgs());
                    this.ExpireSolution(true);
                    return;
                case System.Windows.Forms.Keys.Cancel:
                case System.Windows.Forms.Keys.Escape:
                    // Escape or Cancel restores the releases saved when the menu opened and
                    // recomputes, even if nothing was changed.
                    this.PersistentData.Clear();
                    if (m_old_options != null)
                        this.PersistentData.AppendRange(m_old_options);
                    this.ExpireSolution(true);
                    return;
            }
        }
    }

    /// <summary>
    /// Component that builds a GH_ElemRelease from six boolean flags: three translations (x, y, z)
    /// and three rotations (xx, yy, zz).
    /// </summary>
    public class ggBeamRelease : ggGHCompStructureAttribute
    {
        public ggBeamRelease()

            : base(ggGH.mPref + ggCreateBeam.mLabel + "Release", "ggBR", ggCreateBeam.mLabel + " Release")
        { }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.quarternary; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Release x", "x", "Release x Direction", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Release y", "y", "Release y Direction", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Release z", "z", "Release z Direction", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Release xx", "xx", "Release xx Direction", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Release yy", "yy", "Release yy Direction", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Release zz", "zz", "Release zz Direction", GH_ParamAccess.item, false);
            // All six flags are optional and default to false, so with nothing connected the
            // output is a release with every flag false.
            pManager[0].Optional = pManager[1].Optional = pManager[2].Optional = pManager[3].Optional = pManager[4].Optional = pManager[5].Optional = true;
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Beam Release", "BR", "Beam Release", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Each flag starts as false before it is read, so an input that yields no data stays
            // false.
            GH_Boolean x = new GH_Boolean(false); GH_Boolean y = new GH_Boolean(false); GH_Boolean z = new GH_Boolean(false);
            GH_Boolean xx = new GH_Boolean(false); GH_Boolean yy = new GH_Boolean(false); GH_Boolean zz = new GH_Boolean(false);

            DA.GetData(0, ref x);
            DA.GetData(1, ref y);
            DA.GetData(2, ref z);
            DA.GetData(3, ref xx);
            DA.GetData(4, ref yy);
            DA.GetData(5, ref zz);
            GH_ElemRelease v = new GH_ElemRelease();
            // The flags are passed in a fixed order. For example, if only yy is true, the fifth
            // constructor argument is true and the rest are false.
            v.Value = new DALSALIO.Structure.Elements.StructElementRelease(x.Value, y.Value, z.Value, xx.Value, yy.Value, zz.Value);

            DA.SetData(0, v);
        }
        /// <summary>
        /// Its output is not geometry, so baking is turned off.
        /// </summary>
        public override bool IsBakeCapable
        {
            get { return false; }
        }
        public override System.Guid ComponentGuid
        {
            get { return new Guid("{713E8806-10B9-4479-BA31-F33C24CF8E27}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return ggGH.mBeamRel;
            }
        }
    }
}
