/*
 * Hidden base component for structure attribute components; subclasses use the three-string
 * constructor, which fills in the plugin category and subcategory.
 */
using System;
namespace DALSALIO.GH 
{
   public  class ggGHCompStructureAttribute : ggGHComp
   {
      /// <summary>
      /// The parameterless constructor uses placeholder names with category and subcategory "A";
      /// the hidden exposure keeps the component off the toolbar.
      /// </summary>
      public ggGHCompStructureAttribute() : base("ABlank", "Agg","ANot to be used", "A", "A") { }
      public ggGHCompStructureAttribute(String sName, String sAbbreviation, String sDescription):
         base(sName, sAbbreviation, sDescription, ggGH.mGHCat, ggGH.mGHSubCat)
      { }

      public override Guid ComponentGuid
      {
         get { return new Guid("{E53C044B-CB59-47DE-B734-E863937D5A5A}"); }
      }
      public override Grasshopper.Kernel.GH_Exposure Exposure
      {
         get { return Grasshopper.Kernel.GH_Exposure.hidden; }
      }
   }
}
