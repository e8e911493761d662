/*
 * Six-component value type holding x, y, z, xx, yy and zz doubles, with a constructor setting all
 * six and a copy method.
 */
namespace DALSALIO.Structure
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public struct StructAction
    {
        public double x;
        public double y;
        public double z;
        public double xx;
        public double yy;
        public double zz;


        public StructAction(double x, double y, double z, double xx, double yy, double zz)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.xx = xx;
            this.yy = yy;
            this.zz = zz;
        }
        /// <summary>
        /// Returns a separate copy; as a struct it is also copied by plain assignment.
        /// </summary>
        public StructAction Duplicate()
        {
            return new StructAction(x, y, z, xx, yy, zz);
        }
    }
}
