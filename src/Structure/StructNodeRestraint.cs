/*
 * Mutable node support classes: StructNodeRestraint holds a restrained flag per component X to ZZ
 * with two presets, StructNodeSupport a double per component.
 */
using Rhino.Geometry;

namespace DALSALIO.Structure
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
    public class StructNodeRestraint
    {
        /// <summary>
        /// Fields default to false, so a parameterless instance leaves every component free.
        /// </summary>
        public bool X, Y, Z, XX, YY, ZZ;

        public StructNodeRestraint()
        {

        }
        public StructNodeRestraint(bool X, bool Y, bool Z, bool XX, bool YY, bool ZZ)
        {
            this.X = X; this.Y = Y; this.Z = Z;
            this.XX = XX; this.YY = YY; this.ZZ = ZZ;
        }
        /// <summary>
        /// Being a class, assignment shares one instance; Duplicate gives a separate one whose
        /// flags change independently.
        /// </summary>
        public StructNodeRestraint Duplicate()
        {
            return new StructNodeRestraint(X, Y, Z, XX, YY, ZZ);
        }
        /// <summary>
        /// Pin restrains X, Y and Z and leaves XX, YY and ZZ free; Encastre restrains all six.
        /// </summary>
        public static StructNodeRestraint Pin()
        {
            return new StructNodeRestraint(true, true, true, false, false, false);
        }
        public static StructNodeRestraint Encastre()
        {
            return new StructNodeRestraint(true, true, true, true, true, true);
        }
        /// <summary>
        /// Writes R for restrained and F for free in X to ZZ order; Pin() prints RRRFFF.
        /// </summary>
        public override string ToString()
        {
            return (this.X ? "R" : "F") + (this.Y ? "R" : "F") + (this.Z ? "R" : "F") +
                (this.XX ? "R" : "F") + (this.YY ? "R" : "F") + (this.ZZ ? "R" : "F");

        }
    }

    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
    public class StructNodeSupport
    {
        /// <summary>
        /// All six stay 0 when the parameterless constructor is used.
        /// </summary>
        public double X, Y, Z, XX, YY, ZZ;

        public StructNodeSupport()
        {
        }

        public StructNodeSupport(double X, double Y, double Z, double XX, double YY, double ZZ)
        {
            this.X = X; this.Y = Y; this.Z = Z;
            this.XX = XX; this.YY = YY; this.ZZ = ZZ;
        }

        public StructNodeSupport Duplicate()
        {
            return new StructNodeSupport(X, Y, Z, XX, YY, ZZ);
        }
    }
}
