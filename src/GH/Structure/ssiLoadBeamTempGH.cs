/*
 * A Grasshopper component that creates temperature loads on beam elements for a load case. It
 * reads a thermal value and a constant-or-gradient type, then calls
 * ggGHUtil.allocateLoadBeamThermal for either a GH_List of type ELEMENT or a single valid GH_Beam.
 * The thermal value is passed without any unit factor. Created load IDs are collected in
 * mExistData, and ClearData passes them to ggGHUtil.clearLoads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;

using DALSALIO.Structure.StructLoads;
using DALSALIO.Structure;

using GH_IO;
using GH_IO.Serialization;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace DALSALIO.GH.Structure
{
  /// <summary>
  /// ssiLoadBeamTemp class.
  /// </summary>
  public class ssiLoadBeamTemp : ggGHComp
  {
    /// <summary>
    /// Initializes a new instance of the ssiLoadBeamTemp class.
    /// </summary>
    public ssiLoadBeamTemp()
      : base(ggGH.mPref + "LoadCrvTemp", "ggLCT",
       "Create Temperature Load for Curve Elements",
       ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
    {
    }
    
    public override GH_Exposure Exposure
    {
      get
      {
        return GH_Exposure.quinary;
      }
    }

    protected override Bitmap Icon
    {
      get
      {
        return resourceLibrary.Properties.Resources.TributoryLoad;
      }
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("LoadPattern", "P", "Load Pattern", GH_ParamAccess.item);
      pManager.AddGenericParameter("Loaded Elements", "E", "Loaded Element or List of Elements", GH_ParamAccess.item);

      // The value is not converted in SolveInstance. Per the description, it is read in the units
      // set by ssiBake.
      pManager.AddNumberParameter("Thermal", "T", "Thermal Units as per ssiBake setting", GH_ParamAccess.item);

      // A default GH_LoadTempBeamType is stored so the Gradient input has data when unwired.
      ggLoadTempBeamType par_bt = new ggLoadTempBeamType();
      par_bt.SetPersistentData(new GH_LoadTempBeamType());
      pManager.AddParameter(par_bt, "Gradient", "G", "Temperature constant or Gradient", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("CurveThermalLoads", "L",
        "Curve Element Thermal Loads", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      IGH_Goo input = null;
      GH_LoadCase ghLoadCase = null;

      if (DA.GetData<GH_LoadCase>(0, ref ghLoadCase) && DA.GetData<IGH_Goo>(1, ref input))
      {
        GH_Number ghThermal = null;

        // The thermal value is mandatory. Without it there is no output.
        if (!DA.GetData<GH_Number>(2, ref ghThermal)) return;

        // Pre-initialised so the default type is used if reading index 3 yields nothing.
        GH_LoadTempBeamType ghType = new GH_LoadTempBeamType();
        DA.GetData<GH_LoadTempBeamType>(3, ref ghType);

        GH_List eleList = input as GH_List;

        // A list with a null Value is handled by the single-beam branch, which reports the type
        // error.
        if (eleList != null && eleList.Value != null)
        {
          // Only element lists can carry beam thermal loads.
          if (eleList.Value.Type != StructLists.StructListType.ELEMENT)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "List must comprise of elements");
            return;
          }

          List<StructLoad> loads = ggGHUtil.allocateLoadBeamThermal(eleList.Value, ghLoadCase.Value, ghType.Value, ghThermal.Value);
          // The IDs are tracked so that the next ClearData can remove these loads.
          mExistData.AddRange(loads.ConvertAll<int>(x => x.ID)); //Keep Track
          DA.SetDataList(0, loads.ConvertAll<GH_StructLoad>(x => new GH_StructLoad(x))); //output

          return;
        }
        else
        {
          GH_Beam eleBeam = input as GH_Beam;
          // A null cast and an invalid beam both lead to the same error message.
          if (eleBeam != null && eleBeam.IsValid)
          {
            StructLoad load = ggGHUtil.allocateLoadBeamThermal(eleBeam.Value, ghLoadCase.Value, ghType.Value, ghThermal.Value);
            mExistData.Add(load.ID); //Keep Track
            DA.SetData(0, new GH_StructLoad(load)); //output

            return;
          }
          else
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input E  must be of type Element List or Element");
          }
        }
      }
    }

    public override void ClearData()
    {
      // Tracked loads are cleared first, then the ID list is emptied, then the base data is
      // cleared.
      ggGHUtil.clearLoads(mExistData);
      mExistData.Clear();

      base.ClearData();
    }
    public override Guid ComponentGuid
    {
      get
      {
        return new Guid("{9CE6DF2A-CA84-4E15-B576-C667745FC758}");
      }
    }
  }
}
