/*
 * Wraps structural load directions so they can travel along Grasshopper wires. GH_LoadDir carries
 * a StructLoadDirection, and GH_Load2dDir carries a DIRECTION2d value through GH_SSIEnum.
 */
using System;

using Grasshopper.Kernel;
using Rhino.Geometry;

using Rhino.FileIO;

using Grasshopper.Kernel.Types;
using DALSALIO.Structure;
using DALSALIO.Structure.StructLoads;

using GH_IO;
using GH_IO.Serialization;

namespace DALSALIO.GH.Structure
{
    public class GH_LoadDir : GH_Goo<StructLoadDirection>
    {
        /// <summary>
        /// With no argument, the direction is Z on the global axis.
        /// </summary>
        public GH_LoadDir() : base(new StructLoadDirection
            (AxisReference.GLOBAL, DIRECTION.Z)) { }
        public GH_LoadDir(StructLoadDirection a) : base(a) { }
        public GH_LoadDir(GH_LoadDir a) : base(a.Value) { }

        /// <summary>
        /// Conversion to any other type is refused, so the value only flows into inputs that accept
        /// this goo directly.
        /// </summary>
        public override bool CastTo<T>(ref T target)
        {
            target = default(T);
            return false;
        }

        public override string ToString()
        {
            // Display text is delegated to the wrapped direction's own ToString.
            return Value.ToString();
        }

        public override IGH_Goo Duplicate()
        {
            return new GH_LoadDir(this);
        }

        public override bool IsValid
        {
            get { return true; }
        }

        public override string TypeDescription
        {
            get { return "Structural Load Direction"; }
        }

        public override string TypeName
        {
            get { return "StrLoadDir"; }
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

    /// <summary>
    /// Param Type for StructLoad2dDir
    /// </summary>
    public class GH_Load2dDir : GH_SSIEnum<DIRECTION2d>
    {
        /// <summary>
        /// The parameterless form starts at DIR2_Z, which matches the Z default of the 3D
        /// direction.
        /// </summary>
        public GH_Load2dDir() : base(DIRECTION2d.DIR2_Z) { }
        public GH_Load2dDir(DIRECTION2d v) : base(v) { }
    }
}
