/*
 * Hidden base for structure element components; it derives from ggGuidComp, so subclasses inherit
 * GUIDs that stay stable across solutions and saves.
 */
using System;

namespace DALSALIO.GH 
{
   public  class ggGHCompStructureElement : ggGuidComp
   {
      /// <summary>
      /// The parameterless constructor uses placeholder names with category and subcategory "A";
      /// the hidden exposure keeps the component off the toolbar.
      /// </summary>
      public ggGHCompStructureElement() : base("ABlank", "Agg","ANot to be used", "A", "A") { }
      public ggGHCompStructureElement(String sName, String sAbbreviation, String sDescription):
         base(sName, sAbbreviation, sDescription, ggGH.mGHCat, ggGH.mGHSubCat)
      { }

      public override Guid ComponentGuid
      {
         get { return new Guid("{C8D95FEA-64CA-4202-A600-1DA8DE10F84E}"); }
      }
      public override Grasshopper.Kernel.GH_Exposure Exposure
      {
         get { return Grasshopper.Kernel.GH_Exposure.hidden; }
      }
   }
}
