/*
 * Registers two structure commands that follow the same pattern as the other commands. Each one
 * ignores its document and run mode and returns the Result of a single GGRhinoUtil call, one for
 * building structural elements from curves and points and one for selecting by string. Both names
 * use strCmdPref.
 */
using System;
using Rhino.PlugIns;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input.Custom;
using RhinoCommon = Rhino;
using DALSALIO.Structure;
using Rhino.DocObjects.Tables;
using Rhino.Input;
using Rhino;

///=============generateElementsFromCurvesAndPoints=============
namespace DALSALIO.Structure
{
    public class ssiGenElemsFromCurvesWithIntersections : Rhino.Commands.Command
    {
        public override System.Guid Id
        {
            get
            {
                return new System.Guid("{F885ACFC-B18F-4530-9BA9-1825B4DD0A6E}");
            }

        }
        public override string EnglishName
        {
            get
            {
                // Built from strCmdPref, so changing the prefix renames this command.
                return ggPluginAssembly.strCmdPref + "GenStructure";
            }
        }
        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {
            return GGRhinoUtil.generateElemsFromCurvesAndPoints();
        }
    }


    public class selectString : Rhino.Commands.Command
    {

        public override System.Guid Id
        {
            get
            {
                // Guid parsing ignores case, so this lowercase form is equivalent to the uppercase
                // Ids used elsewhere.
                return new System.Guid("{974cfbc7-b224-41c3-ab08-3a8bd37ce8f7}");
            }

        }
        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "SelectString";
            }  
        }
        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {
            // Returns selectString's Result unchanged.
            return GGRhinoUtil.selectString();
        }
    }
}
