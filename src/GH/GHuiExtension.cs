/*
 * Two types for the Grasshopper plugin. ggGHBanner overrides GH_AssemblyInfo so Grasshopper can
 * show author details. ggGH holds static strings and bitmaps that components read: the category, a
 * name prefix and a sub-category base that components join to their own names, plus their icons.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;

namespace DALSALIO.GH
{
  /// <summary>
  /// The GH Banner for the ETABS Plugin.
  /// </summary>
  public class ggGHBanner : GH_AssemblyInfo
  {
    /// <summary>
    /// Banner Contact properties
    /// </summary>
    public override string AuthorContact
    {
      get
      {
        // Each contact item is joined with Environment.NewLine, so it shows on its own line.
        return "Alex Example" + System.Environment.NewLine + "email: alex@structsoft.example" + System.Environment.NewLine +
          "web: www.structsoft.example" + System.Environment.NewLine + "skype: structsoft" + System.Environment.NewLine +
          "twitter: structsoft";
      }
    }
    /// <summary>
    /// Authour name 
    /// </summary>
    public override string AuthorName
    {
      get { return "Structsoft Example Company"; }
    }
  }

  class ggGH
  {
    public ggGH() { }
    /// <summary>
    /// By default all ggSAP components will open in this category
    /// </summary>
    internal static string mGHCat = "ggStructureAnalysis";
    /// <summary>
    /// These bitmaps are read from the resource library once, when the static fields initialize,
    /// and every component shares them.
    /// </summary>
    internal static Bitmap mAddNode = resourceLibrary.Properties.Resources.NodeCreate;
    internal static Bitmap mAddBeam = resourceLibrary.Properties.Resources.BeamCreate;
    internal static Bitmap mAddFE = resourceLibrary.Properties.Resources.FEpoints;
    internal static Bitmap mGenFE = resourceLibrary.Properties.Resources.FEmesh;

    internal static Bitmap mNodeAtt = resourceLibrary.Properties.Resources.NodeAttribute;
    internal static Bitmap mNodeRestraint = resourceLibrary.Properties.Resources.NodeRestraint;
    internal static Bitmap mNodeSupport = resourceLibrary.Properties.Resources.NodeSupport;
    internal static Bitmap mCreateList = resourceLibrary.Properties.Resources.ListCreate;

    internal static Bitmap mBeamAtt = resourceLibrary.Properties.Resources.BeamAttribute;
    internal static Bitmap mBeamRel = resourceLibrary.Properties.Resources.BeamRelease;
    internal static Bitmap mBeamType = resourceLibrary.Properties.Resources.BeamType;

    internal static Bitmap mBake = resourceLibrary.Properties.Resources.BakeStructure;
    internal static Bitmap mTribLoad = resourceLibrary.Properties.Resources.TributoryLoad;
    /// <summary>
    /// Prefix for component names; for example, ggETABS plus LoadAreaTemp gives
    /// ggETABSLoadAreaTemp.
    /// </summary>
    internal static string mPref = "ggETABS";
    internal static string mAbrev = "gg";
    /// <summary>
    /// Sub-category base that components extend; for example, ggETABS plus Loads gives
    /// ggETABSLoads.
    /// </summary>
    internal static string mGHSubCat = "ggETABS";

  }

}
