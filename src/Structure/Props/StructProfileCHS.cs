/*
 * Circular profile contracts: one adds d, its subtype also adds t.
 */
namespace DALSALIO.Structure.Props
{
    public interface IStructCHSProfile : IStructCircProfile, IStructProfile
    {
        double t { get; }
    }
    public interface IStructCircProfile : IStructProfile
    {
        double d { get; }
    }
}
