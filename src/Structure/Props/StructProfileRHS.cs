/*
 * Perimeter profile contract that adds a single r dimension.
 */
namespace DALSALIO.Structure.Props
{
    public interface IStructRHSProfile : IStructProfileTypPerim, IStructProfileTyp, IStructProfile
    {
        double r { get; }
    }
}
