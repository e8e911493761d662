/*
 * Perimeter profile contract that adds r and er dimensions.
 */
namespace DALSALIO.Structure.Props
{
    public interface IStructTypFillet : IStructProfileTypPerim, IStructProfileTyp, IStructProfile
    {
        double r { get; }
        double er { get; }
    }
}
