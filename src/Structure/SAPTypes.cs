/*
 * Small model types: the analysis unit enum, a named list of object IDs, and option and result
 * types declared with almost no members. Only StructList carries logic: it copies the IDs it is
 * given and prints them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using DALSALIO.Structure.StructLists;

namespace DALSALIO.Structure
{
    public class SAPModel
    {
        /// <summary>Units of the analysis model, numbered as the CSI API.</summary>
        public enum UNITS
        {
            /// <summary>
            /// Starting at 1 makes each value its position in this list, so lb_in_F is 1, kN_m_C is
            /// 6 and Ton_cm_C is 16.
            /// </summary>
            lb_in_F = 1, lb_ft_F, kip_in_F, kip_ft_F, kN_mm_C, kN_m_C, kgf_mm_C, kgf_m_C, N_mm_C, N_m_C, Ton_mm_C, Ton_m_C, kN_cm_C, kgf_cm_C, N_cm_C, Ton_cm_C
        }
    }
}

namespace DALSALIO.Structure.StructLists
{
    public class SAPListOptions
    {
    }

    /// <summary>A named list (group) of objects of one kind, by their IDs.</summary>
    public class StructList : StructObj, IStructList
    {
        public StructList(StructListType type, string name, List<int> ids)
        {
            Type = type;
            Name = name ?? "";
            // Copies the IDs, so later changes to the caller's list do not reach this one; a null
            // list throws.
            IDs = new List<int>(ids);
        }

        public StructListType Type { get; set; }
        public List<int> IDs { get; private set; }
        /// <summary>
        /// IDs separated by spaces, e.g. 3, 7, 9 gives '3 7 9'; empty when there are no IDs.
        /// </summary>
        public string Def { get { return string.Join(" ", IDs); } }

        public override string ToString()
        {
            return "List " + ID + " " + Name + " " + Type + " (" + Def + ")";
        }
    }
}

namespace DALSALIO.Structure.SAP
{
    public class SAPAutoSelect
    {
        public enum Type { I }
    }

    public class SapSectNonPrismatic
    {
        public enum Variation { Linear }
    }

    public class SAPSolverOptions
    {
        public enum Nature { MODAL }
        public enum Process { INDEPENDENT }
    }

    public enum SAPGeometricNonLinearity { p_Delta }

    public enum SAPHingeUnloading { TO_ZERO_STIFFNESS }

    public class SAPFullLoadApplicationControl
    {
        public enum DOF { UX }
    }

    public class SAPNonLinearSolutionOptions
    {
    }

    public class SAPTargetForceOptions
    {
    }
}

namespace DALSALIO.Structure.Results
{
    public class ResultBaseReaction
    {
    }
}
