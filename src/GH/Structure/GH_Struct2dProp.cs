/*
 * Goo wrappers for a two-dimensional structural property and for its parameter record. Both are
 * labelled with fixed type names. Copies share the wrapped object instead of duplicating it.
 */
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using DALSALIO.Structure;
using DALSALIO.Structure.Props;
using DALSALIO.Structure.SAP;


namespace DALSALIO.GH.Structure {
    public class GH_Struct2dProp : GH_StructProp {


        public GH_Struct2dProp()
        : base() {
        }

        internal GH_Struct2dProp(Struct2DProp r)
        : base(r) {
        }

        /// <summary>
        /// Only the wrapper is new; the Struct2DProp inside is the same object as the source's.
        /// </summary>
        internal GH_Struct2dProp(GH_Struct2dProp prop)
        : base(prop.Value) {
        }
        public override IGH_Goo Duplicate() {
            return new GH_Struct2dProp(this);
        }
        public override string TypeDescription {
            get { return "Struct2dProp"; }
        }
        public override string TypeName {
            get { return "Struct2dProp"; }
        }
    }
    class GH_Struct2dPropParams : GH_Goo<Struct2DProp.Parameters> {
        public GH_Struct2dPropParams(Struct2DProp.Parameters val) : base(val) { }
        /// <summary>
        /// This wraps the same Parameters value again. It is copied only if Parameters is a value
        /// type.
        /// </summary>
        public override IGH_Goo Duplicate() {
            return new GH_Struct2dPropParams(Value);
        }
        /// <summary>
        /// This reports valid even when Value is null.
        /// </summary>
        public override bool IsValid {
            get { return true; }
        }
        public override string ToString() {
            return "Struct2dPropParams";
        }
        public override string TypeDescription {
            get { return "Struct2dPropParams"; }
        }
        public override string TypeName {
            get { return "Struct2dPropParams"; }
        }
    }
}
