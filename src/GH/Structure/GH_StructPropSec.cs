/*
 * Goo wrappers for section properties and their parameter record, plus enum goo for area units and
 * insertion points. GH_StructPropSec casts only to its own type. It also implements IConvertible,
 * so the property's ID can be read as a number: the integer and double conversions return the ID.
 * A few conversions return fixed values, and the rest throw.
 */
using System;
using System.Windows.Forms;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using static Units;
using DALSALIO.Structure;
using DALSALIO.Structure.Props;
using DALSALIO.Structure.SAP;

namespace DALSALIO.GH.Structure {
    class GH_StructPropSecParams : GH_Goo<StructPropSec.Parameters> {
        public GH_StructPropSecParams(StructPropSec.Parameters val) : base(val) { }
        public override IGH_Goo Duplicate() {
            return new GH_StructPropSecParams(Value);
        }
        public override bool IsValid {
            get { return true; }
        }
        public override string ToString() {
            return "StructPropSecParams";
        }
        public override string TypeDescription {
            get { return "StructPropSecParams"; }
        }
        public override string TypeName {
            get { return "StructPropSecParams"; }
        }
    }
    class GH_StructPropSec : GH_StructProp,IConvertible {
        internal GH_StructPropSec(StructPropSec prop) : base(prop) { }
        /// <summary>
        /// Value is set to null after the base constructor, so the wrapper starts empty.
        /// </summary>
        public GH_StructPropSec() : base() { Value = null; }
        /// <summary>
        /// The copy shares r's StructPropSec.
        /// </summary>
        internal GH_StructPropSec(GH_StructPropSec r) : base(r.Value) { Value = r.Value; }
        public override IGH_Goo Duplicate() {
            return new GH_StructPropSec(this);
        }
        public override string TypeDescription {
            get { return "Structural Section Property"; }
        }
        public override string TypeName {
            get { return "StructPropSec"; }
        }

        /// <summary>
        /// Same layout as the base class, but under the key "SectionProp".
        /// </summary>
        public override bool Write(GH_IWriter writer) {
            GH_IWriter child = writer.CreateChunk("ReferenceData");
            child.SetString("SectionProp", ToString());
            return true;
        }
        /// <summary>
        /// The test is type equality, not IsAssignableFrom, so T = object or GH_StructProp fails. A
        /// GH_StructPropSecCable still succeeds for T = GH_StructPropSec, returning this same
        /// instance. On failure, target is left unchanged.
        /// </summary>
        public override bool CastTo<T>(ref T target) {
            if (typeof(T) == typeof(GH_StructPropSec)) {
                object objT = this;
                target = (T)objT;
                return true;
            }
            return false;
        }

        TypeCode IConvertible.GetTypeCode() {
            // Int32 is reported because the ID is the value the numeric conversions carry.
            return TypeCode.Int32;
        }

        /// <summary>
        /// This and the next three conversions return fixed results that do not depend on Value.
        /// ToDateTime returns the current time.
        /// </summary>
        bool IConvertible.ToBoolean(IFormatProvider provider) {
            return false;
        }

        byte IConvertible.ToByte(IFormatProvider provider) {
            return 0;
        }

        char IConvertible.ToChar(IFormatProvider provider) {
            return 'a';
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider) {
            return DateTime.Now;
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        double IConvertible.ToDouble(IFormatProvider provider) {
            // ID conversions read Value without a check, so Value must be set.
            return this.Value.ID;
        }

        short IConvertible.ToInt16(IFormatProvider provider) {
            // The ID is truncated to 16 bits; 70000 becomes 4464 in an unchecked context.
            return (short)this.Value.ID;
        }

        int IConvertible.ToInt32(IFormatProvider provider) {
            return this.Value.ID;
        }

        long IConvertible.ToInt64(IFormatProvider provider) {
            return this.Value.ID;
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider) {
            // Every conversion from here on throws InvalidCastException, including ToString with a
            // provider. The override without a provider still works.
            throw new InvalidCastException();
        }

        float IConvertible.ToSingle(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        string IConvertible.ToString(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider) {
            throw new InvalidCastException();
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        uint IConvertible.ToUInt32(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider) {
            throw new InvalidCastException();
        }
    }
    /// <summary>
    /// Only a constructor is added. Casts to GH_StructPropSecCable fail, because the inherited
    /// CastTo tests for GH_StructPropSec exactly.
    /// </summary>
    class GH_StructPropSecCable : GH_StructPropSec {
        internal GH_StructPropSecCable(StructPropSec sp) : base(sp) { }
    }
    public class GH_AreaUnit :GH_SSIEnum<Units.Area>
    {
        public GH_AreaUnit() : base(Area.ft2) { }
        public GH_AreaUnit(Area a) : base(a) { }
    }
    public class GH_StructPropInsertPoint :GH_SSIEnum<DALSALIO.Structure.SAP.SAPSect.Cardinal>
    {
        /// <summary>
        /// The same member is preselected by ggParamInsertPoint's menu when it holds no single
        /// value.
        /// </summary>
        public GH_StructPropInsertPoint() : base(SAPSect.Cardinal.MC_MC) { }
        public GH_StructPropInsertPoint(DALSALIO.Structure.SAP.SAPSect.Cardinal a) : base(a) { }
    }
}
