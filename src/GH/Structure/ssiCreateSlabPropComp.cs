/*
 * Builds a 2D shell property for slabs from a name, a thickness, a material, a shell type and an
 * optional colour, registers it through allocate2dProp and outputs it wrapped. The IDs that
 * allocate2dProp returns are kept in mExistData and freed with release2dProp in ClearData, so each
 * recompute releases the properties from the previous solve.
 */
using System;
using System.Linq;

using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;

using Rhino.Geometry;

using Grasshopper;
using DALSALIO.DALSALIORhino;
using DALSALIO.Structure.SAP;
using System.Drawing;
using DALSALIO.Structure.Props;
using System.Windows.Forms;

namespace DALSALIO.GH.Structure
{
    public class ssiCreateSlabProp : ggGHCompStructureAttribute
    {
        public ssiCreateSlabProp()
            : base(ggGH.mPref + "Create Slab Prop", "ggSP", "Create Slab Prop")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.quinary; }
        }


        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; i++)
            {
                // 2D properties are freed with release2dProp rather than the section release used
                // by the frame components.
                ggGHUtil.release2dProp(mExistData[i]);      
            }
            mExistData.Clear();
            base.ClearData();
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.Register_StringParam("Name", "N", "Name of 2D Property");
            pManager.Register_DoubleParam("Thickness", "t", "Thickness of 2D Property");
            pManager.AddGenericParameter("Material", "M", "Material", GH_ParamAccess.item);
            String[] shellTypeDesc = Enum.GetNames(typeof(ShellType));
            // The description and the value list are both built from the ShellType names, so
            // changing the enum's members changes what the user sees.
            pManager.Register_IntegerParam("Shell Type", "T", String.Concat("Shell Type ", ggGHBasic.summarizeEnum(shellTypeDesc, (int)ShellType.ShellThin)), GH_ParamAccess.item, 2);
            ggGHBasic.setIntParameterWithEnum(pManager[3] as Param_Integer, shellTypeDesc, (int)ShellType.ShellThin);            
            pManager.AddGenericParameter("Color", "C", "Color", GH_ParamAccess.item);
            pManager[4].Optional = true;
        }
                
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("SlabProperty", "P", "SlabProperty");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_String strName = null;
            // Name, thickness and material are all required; if any of them is missing, the solve
            // ends with no output.
            if (!DA.GetData(0, ref strName))
                return;

            double Th = 0;
            if (!DA.GetData(1, ref Th))
                return;

            GH_StructMaterial goomat = null;
            // The value is read straight into a GH_StructMaterial, so wired data that does not
            // convert makes GetData return false and ends the solve.
            if (!DA.GetData(2, ref goomat))
                return;
                        
            ShellType pType = ShellType.Shell;
            int iPType = 2;
            if (DA.GetData(3, ref iPType))
            {
                try
                {
                    // Undefined integers are ignored: an input of 99, if it is not a ShellType
                    // value, leaves pType at ShellType.Shell, as does an unread input.
                    if (Enum.IsDefined(typeof(ShellType), iPType)) pType = (ShellType)iPType;
                }
                catch (Exception)
                {
                    //oops bad wall type
                }
            }

            Color pColor = System.Drawing.Color.Empty;
            // An unwired colour stays Color.Empty.
            DA.GetData(4, ref pColor);

            // The thickness is scaled from CAD units; with a factor of 0.001, an input of 200
            // becomes 0.2, and that same value fills both thickness arguments.
            double th = Th * GGRhino.mScaleFromCAD;
            SapShell s = new SapShell(strName.Value, pType, false, goomat.Value, 0, th, th, pColor, null);
            // The area type is set to Shell after construction, whatever the constructor chose.
            s.mAreaType = SapShell.AreaType.Shell;

            // Storing the returned ID is what lets ClearData free this property later.
            mExistData.Add(ggGHUtil.allocate2dProp(s,1));           

            // The output wraps the same SapShell instance that was registered.
            GH_Struct2dProp pout = new GH_Struct2dProp(s);

            DA.SetData(0,pout);
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{A67D6A11-C1A0-40AC-AD3C-8528ED806B67}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return DALSALIO.Properties.Resources.acSlab; }
        }
    }
}
