/*
 * Generic goo for the unit enums, with one small subclass per enum that fixes the default member.
 * The goo's type name, type description and storage key are all the enum type's name. It is saved
 * as the member's name string and parsed back on read.
 */
using System;
using System.Text;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using static Units;
using resourceLibrary;
namespace DALSALIO.GH.Structure {
    public abstract class GH_SSIEnum<T> :GH_Goo<T> {
        protected string mName = "unknown";
        /// <summary>
        /// The type name is fixed here for every subclass. GH_Stress and GH_Pressure both get
        /// "Stress", so they write the same chunk name.
        /// </summary>
        public GH_SSIEnum(T t) : base(t) { mName = typeof(T).Name; }
        public override string ToString() {
            return Value.ToString();
        }
        public override IGH_Goo Duplicate() {
            // The same instance is returned, not a copy.
            return this;
        }
        public override bool IsValid {
            get {
                return true;
            }
        }
        public override string TypeDescription {
            get { return mName; }
        }
        public override string TypeName {
            get { return mName; }
        }
        /// <summary>
        /// A missing chunk leaves the constructor's default value in place. A name that no longer
        /// parses also leaves it, because the exception is swallowed. Either way true is returned.
        /// </summary>
        public override bool Read(GH_IReader reader) {
            GH_IReader chunk = reader.FindChunk(mName);
            try{
                if (chunk != null) {
                   Value = (T)Enum.Parse(typeof(T), chunk.GetString(mName));
                }
            }catch (Exception) { }
            return true;
        }
        /// <summary>
        /// Writes one chunk and one key, both named after the enum type, e.g. "Mass" with value
        /// "kg".
        /// </summary>
        public override bool Write(GH_IWriter writer) {
            GH_IWriter chunk = writer.CreateChunk(mName);
            chunk.SetString(mName, Value.ToString());
            return true;
        }
    }

    public class GH_ForcePerLength : GH_SSIEnum<ForcePerLength> {
        public GH_ForcePerLength() : base(ForcePerLength.kipFT) { }
        public GH_ForcePerLength(ForcePerLength a) : base(a) { }
    }
    public class GH_Stress : GH_SSIEnum<Stress> {
        public GH_Stress() : base(Stress.kipIN2) { }
        public GH_Stress(Stress a) : base(a) { }
    }
    /// <summary>
    /// Same enum and default as GH_Stress, differing only in the wrapper type the parameters use.
    /// </summary>
    public class GH_Pressure :GH_SSIEnum<Stress>
    {
        public GH_Pressure() : base(Stress.kipIN2) { }
        public GH_Pressure(Stress a) : base(a) { }
    } 
    public class GH_ForceUnit :GH_SSIEnum<Force>
    {
        public GH_ForceUnit() : base(Force.kip) { }
        public GH_ForceUnit(Force a) : base(a) { }
    }
    public class GH_MomentUnit : GH_SSIEnum<Moment> {
        public GH_MomentUnit() : base(Moment.kip_in) { }
        public GH_MomentUnit(Moment a) : base(a) { }
    }
    public class GH_MassUnit :GH_SSIEnum<Mass>
    {
        public GH_MassUnit() : base(Mass.kg) { }
        public GH_MassUnit(Mass a) : base(a) { }
    }
}
