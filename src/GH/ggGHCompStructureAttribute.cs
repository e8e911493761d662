using System;
namespace DALSALIO.GH 
{
   public  class valroLixCompStructureAttribute : valroLixComp
   {
      public valroLixCompStructureAttribute() : base("ABlank", "Agg","ANot to be used", "A", "A") { }
      public valroLixCompStructureAttribute(String sName, String sAbbreviation, String sDescription):
         base(sName, sAbbreviation, sDescription, valroLix.mGHCat, valroLix.mGHSubCat)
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
