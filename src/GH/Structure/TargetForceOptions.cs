/*
 * Lets a SAPTargetForceOptions value travel along Grasshopper wires as goo; with no argument it
 * wraps a newly constructed options object.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;

using Rhino.FileIO;

using Grasshopper.Kernel.Types;

using GH_IO;
using GH_IO.Serialization;

using System.Windows.Forms;
using Grasshopper.GUI;

namespace DALSALIO.GH.Structure
{
    public class GH_TargetForceOptions : GH_Goo<DALSALIO.Structure.SAP.SAPTargetForceOptions>
    {
        public GH_TargetForceOptions() : base(new DALSALIO.Structure.SAP.SAPTargetForceOptions()) { }
        public GH_TargetForceOptions(DALSALIO.Structure.SAP.SAPTargetForceOptions a) : base(a) { }
        public GH_TargetForceOptions(GH_TargetForceOptions a) : base(a.Value) { }

        /// <summary>
        /// Every conversion is refused, so only inputs that expect this goo will accept it.
        /// </summary>
        public override bool CastTo<T>(ref T target)
        {
            target = default(T);
            return false;
        }

        public override string ToString()
        {
            // Display text is delegated to the options object's own ToString.
            return Value.ToString();
        }

        public override IGH_Goo Duplicate()
        {
            // Duplicate goes through the copy constructor, which wraps the source's Value.
            return new GH_TargetForceOptions(this);
        }

        public override bool IsValid
        {
            get { return true; }
        }

        public override string TypeDescription
        {
            get { return "Target Force Options"; }
        }

        public override string TypeName
        {
            get { return "TargetForceOpt"; }
        }

        public override bool Read(GH_IReader reader)
        {
            return false;
        }

        public override bool Write(GH_IWriter writer)
        {
            return true;
        }
    }
}
