/*
 * Serves as a base component that hands out GUIDs which stay the same across solutions and file
 * saves. getGuid returns the stored IDs in order and creates new ones only when the stored list
 * runs out, while ClearData rewinds the counter before each solution. The IDs are saved as one
 * semicolon-separated string prefixed with the instance GUID. Read adopts them only when that
 * prefix matches this instance, so a component with a different instance GUID starts with a fresh
 * list. MinimizeUniqueIds trims every such component in the active document to the IDs its last
 * solution used.
 */
using Grasshopper.Kernel;
using System;
using Grasshopper.Kernel.Types;
using System.Collections.Generic;
using Grasshopper;
using System.Windows.Forms;
using DALSALIO.Structure;

namespace DALSALIO.GH
{
   public class ggGuidComp : ggGHComp
   {
      /// <summary>
      /// Instance GUID the stored list belongs to; ClearData keeps the list only while this
      /// matches.
      /// </summary>
      private String mReadCompId = "";
      /// <summary>
      /// mIds joined by ';', without the instance prefix that Write adds.
      /// </summary>
      private String mList = "";
      private List<Guid> mIds = new List<Guid>();
      /// <summary>
      /// Number of IDs handed out in the current solution, which is also the index of the next one.
      /// </summary>
      private int mCount = 0;


      protected Guid getGuid()
      {

         // On the first allocation the list is bound to this instance, so that ClearData keeps it.
         if (mIds.Count == 0)
         {
            mReadCompId = this.InstanceGuid.ToString();
         }
         // The counter has reached the end of the list, so a new GUID is made and appended; with
         // stored IDs a and b, a third request gives the list "a;b;c".
         if (mCount == mIds.Count)
         {
            mIds.Add(System.Guid.NewGuid());
            mList = mList + (mList == "" ? "" : ";") + mIds[mCount].ToString();
         }
         return mIds[mCount++];
      }
      /// <summary>
      /// IDs kept from earlier solutions that the current solution has not requested.
      /// </summary>
      internal List<Guid> UnusedIds
      {
         get
         {
            List<Guid> l = new List<Guid>(mIds);
            l.RemoveRange(0, mCount);
            return l;
         }
      }
      public override void ClearData()
      {
         // A list recorded under a different instance GUID (compared ignoring case) is discarded
         // instead of reused.
         if (String.Compare(mReadCompId, this.InstanceGuid.ToString(), true) != 0)
         {
            mList = "";
            mIds.Clear();
         }
         // Rewinding means the next solution receives the same GUIDs in the same order.
         mCount = 0;
         base.ClearData();
      }

      public ggGuidComp(string sName, string sAbbreviation, string sDescription, string sCategory, string sSubCategory) :
         base(sName, sAbbreviation, sDescription, sCategory, sSubCategory)
      {
      }

      public override bool Read(GH_IO.Serialization.GH_IReader reader)
      {
         try
         {
            base.Read(reader); // need base call here to make sure to read preview mode
            String sInstanceId = this.InstanceGuid.ToString();

            if (reader.ChunkExists(ggGH.mGHSubCat))
            {
               GH_IO.Serialization.GH_IReader subchunk;
               subchunk = reader.FindChunk(ggGH.mGHSubCat);
               if (subchunk.ItemExists("ggIds"))
               {
                  String s = subchunk.GetString("ggIds");
                  String[] sArray = s.Split(";".ToCharArray());
                  // The first entry names the owning instance; the remaining entries are the IDs.
                  this.mReadCompId = sArray[0];
                  // IDs are adopted only for a matching instance; otherwise mReadCompId keeps the
                  // foreign GUID, so ClearData clears the list.
                  if (String.Compare(sInstanceId, this.mReadCompId, true) == 0)
                  {
                     for (int i = 1; i < sArray.Length; i++)
                     {
                        mIds.Add(new Guid(sArray[i]));
                        mList = mList + (i == 1 ? "" : ";") + sArray[i];
                     }
                  }
               }
            }
         }
         catch (Exception e)
         {
            // A malformed GUID or a missing chunk throws here; the message is printed and Read
            // still returns true.
            ggBasic.printMessage(e.Message);
         }

         return true;
      }
      public override bool Write(GH_IO.Serialization.GH_IWriter writer)
      {

         // Nothing is written while no IDs exist.
         if (mList != "")
         {
            GH_IO.Serialization.GH_IWriter subchunk = writer.CreateChunk(ggGH.mGHSubCat);
            // Format is "instanceGuid;id1;id2…", the layout that Read splits.
            subchunk.SetString("ggIds", this.InstanceGuid.ToString() + ";" + mList);
         }
         return base.Write(writer);
      }

      protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
      {
         pManager.AddIntegerParameter("Number", "N", "Number of global ids to generate", GH_ParamAccess.item, 1);
      }

      protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
      {
         pManager.AddTextParameter("Ids", "I", "Ids", GH_ParamAccess.list);
      }

      public static void MinimizeUniqueIds()
      {

         foreach (IGH_DocumentObject doco in Instances.ActiveCanvas.Document.Objects)
         {
            GH_Component comp = doco as GH_Component;
            if (comp != null)
            {
               ggGuidComp ggComp = comp as ggGuidComp;
               if (ggComp != null)
               {
                  // Drops the IDs past mCount and rebuilds mList; for example, 5 stored IDs with
                  // mCount 3 keep the first 3.
                  ggComp.mIds.RemoveRange(ggComp.mCount, ggComp.mIds.Count - ggComp.mCount);
                  ggComp.mList = ggComp.mCount==0? "":ggComp.mIds[0].ToString();
                  for (int i = 1; i < ggComp.mCount; i++)
                  {
                     ggComp.mList = ggComp.mList + ";" + ggComp.mIds[i].ToString();
                  }
               }
            }
         }
         // Redraws the canvas after every component has been trimmed.
         Instances.ActiveCanvas.Refresh();
      }

      public override Guid ComponentGuid
      {
         get { return new Guid("{2B519F72-CA13-41A5-B7EC-7D54DCDA19C4}"); }
      }

   }
}
