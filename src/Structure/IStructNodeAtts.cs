/*
 * Settable node attributes: name, restraint flags, support values, colour and an integer
 * constraint axis.
 */
using System.Drawing;

namespace DALSALIO.Structure
{
    public interface IStructNodeAtts
    {
        string Name { get; set; }
        StructNodeRestraint Restraint { get; set; }
        StructNodeSupport SupportStiffness { get; set; }
        Color Color { get; set; }
        int ConstraintAxis { get; set; }
    }
}
