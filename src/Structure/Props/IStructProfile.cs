/*
 * Defines insertion points for placing a section, and the base profile contract returning a face
 * Brep and a profile curve for a given tolerance.
 */
using Rhino.Geometry;

namespace DALSALIO.Structure.Props
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public enum InsertPoint
    {
        DEFAULT, CENTROID, TOPLEFT, TOPMID, TOPRIGHT, MIDLEFT, MID, MIDRIGHT, BOTLEFT, BOTMID, BOTRIGHT
    }
    public interface IStructProfile
    {
        Brep Face(double tol, InsertPoint IP, bool fillets);
        Curve Profile(double tol, InsertPoint IP, bool fillets);
    }
}
