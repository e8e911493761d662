/*
 * Grasshopper persistent parameter that holds node restraint values and edits them through a
 * NodeRestraintUI drop-down in the context menu. Opening the menu copies the current items into a
 * snapshot. Enter replaces the stored data with the editor's values, while Escape or Cancel puts
 * the snapshot back; either key then expires the solution.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;
using System.Collections.Generic;

using System.Xml.Serialization;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

using resourceLibrary.Properties;
using DALSALIO.Forms;

namespace DALSALIO.GH.Structure
{
	public class ggParamNodeRestraint : GH_PersistentParam<GH_NodeRestraint>
	{
		/// <summary>
		/// Copies of the persistent items taken when the menu opens, which Escape or Cancel puts
		/// back; emptied when the drop-down closes.
		/// </summary>
		protected List<GH_NodeRestraint> m_old_options = new List<GH_NodeRestraint>();
		public ggParamNodeRestraint() :
			base(new GH_InstanceDescription("Node Restraint", "R",
				"Restraint description for Structural Node", ggGH.mGHCat, ggGH.mGHSubCat + "Attributes"))
		{ }

		public override Guid ComponentGuid => new Guid("{7915b786-34b8-4e29-822b-ca3a4dd801ad}");

		protected override Bitmap Icon => Resources.NodeRestraint;

		public override GH_Exposure Exposure => GH_Exposure.hidden;

		protected override ToolStripMenuItem Menu_CustomSingleValueItem()
		{
			ToolStripMenuItem item = new ToolStripMenuItem("Node Restraint");
			NodeRestraintUI UI = new NodeRestraintUI();

			// With exactly one stored item the editor starts from it; with none or several it
			// starts from a default restraint.
			if (PersistentData.DataCount == 1)
				UI.setArgs(PersistentData.get_FirstItem(true));
			else
				UI.setArgs(new GH_NodeRestraint());

			// Each stored item is duplicated into a fresh list before the editor is shown, so the
			// snapshot reflects the data as it was at menu opening.
			m_old_options = new List<GH_NodeRestraint>();
			foreach (GH_NodeRestraint o in PersistentData)
				m_old_options.Add(o.DuplicateNodeRestraint());

			GH_DocumentObject.Menu_AppendCustomItem(item.DropDown,
				UI, Menu_PickerKeyDown, true, 150, true);

			item.DropDownClosed += Menu_PickerClosed;
			return item;
		}

		protected void Menu_PickerClosed(object sender, EventArgs e)
		{
			m_old_options.Clear();
		}
		/// <summary>
		/// Picking several values through the prompt is not supported and always reports cancel.
		/// </summary>
		protected override GH_GetterResult Prompt_Plural(ref List<GH_NodeRestraint> values)
		{
			return GH_GetterResult.cancel;
		}

		protected override GH_GetterResult Prompt_Singular(ref GH_NodeRestraint value)
		{
			// No user interaction: a default restraint is supplied and success returned.
			value = new GH_NodeRestraint();
			return GH_GetterResult.success;
		}

		protected void Menu_PickerKeyDown(GH_MenuCustomControl sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Enter:
					// Clearing first makes the editor's value the only stored item.
					PersistentData.Clear();
					PersistentData.Append(((NodeRestraintUI)(sender.Control)).getArgs());
					ExpireSolution(true);
					break;
				case Keys.Cancel:
				case Keys.Escape:
					// Restores the snapshot taken when the menu opened.
					PersistentData.Clear();
					if (m_old_options != null)
						PersistentData.AppendRange(m_old_options);

					ExpireSolution(true);
					break;
			}
		}
	}
}
