/*
 * Base goo for objects of the structural model. GH_StructObj exposes the object's ID through
 * integer casts and writes only its text form. Read reports failure. GH_StructProp adds nothing
 * but constructors, so property wrappers can share this behaviour.
 */
using System;
using System.Windows.Forms;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DALSALIO.Forms;
using DALSALIO.Structure;
using System.Runtime.CompilerServices;
using static Units;
using resourceLibrary;


namespace DALSALIO.GH.Structure {
    public class GH_StructObj :Grasshopper.Kernel.Types.GH_Goo<StructObj> , IGH_Goo {
        public GH_StructObj()
        : base() {
            Value = null;
        }

        internal GH_StructObj(StructObj obj)
        : base(obj) {
            Value = obj;
        }
        /// <summary>
        /// The copy shares r's StructObj rather than duplicating it.
        /// </summary>
        internal GH_StructObj(GH_StructObj r)
        : base(r.Value) {
            Value = r.Value;
        }

        /// <summary>
        /// Tried in order: GH_Integer, Int16, Int32, Int64. Because of IsAssignableFrom, T = object
        /// takes the first branch and gets a GH_Integer. Value must not be null here, since every
        /// successful branch reads Value.ID.
        /// </summary>
        public override bool CastTo<T>(ref T target) {
            if (typeof(T).IsAssignableFrom(typeof(GH_Integer))) {
                object objT = new GH_Integer(Value.ID);
                target = (T)objT;
                return true;
            } else if (typeof(T).IsAssignableFrom(typeof(Int16))) {
                // In the default unchecked context, an ID above 32767 wraps around; 40000 becomes
                // -25536.
                object objT = (short)Value.ID;
                target = (T)objT;
                return true;
            } else if (typeof(T).IsAssignableFrom(typeof(Int32))) {
                object objT = Value.ID;
                target = (T)objT;
                return true;
            } else if (typeof(T).IsAssignableFrom(typeof(Int64))) {
                object objT = (long)Value.ID;
                target = (T)objT;
                return true;
            } else {
                target = default(T);
                return false;
            }
        }
        public override string ToString() {
            // A null Value shows as an empty string instead of throwing.
            return ((Value != null) ? (Value.ToString()) : ("")); ;
        }
        public override IGH_Goo Duplicate() {
            return new GH_StructObj(this); ;
        }

        public override bool IsValid {
            get {
                if (Value != null) {
                    return true;
                } else {
                    return false;
                }
            }
        }
        public override string TypeDescription {
            get { return "Structural Object"; }
        }
        public override string TypeName {
            get { return "StrObj"; }
        }
        public override bool Read(GH_IO.Serialization.GH_IReader reader) {
            // Nothing is read back; false reports the failure.
            return false;
        }
        public override bool Write(GH_IO.Serialization.GH_IWriter writer) {
            // Stores the ToString text under "SectionObj". For a null Value that text is empty.
            GH_IO.Serialization.GH_IWriter child = writer.CreateChunk("ReferenceData");
            child.SetString("SectionObj", ToString());
            return true;
        }
    }
    public class GH_StructProp :GH_StructObj {
        internal GH_StructProp(StructObj o)
            : base(o) {
        }
        internal GH_StructProp()
            : base() {
        }
    }
}
