/*
 * A Grasshopper component that creates uniform pressure loads on area elements for a load case,
 * from either a GH_List of elements or a single GH_FiniteElem. The pressure is multiplied by the
 * reciprocal of the chosen unit's factor. The direction is read as an integer and cast to
 * CARTAXIS, and it is passed with the axis and projection flags to
 * ggGHUtil.allocateLoadAreaUniform. The ID of every load created is added to mExistData. ClearData
 * passes those IDs to ggGHUtil.clearLoads before emptying the list, so each recompute starts from
 * an empty record.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using DALSALIO.DALSALIORhino;
using DALSALIO.Structure.StructLoads;
using DALSALIO.Structure;
using resourceLibrary;
using Grasshopper.Kernel.Parameters;

namespace DALSALIO.GH.Structure
{
  /// <summary>
  /// Uniform Loads for Shell Elements
  /// </summary>
  public class ssiLoadAreaUniform : ggGHComp
  {
    public ssiLoadAreaUniform()
      : base(ggGH.mPref + "LoadAreaUniform", "ggFL",
       "Create Uniform Loads for Area Elements",
       ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
    {
    }

    public override GH_Exposure Exposure
    {
      get
      {
        return GH_Exposure.senary;
      }
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      // SolveInstance reads inputs by position (0 to 6), so the registration order below must
      // match those indices.
      pManager.AddGenericParameter("Load" + ssiLoadCase.mName, ssiLoadCase.mAbrev,
        "Load " + ssiLoadCase.mName, GH_ParamAccess.item);
      pManager.AddGenericParameter("Loaded Elements", "E", "Loaded Elements", GH_ParamAccess.item);
      pManager.AddNumberParameter("Load Pressure", "P", "Load Pressure", GH_ParamAccess.item);

      string[] names = Enum.GetNames(typeof(CARTAXIS));
      // The default of 2 is used when nothing is connected.
      pManager.AddIntegerParameter("Direction", "D",
        "Direction " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, 2);
      // pManager[3] is the Direction input registered just above. This index must follow any
      // reordering of the inputs.
      ggGHBasic.setIntParameterWithEnum(pManager[3] as Param_Integer, names);

      pManager.AddBooleanParameter("Local Axis", "L", "Local Axis", GH_ParamAccess.item, false);
      pManager.AddBooleanParameter("Projected", "P", "Projected Loads", GH_ParamAccess.item, false);

      // Seeded with a default GH_Pressure so the unit input carries a value even when unwired.
      ParamPressure par_pressure = new ParamPressure();
      par_pressure.SetPersistentData(new GH_Pressure());
      pManager.AddParameter(par_pressure, "Pressure Unit", "U", "Pressure Unit", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Face Loads",
        "L", "Face Loads", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {       
      IGH_Goo input = null;
      GH_LoadCase ghLoadCase = null;

      // Nothing is output unless both a load case and an element input are present.
      if (DA.GetData<GH_LoadCase>(0, ref ghLoadCase) && DA.GetData<IGH_Goo>(1, ref input))
      {
        double dValue = 0;
        // The pressure has no default. If it is missing, the solve ends with no output.
        if (!DA.GetData<double>(2, ref dValue)) return;

        int eValue = 0;
        // Fallback used only if reading the Direction input fails.
        CARTAXIS dir = CARTAXIS.PROJ_GLOBAL_Z;
        if (DA.GetData<int>(3, ref eValue))
        {
          try
          {
            dir = (CARTAXIS)eValue;
          }
          catch (System.Exception)
          {
          }
        }

        bool projected = false;
        bool localAxis = false;

        DA.GetData<bool>(4, ref localAxis);
        DA.GetData<bool>(5, ref projected);

        GH_Pressure lunit = null;
        DA.GetData<GH_Pressure>(6, ref lunit);

        // Example: if GetPressureUnitFactor returned 1000 for the chosen unit, an input of 5
        // becomes 5 × (1/1000) = 0.005. With Units.Stress.None, the factor stays 1 and the value
        // passes through.
        double load_unit_factor = 1.0;
        if (lunit.Value != Units.Stress.None)
        {
          load_unit_factor = 1.0 / Units.GetPressureUnitFactor(lunit.Value);
        }

        AxisReference axis = localAxis ? AxisReference.LOCAL : AxisReference.GLOBAL;

        // Lists are tried first. Any other input must be a GH_FiniteElem, or the component reports
        // an error.
        GH_List eleList = input as GH_List;

        if (eleList != null)
        {
          List<StructLoad> loads = ggGHUtil.allocateLoadAreaUniform(eleList.Value, ghLoadCase.Value, axis, projected, dir, dValue * load_unit_factor);
          List<GH_StructLoad> outloads = new List<GH_StructLoad>(loads.Count);

          for (int i = 0; i < loads.Count; i++)
          {
            outloads.Add(new GH_StructLoad(loads[i]));
            // The recorded IDs are what ClearData later hands to ggGHUtil.clearLoads.
            mExistData.Add(loads[i].ID);
          }

          DA.SetDataList(0, outloads);
        }
        else
        {
          GH_FiniteElem eleFace = input as GH_FiniteElem;
          if (eleFace == null)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Element input must contain elements or group of elements!");
            return;
          }

          // A single element gives a single load, but it is still output as a one-item list so the
          // output shape matches the list branch.
          StructLoad load = ggGHUtil.allocateLoadAreaUniform(eleFace.Value, ghLoadCase.Value, axis,projected, dir, dValue * load_unit_factor);
          List<GH_StructLoad> outloads = new List<GH_StructLoad>(1);
          
          outloads.Add(new GH_StructLoad(load));
          mExistData.Add(load.ID);

          DA.SetDataList(0, outloads);
        }
      }
    }

    public override void ClearData()
    {
      // Loads are cleared before the ID list is emptied, and only then does the base class clear
      // its own data.
      ggGHUtil.clearLoads(mExistData);
      mExistData.Clear();

      base.ClearData();
    }

    protected override System.Drawing.Bitmap Icon
    {
      get
      {
        return resourceLibrary.Properties.Resources.TributoryLoad;
      }
    }
    public override Guid ComponentGuid
    {
      get
      {
        return new Guid("{0B58F6FC-3CFE-485E-B13F-736539E4B792}");
      }
    }
  }
}
