/*
 * Settable beam attributes: a name, a group number, releases and offsets at ends A and B, a colour
 * and a dummy flag.
 */
using System.Drawing;


namespace DALSALIO.Structure.Elements
{
    public interface IStructBeamAtts
    {
        string Name { get; set; }
        int Group { get; set; }
        StructElementRelease ReleaseA { get; set; }
        StructElementRelease ReleaseB { get; set; }
        Rhino.Geometry.Vector3d OffsetA { get; set; }
        Rhino.Geometry.Vector3d OffsetB { get; set; }
        Color Color { get; set; }
        bool Dummy { get; set; }
    }
}
