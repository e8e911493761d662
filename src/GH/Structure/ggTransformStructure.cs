/*
 * Transforms one structural beam element through ggGHUtil.TransformBeam and outputs the resulting
 * element wrapped as a GH_Beam. The ID of each element it creates is recorded in mExistElements.
 * ClearData hands all recorded IDs back through ggGHUtil.releaseElement before the next solution,
 * so elements from a previous run are released. The lowest acceptable element and point IDs come
 * from inputs and default to 1.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System.Collections.Generic;
using System;

namespace DALSALIO.GH.Structure

{
   public class ggTransformStructure : ggGHCompStructureElement
   {
      /// <summary>
      /// IDs of the elements created since the last ClearData.
      /// </summary>
      List<int> mExistElements = new List<int>();

      public ggTransformStructure() : base(ggGH.mPref + "Transform Structure", "ggTransform", "Transform Structure") { }

      public override GH_Exposure Exposure
      {
         get { return GH_Exposure.septenary; }
      }

      public override void ClearData()

      {
         for (int i = 0; i < mExistElements.Count; i++)
         {
            // Releases every element this component created before the list is emptied and the
            // base class resets its own state.
            ggGHUtil.releaseElement(mExistElements[i]);
         }
         mExistElements.Clear();
         base.ClearData();
      }

      protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
      {
         pManager.AddTransformParameter("Transform", "T", "Transform to be applied to Structure", GH_ParamAccess.item);
         pManager.AddGenericParameter("Structure", "S", "Structure", GH_ParamAccess.item); //various objects
         // Lower bound on the IDs given to new elements; the point input below works the same way
         // for points.
         pManager.AddIntegerParameter("Element ID", "E", "Lowest acceptable Element ID", GH_ParamAccess.item, 1);
         pManager.AddIntegerParameter("Point ID", "P", "Lowest acceptable Point ID", GH_ParamAccess.item, 1);
      }
      protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
      {
         pManager.AddGeometryParameter("Transformed Structure", "S", "Transformed Structure", GH_ParamAccess.item);
      }

      protected override void SolveInstance(IGH_DataAccess DA)
      {
         //inputs
         Grasshopper.Kernel.Types.GH_Transform xTransform = null;
         GH_Beam ghBeam = null;
         // Defaults match the input defaults of 1.
         GH_Integer mEid = new Grasshopper.Kernel.Types.GH_Integer(1);
         Grasshopper.Kernel.Types.GH_Integer mPid = new Grasshopper.Kernel.Types.GH_Integer(1);
         // No input feeds mPidx, so TransformBeam always receives 0 for it.
         GH_Integer mPidx = new Grasshopper.Kernel.Types.GH_Integer(0);

         // Both the transform and the structure are required; otherwise nothing is output and
         // nothing is recorded. The generic Structure input must convert to a GH_Beam for GetData
         // to succeed.
         if (DA.GetData(0, ref xTransform) && DA.GetData(1, ref ghBeam))
         {
            DA.GetData(2, ref mEid);
            DA.GetData(3, ref mPid);
            // The tolerance is the Rhino model's absolute tolerance multiplied by
            // GGRhino.mScaleFromCAD.
            DALSALIO.Structure.Elements.IStructBeam s = ggGHUtil.TransformBeam(ghBeam.Value.ID, mEid.Value, mPid.Value, mPidx.Value, xTransform.Value, Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance * DALSALIO.DALSALIORhino.GGRhino.mScaleFromCAD);
            // A null result leaves the output empty and records nothing.
            if (s != null)
            {
               DA.SetData(0, new GH_Beam(s));
               mExistElements.Add(s.ID);
            }
         }
      }

      public override Guid ComponentGuid
      {
         get { return new Guid("{7B986288-03BC-4404-B8FD-0199D5F885F2}"); }
      }

      protected override System.Drawing.Bitmap Icon
      {
         get { return DALSALIO.Properties.Resources.rhRotate; }
      }
   }
}
