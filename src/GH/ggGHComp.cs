/*
 * Base Grasshopper component for the plugin's structural components. It keeps the ids of the Rhino
 * objects it last baked and saves them in a chunk named ggGH.mPref as one "%"-joined string. Read
 * restores those ids from the chunk. Baking again deletes the earlier objects through ggGHUtil
 * before recording the new ids. SolveInstance only reports an error when the global enable switch
 * in ggGHEventHandler is off. Static helpers walk the active canvas document to select, lock or
 * unlock, or show or hide every component of this type.
 */
using System;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using GH=DALSALIO.GH;
using System.Windows.Forms;
using Forms = System.Windows.Forms;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using System.Collections.Generic;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using Grasshopper;
using Rhino.DocObjects;


namespace DALSALIO.GH
{
    public  class ggGHComp : Grasshopper.Kernel.GH_Component
    {
        protected List<int> mExistData = new List<int>();
        /// <summary>
        /// Ids of the Rhino objects from the latest bake. Read fills it, Write saves it and
        /// BakeGeometry replaces it.
        /// </summary>
        internal List<Guid> mBaked = new List<Guid>();
        /// <summary>
        /// Placeholder names for a component that is hidden and has no inputs or outputs.
        /// </summary>
        public ggGHComp()
            : base("ABlank", "Agg", "ANot to be used" , "A" ,"A")
        {
        }

        public ggGHComp(string sName, string sAbbreviation, string sDescription, string sCategory,  string sSubCategory)
            : base(sName,sAbbreviation,sDescription,sCategory,sSubCategory)
        {
        }

        /// <summary>
        /// Parses the saved "%"-joined id string back into mBaked. Example: "a%b" yields two Guids.
        /// A malformed id raises inside the try, so parsing stops there; ids already added stay,
        /// and base.Read still runs.
        /// </summary>
        public override bool Read(GH_IReader reader)
        {
            if (reader.ChunkExists(ggGH.mPref))
            {
                try
                {
                    GH_IReader reader2 = reader.FindChunk(ggGH.mPref);
                    if (reader2 != null)
                    {
                        string sSSIs = reader2.GetString("ggBaked");
                        if (!string.IsNullOrEmpty(sSSIs))
                        {
                            var sguids = sSSIs.Split("%".ToCharArray());
                            if (sguids != null && sguids.Length > 0)
                            {
                                // GetUpperBound(0) + 1 equals the array length, so every split
                                // piece is parsed.
                                int n = sguids.GetUpperBound(0) + 1;
                                for (int i = 0; i < n; i++)
                                {
                                    Guid id = new Guid(sguids[i]);
                                    mBaked.Add(id);

                                }
                            }


                         }
                    }
                }
                catch (Exception e)
                {
                }
            }
            return base.Read(reader);
        }

        public override bool Write(GH_IWriter writer)
        {
            // Each id gets a leading "%", and Substring(1) removes the first one. Example: ids a,
            // b build "%a%b" and store "a%b". With no baked ids no chunk is written.
            string sBaked = "";
            for (int i = 0;  i < mBaked.Count; i++)
                sBaked += "%" + mBaked[i].ToString();
            if (sBaked != "")
            {
                GH_IWriter chunk = writer.CreateChunk(ggGH.mPref);
                chunk.SetString("ggBaked", sBaked.Substring(1));
            }
            return base.Write(writer);
        }

        /// <summary>
        /// Deletes every previously baked element before baking again, so repeated bakes do not
        /// pile up objects. mBaked then refers to the same list passed to the base bake, so
        /// whatever ids the base bake adds to it are what mBaked holds.
        /// </summary>
        public override void BakeGeometry(Rhino.RhinoDoc doc, List<Guid> obj_ids)
        {
            for (int i = 0; i < mBaked.Count; i++)
                ggGHUtil.deleteRhinoStructureElement(mBaked[i]);
            mBaked = obj_ids;

            base.BakeGeometry(doc, obj_ids);
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
        }

        /// <summary>
        /// Derived components are expected to call this for the disabled-state message. With the
        /// switch on it does nothing.
        /// </summary>
        protected override void SolveInstance(global::Grasshopper.Kernel.IGH_DataAccess DA)
        {
            if (!GH.ggGHEventHandler.mEnabled)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Enable Structura components from ggBake component right click context !");
            
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{7D6DF9FF-4C38-4A35-8A83-1AE94DFFE457}"); }
        }

       public override GH_Exposure Exposure
        {
            get { return (GH_Exposure.hidden); }
        }


       /// <summary>
       /// Adds every ggGHComp on the active canvas to the selection. Other objects keep their
       /// current selection state.
       /// </summary>
       public static void SelectSSI()
       {
           foreach (IGH_DocumentObject doco in Instances.ActiveCanvas.Document.Objects)
           {
               GH_Component comp = doco as GH_Component;
               if (comp != null)
               {
                   ggGHComp ggComp = comp as ggGHComp;
                   if (ggComp != null)
                   {
                       comp.Attributes.Selected = true;
                   }
               }
           }
           Instances.ActiveCanvas.Refresh();

       }

       /// <summary>
       /// The global flag is set before the loops, so solutions started by the expiries already see
       /// the new state. Enabling unlocks each ggGHComp and expires it with a recompute request.
       /// Disabling locks each one and expires it without asking for a solution.
       /// </summary>
       public static void enableSSI(bool enable)
       {
           GH.ggGHEventHandler.mEnabled = enable;
           
           if (enable)
           {
               foreach (IGH_DocumentObject doco in Instances.ActiveCanvas.Document.Objects)
               {
                   GH_Component comp = doco as GH_Component;
                   if (comp != null)
                   {
                       ggGHComp ggComp = comp as ggGHComp;
                       if (ggComp != null)
                       {
                           ggComp.Locked = false;
                           ggComp.ExpireSolution(true);
                       }
                   }
               }
           }
           else
           {
               foreach (IGH_DocumentObject doco in Instances.ActiveCanvas.Document.Objects)
               {
                   GH_Component comp = doco as GH_Component;
                   if (comp != null)
                   {
                       ggGHComp ggComp = comp as ggGHComp;
                       if (ggComp != null)
                       {
                           ggComp.Locked = true;
                           ggComp.ExpireSolution(false);
                       }
                   }
               }

           }
           Instances.ActiveCanvas.Refresh();

       }
       /// <summary>
       /// Only components whose hidden state actually changes have their preview expired. The
       /// canvas is redrawn once at the end.
       /// </summary>
       public static void previewStatusSSI(bool hidden)
       {
           foreach (IGH_DocumentObject doco in Instances.ActiveCanvas.Document.Objects)
           {
               GH_Component comp = doco as GH_Component;
               if (comp != null)
               {
                   ggGHComp ggComp = comp as ggGHComp;
                   if (ggComp != null)
                   {
                       if (ggComp.Hidden != hidden)
                       {
                           ggComp.Hidden = hidden;
                           ggComp.ExpirePreview(true);
                       }
                   }
               }
           }
           Instances.ActiveCanvas.Refresh();
       }
     


    }

}
