/*
 * Grasshopper component that takes a load pattern, a target (an area list or one finite element),
 * a temperature and a gradient flag, and makes area thermal loads from them. SolveInstance passes
 * these to ggGHUtil.allocateLoadAreaThermal, wraps each result as GH_StructLoad and records its ID
 * in mExistData. ClearData later hands those IDs to ggGHUtil.clearLoads.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using resourceLibrary;

using DALSALIO;
using DALSALIO.Structure;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.GH.Structure
{
  public class ssiLoadAreaTemp : ggGHComp
  {
    /// <summary>
    /// Returns the ID of a structural load
    /// </summary>
    static private System.Converter<StructLoad, int> getID = delegate(StructLoad x)
    {
      // Used with List.ConvertAll to collect the IDs of newly allocated loads.
      return x.ID;
    };

    /// <summary>
    /// Structural load - returns outlet
    /// </summary>
    static private System.Converter<StructLoad, GH_StructLoad> getGHLS = delegate(StructLoad x)
    {
      // Used with ConvertAll to wrap each allocated load for the output list.
      return new GH_StructLoad(x);
    };

    /// <summary>
    /// Constructor to the capsule.
    /// </summary>
    public ssiLoadAreaTemp()
      : base(ggGH.mPref + "LoadAreaTemp", "ggLAT", "Create Temperature Load for Area Elements",
           ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
    {
    }
    /// <summary>
    /// Sets the location in the RhinoETABS
    /// </summary>
    public override GH_Exposure Exposure { get { return GH_Exposure.senary; } }
    /// <summary>
    /// Sets the bitmap files
    /// </summary>
    protected override System.Drawing.Bitmap Icon { get { return resourceLibrary.Properties.Resources.TributoryLoad; } }

    /// <summary>
    /// Registers RhinoETABS inputs to the component
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      // The order of these inputs sets the indices 0 to 3 that SolveInstance reads.
      pManager.AddGenericParameter("LoadPattern", "P", "Load Pattern", GH_ParamAccess.item);
      pManager.AddGenericParameter("Loaded Elements", "E", "Loaded Element or List of Elements", GH_ParamAccess.item);
      pManager.AddNumberParameter("Thermal", "T", "Thermal Units as per ggBake setting", GH_ParamAccess.item);
      pManager.AddBooleanParameter("Gradient", "G", "Gradient temperature", GH_ParamAccess.item, false);
    }
    /// <summary>
    /// Registers RhinoETABS Output to the component
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("AreaThermalLoads", "L", "Area Element Thermal Loads", GH_ParamAccess.list);
    }

    /// <summary>
    /// Main component function called to solve instance
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      IGH_Goo gg = null;
      GH_LoadCase ghlc = null;
      // A missing pattern, target or temperature ends the solve with no output.
      if (!DA.GetData(0, ref ghlc)) return;
      if (!DA.GetData(1, ref gg)) return;

      GH_Number ghn = null;
      if (!DA.GetData(2, ref ghn)) return;
      bool gradient = false;
      // The return value is ignored, so gradient stays false when no value is read.
      DA.GetData(3, ref gradient);

      GH_List ghlist = gg as GH_List;
      // A list target is handled as a batch; any other target must be a single valid finite
      // element.
      if (ghlist != null && ghlist.Value != null)
      {
        // Only lists of type SAPareas are accepted; any other list type is reported as an error
        // and makes no loads.
        if (ghlist.Value.Type != DALSALIO.Structure.StructLists.StructListType.SAPareas)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "List must comprise of elements");
          return;
        }
        List<StructLoad> ll = ggGHUtil.allocateLoadAreaThermal(ghlist.Value, ghlc.Value, gradient, ghn.Value);
        // The IDs are stored so that a later ClearData can remove these loads.
        mExistData.AddRange(ll.ConvertAll<int>(getID));
        DA.SetDataList(0, ll.ConvertAll<GH_StructLoad>(getGHLS));
      }
      else
      {
        GH_FiniteElem ghe = gg as GH_FiniteElem;
        if (ghe != null && ghe.IsValid)
        {
          StructLoad sl = ggGHUtil.allocateLoadAreaThermal(ghe.Value, ghlc.Value, gradient, ghn.Value);
          mExistData.Add(sl.ID);
          DA.SetData(0, new GH_StructLoad(sl));
        }
        else
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input E  must be of type Element List or Element");
      }

    }
    /// <summary>
    /// Clears any data associated with loads
    /// </summary>
    public override void ClearData()
    {
      // Loads are removed by ID before the ID list is emptied; in the reverse order, clearLoads
      // would get an empty list.
      ggGHUtil.clearLoads(mExistData);
      mExistData.Clear();
      base.ClearData();
    }
    /// <summary>
    /// GH component ID.
    /// </summary>
    public override Guid ComponentGuid
    {
      // Grasshopper identifies the component by this GUID, so changing it breaks the links in
      // saved definitions.
      get { return new Guid("{F811AA28-80FF-4FDF-963C-F9A4CE32BE34}"); }
    }
  }
}
