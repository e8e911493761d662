/*
 * Dimensioned profile contracts: one adds h and b, the other further adds tw and tf.
 */
namespace DALSALIO.Structure.Props
{
    public interface IStructProfileTypPerim : IStructProfileTyp, IStructProfile
    {
        double tw { get; }
        double tf { get; }
    }
    public interface IStructProfileTyp : IStructProfile
    {
        double h { get; }
        double b { get; }
    }
}
