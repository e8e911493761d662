/*
 * Two six-component value types for element end releases, one holding a bool per component x, y,
 * z, xx, yy, zz and one holding a double per component.
 */
using DALSALIO.Structure.Props;
using Rhino.Geometry;

namespace DALSALIO.Structure.Elements
{
    public struct StructElementRelease
    {
        public bool x;
        public bool y;
        public bool z;
        public bool xx;
        public bool yy;
        public bool zz;
        public StructElementRelease(bool x, bool y, bool z, bool xx, bool yy, bool zz)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.xx = xx;
            this.yy = yy;
            this.zz = zz;
        }
        /// <summary>
        /// Being a struct, plain assignment already copies it; Duplicate gives the same
        /// field-by-field copy as an explicit call.
        /// </summary>
        public StructElementRelease Duplicate()
        {
            return new StructElementRelease(this.x, this.y, this.z, this.xx, this.yy, this.zz);
        }
        /// <summary>
        /// Builds a six-character code in x, y, z, xx, yy, zz order, 1 for true and 0 for false;
        /// releasing only yy and zz gives 000011.
        /// </summary>
        public override string ToString()
        {
            return (x ? "1" : "0") + (y ? "1" : "0") + (z ? "1" : "0") + (xx ? "1" : "0") + (yy ? "1" : "0") + (zz ? "1" : "0");
        }
    }
    public struct StructElementReleaseStiffness
    {
        public double x;
        public double y;
        public double z;
        public double xx;
        public double yy;
        public double zz;
        public StructElementReleaseStiffness(double x, double y, double z, double xx, double yy, double zz)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.xx = xx;
            this.yy = yy;
            this.zz = zz;
        }
        public StructElementReleaseStiffness Duplicate()
        {
            return new StructElementReleaseStiffness(this.x, this.y, this.z, this.xx, this.yy, this.zz);
        }
    }   
}
