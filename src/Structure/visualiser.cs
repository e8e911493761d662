/*
 * Five display commands that label names, nodes, elements and element orientations, and show
 * contour connectivity. Each RunCommand is a single call into GGRhinoUtil whose Result is returned
 * unchanged. The document and run mode Rhino passes in are never forwarded, so whatever model
 * these commands act on comes from GGRhinoUtil, not from the doc parameter. Every name uses
 * strCmdPref, so they are renamed together with the plug-in's other commands.
 */
using System;
using Rhino;
using Rhino.Commands;
using DALSALIO.Structure;
using Rhino.Geometry;

namespace DALSALIO.Structure
{
    ///=============labelling of structural and structural properties=============
    /// <summary>
    /// Labels name of elements
    /// </summary>
    public class SSILabelNamesCommand : Rhino.Commands.Command
    {
        public override Guid Id
        {
            // Fixed Id that Rhino uses to identify the command; keep it unique and stable.
            get {  return new Guid("{51A3062B-9CD7-4202-A64C-4283D44A0258}"); }
        }

        public override string EnglishName
        {
            get { return  ggPluginAssembly.strCmdPref+"LabelNames"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {  
            // visNames's Result is returned as it is.
            return GGRhinoUtil.visNames();
        }
    }

    /// <summary>
    /// Label node, displays nodes if not already
    /// </summary>
    public class SSILabelNodesCommand : Rhino.Commands.Command
    {
        public override Guid Id
        {
            get { return new Guid("{37E3C87E-EA01-41ec-95A3-B8A6426231A5}"); }
        }

        public override string EnglishName
        {
            get { return ggPluginAssembly.strCmdPref+"LabelNodes"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {  
            // Per the class summary, this is also meant to display the nodes when they are not
            // shown yet; that behavior lives in visNodes.
            return GGRhinoUtil.visNodes();
        }
    }

    /// <summary>
    /// label elements, display elements if needed
    /// </summary>
    public class SSIGSALabelElemsCommand : Rhino.Commands.Command
    {
        public override Guid Id
        {
            get { return new Guid("{09064B21-1659-42a0-9AB5-C1BCB6F10971}"); }
        }
        public override string EnglishName
        {
            get { return ggPluginAssembly.strCmdPref + "LabelElems"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // visElems's Result is returned unchanged.
            return GGRhinoUtil.visElems();
        }
    }

    /// <summary>
    /// label and display orientation nodes
    /// </summary>
    public class SSIGSAElemOrientCommand : Rhino.Commands.Command
    {
        public override Guid Id
        {
            get { return new Guid("{B603176B-ADAD-4362-B662-124ADD9DDD5D}"); }
        }
        public override string EnglishName
        {
            get { return ggPluginAssembly.strCmdPref + "LabelElemOrientations"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)

        {
            // visElemOrients's Result is returned unchanged.
            return GGRhinoUtil.visElemOrients();
        }
    }

    /// <summary>
    /// joins elements
    /// </summary>
    public class SSIGSAContourConnectivity : Rhino.Commands.Command
    {
        public override Guid Id
        {
            get { return new Guid("{48ED3AB4-0D83-4b1c-BD60-5865CD799A99}"); }
        }
        public override string EnglishName
        {
            get { return ggPluginAssembly.strCmdPref + "ContourConnectivity"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // visContourConnectivity's Result is returned unchanged.
            return GGRhinoUtil.visContourConnectivity();
        }
    }
}
