/*
 * Enumerates selectable force units, N to kip, and pressure units, Pa to ksi, in SI and imperial
 * forms.
 */
namespace DALSALIO.Structure
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public enum UNITFORCE
    {
        N, kN, MN, lbf, kip
    }

    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public enum UNITPRESSURE
    {
        Pa, kPa, MPa, GPa, psi, psf, ksi
    }
}
