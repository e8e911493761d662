/*
 * Names the two local axes, y and z, available for orienting an element.
 */
namespace DALSALIO.Structure.Elements
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public enum ORIENTLOCALAXIS
    {
        y, z
    }
}
