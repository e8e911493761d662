/*
 * Acts as a floating Grasshopper parameter used as a bake button. Its own data is always a single
 * false boolean, and a bake starts either from a double-click on its attributes or from its
 * context menu, both ending in ggGHUtil.bakeVirtual. The same menu sets the SAP unit system and
 * several on/off settings held on ggGHUtil. Write saves those settings into the Grasshopper file
 * and Read restores them, taking a default unit from the Rhino model units when the file stores
 * none. Further menu entries pass bulk select, enable and preview actions on to ggGHComp and
 * ggGuidComp.
 */
using System;
using Grasshopper.Kernel;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using System.Drawing;

namespace DALSALIO.GH
{
   /// <summary>
   /// Implements IGH_StateAwareObject so that SaveState and LoadState take part in Grasshopper
   /// state snapshots; the saved state is always "False", and loading one only expires the
   /// solution.
   /// </summary>
   public class GH_GGBakeStructure : GH_Param<Grasshopper.Kernel.Types.GH_Boolean>, IGH_StateAwareObject
   {
      public override GH_ParamData DataType
      {
         get
         {
            // Local data: the value comes from CollectVolatileData_Custom, not from upstream
            // sources.
            return GH_ParamData.local;
         }
      }
      public override GH_ParamKind Kind
      {
         get
         {
            // Floating means a standalone object on the canvas, not an input or output of a
            // component.
            return GH_ParamKind.floating;
         }
      }
      public override GH_Exposure Exposure
      {
         get { return GH_Exposure.primary; }
      }
      
      public override Guid ComponentGuid
      {
         get { return new Guid("{C904C440-9E4A-4310-AD12-5427239FC850}"); }
      }
      protected override Bitmap Icon
      {
         get { return ggGH.mBake; }
      }
      public override bool IconCapableUI
      {
         get { return false; }
      }

      /// <summary>
      /// The nickname "ggBake" is the text that GH_GGBakeSwitchAttributes measures for its width
      /// and draws in the name capsule.
      /// </summary>
      public GH_GGBakeStructure() : base(new GH_InstanceDescription((ggGH.mPref + "BakeModel"), "ggBake", "Bake Model", ggGH.mGHCat, ggGH.mGHSubCat)) { }

      /// <summary>
      /// Shared entry point for the double-click in GH_GGBakeSwitchAttributes and for the "Bake
      /// Model" menu item.
      /// </summary>
      internal void bake()
      {
         ggGHUtil.bakeVirtual();
      }

      protected override void CollectVolatileData_Custom()
      {
         // Clearing first means each solution emits exactly one false value, whatever the
         // parameter held before.
         this.m_data.Clear();
         m_data.Append(new Grasshopper.Kernel.Types.GH_Boolean(false));
      }
      public override void CreateAttributes()
      {
         this.m_attributes = new GH_GGBakeSwitchAttributes(this);
      }

      public void LoadState(String state)
      {
         // The state string is ignored; ExpireSolution(false) marks the parameter as expired
         // without scheduling a new solution right away.
         ExpireSolution(false);
      }

      public override void AppendAdditionalMenuItems(System.Windows.Forms.ToolStripDropDown menu)
      {
         GH_DocumentObject.Menu_AppendSeparator(menu);

         System.Windows.Forms.ToolStripMenuItem units = Grasshopper.Kernel.GH_DocumentObject.Menu_AppendItem(menu, "SAP Units");
         string[] sList = Enum.GetNames(typeof(DALSALIO.Structure.SAPModel.UNITS));
         EventHandler h = new EventHandler(UpdateUnits);
         // The check mark assumes enum values start at 1 and follow the order of Enum.GetNames, so
         // a unit whose value is 3 checks the item at index 2.
         int n = ((int)ggGHUtil.Units) - 1;
         for (int i = 0; i < sList.Length; i++)
         {
            // Every unit item shares handler h, which finds the chosen unit from the clicked
            // item's text.
            GH_DocumentObject.Menu_AppendItem(units.DropDown, sList[i], h, true, n == i);
         }
         GH_DocumentObject.Menu_AppendItem(menu, "New Model Each Bake", new EventHandler(NewModelToggle), true, ggGHUtil.NewModel);
         GH_DocumentObject.Menu_AppendItem(menu, "Tag for Update/Replace", new EventHandler(UpdateTagToggle), true, ggGHUtil.UpdateTag);
         GH_DocumentObject.Menu_AppendItem(menu, "Suppress License Warnings", new EventHandler(LicenseToggle), true, ggGHUtil.LicenseSuppression);
         GH_DocumentObject.Menu_AppendItem(menu, "Clipboard Summary", new EventHandler(ClipboardToggle), true, ggGHUtil.ClipboardSummary);

         GH_DocumentObject.Menu_AppendSeparator(menu);
         // Added as enabled but never checked, so it behaves as a plain command.
         GH_DocumentObject.Menu_AppendItem(menu,"Bake Model", new EventHandler(this.Menu_Clicked), true, false);
         GH_DocumentObject.Menu_AppendItem(menu, "Bake Model to IFC4", new EventHandler(this.BakeToIFC));
         GH_DocumentObject.Menu_AppendItem(menu, "Open Model in SAP", new EventHandler(this.OpenMenu_Clicked));
         GH_DocumentObject.Menu_AppendItem(menu, "New SAP Application", new EventHandler(this.NewMenu_Clicked));

         System.Windows.Forms.ToolStripMenuItem SSI = GH_DocumentObject.Menu_AppendItem(menu, ggGH.mPref + " Components");
         GH_DocumentObject.Menu_AppendItem(SSI.DropDown, "Select all " + ggGH.mPref + " Components", new EventHandler(this.SelectSSI));
         GH_DocumentObject.Menu_AppendItem(SSI.DropDown, "Enable all " + ggGH.mPref + " Components", new EventHandler(this.EnableSSI));
         GH_DocumentObject.Menu_AppendItem(SSI.DropDown, "Disble all " + ggGH.mPref + " Components", new EventHandler(this.DisableSSI));
         GH_DocumentObject.Menu_AppendItem(SSI.DropDown, "Enable Preview all " + ggGH.mPref + " Components", new EventHandler(this.EnablePreviewSSI));
         GH_DocumentObject.Menu_AppendItem(SSI.DropDown, "Disble Preview all " + ggGH.mPref + " Components", new EventHandler(this.DisablePreviewSSI));
         GH_DocumentObject.Menu_AppendItem(SSI.DropDown, "Minimize Unique Ids", new EventHandler(this.MinimizeUniqueIDs));
      }
      protected void UpdateUnits(Object sender, EventArgs e)
      {
         System.Windows.Forms.ToolStripMenuItem sItem = sender as System.Windows.Forms.ToolStripMenuItem;
         try
         {
            // Text that is not an enum name, or a sender that is not a menu item, throws; the
            // catch swallows it and the current unit stays.
            ggGHUtil.Units = (DALSALIO.Structure.SAPModel.UNITS)Enum.Parse(typeof(DALSALIO.Structure.SAPModel.UNITS), sItem.Text);
         }
         catch (Exception)
         {
         }
      }
      protected void ClipboardToggle(Object sender, EventArgs e)
      {
         ggGHUtil.ClipboardSummary = !ggGHUtil.ClipboardSummary;
      }
      protected void NewModelToggle(Object sender, EventArgs e)
      {
         ggGHUtil.NewModel = !ggGHUtil.NewModel;
      }
      protected void UpdateTagToggle(Object sender, EventArgs e)
      {
         ggGHUtil.UpdateTag = !ggGHUtil.UpdateTag;
      }
      protected void LicenseToggle(Object sender, EventArgs e)
      {
         ggGHUtil.LicenseSuppression = !ggGHUtil.LicenseSuppression;
      }
      protected void Menu_Clicked(Object sender, EventArgs e)
      {
         bake();
      }
      protected void SelectSSI(Object sender, EventArgs e)
      {
         ggGHComp.SelectSSI();
      }
      protected void DisableSSI(Object sender, EventArgs e)
      {
         ggGHComp.enableSSI(false);
      }
      protected void EnableSSI(Object sender, EventArgs e)
      {
         ggGHComp.enableSSI(true);
      }
      protected void DisablePreviewSSI(Object sender, EventArgs e)
      {
         ggGHComp.previewStatusSSI(true);
      }
      protected void EnablePreviewSSI(Object sender, EventArgs e)
      {
         ggGHComp.previewStatusSSI(false);
      }
      protected void MinimizeUniqueIDs(Object sender, EventArgs e)
      {
         ggGuidComp.MinimizeUniqueIds();
      }
      protected void BakeToIFC(Object sender, EventArgs e)
      {
         ggGHUtil.BakeToIFC();
      }

      protected void OpenMenu_Clicked(Object sender, EventArgs e)
      {
         ggGHUtil.remoteOpen("");
      }

      protected void NewMenu_Clicked(Object sender, EventArgs e)
      {
         ggGHUtil.comNew();
      }

      /// <summary>
      /// Each key is optional; a key missing from the file leaves the matching ggGHUtil setting as
      /// it is.
      /// </summary>
      public override bool Read(GH_IO.Serialization.GH_IReader reader)
      {
         bool b = false;
         if (reader.TryGetBoolean("TagReplace", ref b))
         {
            ggGHUtil.UpdateTag = b;
         }

         if (reader.TryGetBoolean("ClipSummary", ref b))
         {
            ggGHUtil.ClipboardSummary = b;
         }
         if (reader.TryGetBoolean("NewFile", ref b))
         {
            ggGHUtil.NewModel = b;
         }
         String s="";
         // With no stored unit, the default follows the active Rhino model units: inches give
         // kip_in_F, feet give kip_ft_F, millimetres give kN_mm_C, and any other unit system
         // leaves the setting unchanged.
         if (reader.TryGetString("Units", ref s))
         {
            try
            {
               // A stored name that does not parse as a UNITS value throws and is ignored.
               ggGHUtil.Units = (DALSALIO.Structure.SAPModel.UNITS)Enum.Parse(typeof(DALSALIO.Structure.SAPModel.UNITS), s);
            }
            catch
            {
            }
         }
         else
         {
            Rhino.UnitSystem sys = Rhino.RhinoDoc.ActiveDoc.ModelUnitSystem;
            if (sys == Rhino.UnitSystem.Inches)
            {
               ggGHUtil.Units = DALSALIO.Structure.SAPModel.UNITS.kip_in_F;
            }
            else if (sys == Rhino.UnitSystem.Feet)
            {
               ggGHUtil.Units = DALSALIO.Structure.SAPModel.UNITS.kip_ft_F;
            }
            else if (sys == Rhino.UnitSystem.Millimeters)
            {
               ggGHUtil.Units = DALSALIO.Structure.SAPModel.UNITS.kN_mm_C;
            }
         }
         // The base call afterwards reads the parameter's own data.
         return base.Read(reader);
      }

      public string SaveState()
      {
         // Always "False", matching the constant value the parameter outputs.
         return false.ToString();
      }

      public override bool Write(GH_IO.Serialization.GH_IWriter writer)
      {
         // Uses the same keys that Read looks for; LicenseSuppression is not among them, so it is
         // not restored from a file.
         writer.SetBoolean("TagReplace", ggGHUtil.UpdateTag);
         writer.SetBoolean("ClipSummary", ggGHUtil.ClipboardSummary);
         writer.SetBoolean("NewFile", ggGHUtil.NewModel);
         // Stored as the enum name so that Read can turn it back with Enum.Parse.
         writer.SetString("Units", ggGHUtil.Units.ToString());
         return base.Write(writer);
      }
   
   }
   
}
