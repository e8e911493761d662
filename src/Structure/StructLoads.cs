using System.Collections.Generic;
using Rhino.Geometry;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.Structure
{
    public enum DIRECTION
    {
        X, Y, Z, PROJ_GLOBAL_X, PROJ_GLOBAL_Y, PROJ_GLOBAL_Z, GRAVITY, PT, insertionPoint
    }

    public enum CARTAXIS
    {
        X, Y, Z, PROJ_GLOBAL_X, PROJ_GLOBAL_Y, PROJ_GLOBAL_Z
    }
}

namespace DALSALIO.Structure.StructLoads
{
    public enum AxisReference { GLOBAL, LOCAL }

    public enum DIRECTION2d { DIR2_X, DIR2_Y, DIR2_Z }

    public class StructLoadDirection
    {
        public StructLoadDirection(AxisReference axis, DIRECTION direction)
        {
            Axis = axis;
            Direction = direction;
        }

        public AxisReference Axis { get; set; }
        public DIRECTION Direction { get; set; }

        /// <summary>
        /// For example, "GLOBAL GRAVITY".
        /// </summary>
        public override string ToString()
        {
            return Axis + " " + Direction;
        }
    }

    /// <summary>A load pattern, analysis case or combination.</summary>
    public class StructLoadAggregate : StructObj
    {
        public string Notes { get; set; }
    }

    public class StructAnalysisCase : StructLoadAggregate
    {
    }

    public class StructLoadCase : StructAnalysisCase
    {
        public enum TYPE { DEAD, LIVE, WIND, SNOW, SEISMIC, TEMPERATURE, OTHER }
    }

    public class StructLoadCaseCombination : StructLoadAggregate
    {
        public enum Type { ADD, ENVELOPE, ADDITIVE, SRSS, RANGE }

        /// <summary>
        /// Both lists are created here and have private setters, so they are never null; they are
        /// filled in place.
        /// </summary>
        public StructLoadCaseCombination()
        {
            Cases = new List<KeyValuePair<StructAnalysisCase, double>>();
            Combos = new List<KeyValuePair<StructLoadCaseCombination, double>>();
        }

        public Type ComboType { get; set; }
        /// <summary>
        /// Each case comes with its factor; Combos nests whole combinations, each with a factor of
        /// its own.
        /// </summary>
        public List<KeyValuePair<StructAnalysisCase, double>> Cases { get; private set; }
        public List<KeyValuePair<StructLoadCaseCombination, double>> Combos { get; private set; }

        public override string ToString()
        {
            return "Combination " + ID + " " + Name + " " + ComboType;
        }
    }

    public interface IStructPointLoad
    {
        int Node { get; }
    }

    public interface IStructDistributedLoad
    {
        int Element { get; }
    }

    /// <summary>A load of a load pattern on one node, frame or area (by ID). SI values.</summary>
    public abstract class StructLoad : StructObj
    {
        /// <summary>
        /// The setters are internal, so only code in this assembly, such as allocateLoad, sets Case
        /// and Target.
        /// </summary>
        public StructLoadCase Case { get; internal set; }
        /// <summary>
        /// Target is a node, frame or area ID, depending on the load's class; Node and Element
        /// below just return it.
        /// </summary>
        public int Target { get; internal set; }

        public override string ToString()
        {
            // A load with no case prints an empty case name instead of failing.
            return GetType().Name + " " + ID + " on " + Target + " " + (Case != null ? Case.Name : "");
        }
    }

    /// <summary>A force (N) and moment (N m) on a node.</summary>
    public class StructLoadNode : StructLoad, IStructPointLoad
    {
        public Vector3d Force { get; internal set; }
        public Vector3d Moment { get; internal set; }
        public int Node { get { return Target; } }

        public override string ToString()
        {
            // Only the force is printed; the moment is left out of the text.
            return base.ToString() + " F=" + Force;
        }
    }

    /// <summary>A displacement (m) of a node.</summary>
    public class StructLoadNodeDisp : StructLoad, IStructPointLoad
    {
        public Vector3d Displacement { get; internal set; }
        public int Node { get { return Target; } }
    }

    public abstract class StructLoadFrame : StructLoad, IStructDistributedLoad
    {
        public AxisReference Axis { get; internal set; }
        public DIRECTION Direction { get; internal set; }
        public bool Projected { get; internal set; }
        public int Element { get { return Target; } }
    }

    /// <summary>A uniform load (N/m) along a frame.</summary>
    public class StructLoadBeamUDL : StructLoadFrame
    {
        public double Value { get; internal set; }

        public override string ToString()
        {
            return base.ToString() + " " + E2K.num(Value) + " N/m";
        }
    }

    /// <summary>A load (N/m) from Pos1 to Pos2, varying linearly; a negative position is a proportion of the length, a positive one metres.</summary>
    public class StructLoadBeamPatch : StructLoadFrame
    {
        /// <summary>
        /// For example, Pos1 of -0.25 means a quarter of the frame's length, while Pos1 of 3 means
        /// 3 m.
        /// </summary>
        public double Pos1 { get; internal set; }
        public double Value1 { get; internal set; }
        public double Pos2 { get; internal set; }
        public double Value2 { get; internal set; }
    }

    /// <summary>A temperature load on a frame, in the bake's temperature unit.</summary>
    public class StructLoadBeamTemp : StructLoad, IStructDistributedLoad
    {
        /// <summary>UNIFORM: a constant temperature change; L: a gradient across the local axis 2.</summary>
        public enum TYPE { UNIFORM, L }

        public TYPE Type { get; internal set; }
        public double Value { get; internal set; }
        public int Element { get { return Target; } }
    }

    /// <summary>A uniform pressure (Pa) on an area.</summary>
    public class StructLoadAreaUniform : StructLoad
    {
        public AxisReference Axis { get; internal set; }
        public CARTAXIS Direction { get; internal set; }
        public bool Projected { get; internal set; }
        /// <summary>
        /// Target is an area ID; this class does not implement IStructDistributedLoad, whose
        /// Element is for frames.
        /// </summary>
        public double Value { get; internal set; }
    }

    /// <summary>A temperature load on an area, in the bake's temperature unit; a gradient when Gradient.</summary>
    public class StructLoadAreaTemp : StructLoad
    {
        public bool Gradient { get; internal set; }
        public double Value { get; internal set; }
    }
}

namespace DALSALIO.Structure.SAP
{
    /// <summary>A load pattern, with its type (numbered as the CSI API) and self-weight multiplier.</summary>
    public class SAPLoadPattern : StructLoadCase
    {
        public enum LOADTYPE
        {
            /// <summary>
            /// The numbers start at 1 and follow this order, as the CSI API expects; do not
            /// reorder.
            /// </summary>
            DEAD = 1, SUPERDEAD, LIVE, REDUCELIVE, QUAKE, WIND, SNOW, OTHER, MOVE, TEMPERATURE, ROOFLIVE, NOTIONAL, USER
        }

        public SAPLoadPattern(int id, string name, LOADTYPE type, double selfWeightMultiplier)
        {
            ID = id;
            // A null name is stored as an empty string.
            Name = name ?? "";
            Type = type;
            SelfWeight = selfWeightMultiplier;
        }

        public LOADTYPE Type { get; set; }
        public double SelfWeight { get; set; }

        public override string ToString()
        {
            return "Load Pattern " + ID + " " + Name + " " + Type;
        }
    }

    public class SAPLoadCase : StructAnalysisCase
    {
    }

    public class SAPLoadCaseNonLinear : SAPLoadCase
    {
    }

    public enum AreaFace { Bottom, Top }
}
