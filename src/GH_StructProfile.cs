/*
 * Wraps an IStructProfile as Grasshopper geometry data. The constructor builds and caches a face
 * Brep, a shaded mesh made from that Brep, and a profile curve, all centred on the centroid at the
 * active Rhino document's absolute tolerance. Bounding boxes, casts and viewport drawing all use
 * these cached objects, preferring the Brep and falling back to the curve. Transforming, morphing,
 * loading, reading, writing and baking do nothing here: each just returns a fixed value.
 */
using System;
using System.Drawing;
using DALSALIO.Structure.Props;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino;
using Rhino.Geometry;
using Rhino.DocObjects;
 
namespace DALSALIO {
    public class GH_StructProfile : GH_GeometricGoo<IStructProfile>, IGH_BakeAwareData, IGH_PreviewData {

        public Curve mCurve;
        public Brep mBrep;
        public Mesh mMesh;

        public GH_StructProfile() { }

        public GH_StructProfile(IStructProfile v):base(v) {

            // RhinoDoc.ActiveDoc must be non-null here, since both geometry calls read its
            // tolerance.
            mBrep = v.Face(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, InsertPoint.CENTROID, true);
            if (mBrep != null) {
                // Mesh.CreateFromBrep returns an array of meshes, and only its first element is
                // kept for shaded preview.
                mMesh = Mesh.CreateFromBrep(mBrep, MeshingParameters.Minimal)[0]; 
            }
            
            mCurve = v.Profile(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, InsertPoint.CENTROID, true);
            

        }

        /// <summary>
        /// This does not copy the cached geometry; it rebuilds the Brep, mesh and curve from the
        /// same Value.
        /// </summary>
        public GH_StructProfile(GH_StructProfile v):this(v.Value) {  }

        public override BoundingBox GetBoundingBox(Transform xform) {
            if (mBrep != null) {
                // An invalid transform, such as the Transform.Unset that Boundingbox passes,
                // returns the quick box of the cached Brep unchanged.
                if (!xform.IsValid) return mBrep.GetBoundingBox(false);
                // The Brep is duplicated before transforming so the cached geometry is left
                // untouched, and the accurate box is then taken.
                Brep outbrep = mBrep.DuplicateBrep();
                outbrep.Transform(xform);
                return outbrep.GetBoundingBox(true);
            }
            else if(mCurve != null) {
                if (!xform.IsValid) return mCurve.GetBoundingBox(false);
                Curve outcurve = mCurve.DuplicateCurve();
                outcurve.Transform(xform);
                return outcurve.GetBoundingBox(true);
            }
            // Unset is returned when neither a Brep nor a curve was produced.
            return BoundingBox.Unset;
        }

        public override IGH_GeometricGoo DuplicateGeometry() {
            return new GH_StructProfile(this);
        }

        public override IGH_GeometricGoo Transform(Transform xform) { return null; }
        public override IGH_GeometricGoo Morph(SpaceMorph xMorph) { return null; }

        public override bool LoadGeometry() { return false; }
        public override bool LoadGeometry(RhinoDoc doc) { return false; }

        public BoundingBox CalculateBoundingBox() {
            return Boundingbox;
        }

        public override BoundingBox Boundingbox {
            get { return GetBoundingBox(Rhino.Geometry.Transform.Unset); }
        }

        public override bool IsGeometryLoaded { get { return true; } }

        public override bool IsReferencedGeometry { get { return false; } }

        public override Guid ReferenceID { get { return Guid.Empty; } set { } }

        public override bool CastFrom(object source) { return false; }

        public override bool CastTo<T>(ref T target) {
            if (mBrep != null) {
                // The Brep is tested before the curve, and the test asks whether T can hold the
                // library type. A broad target such as object therefore receives a GH_Brep
                // whenever a Brep exists.
                if (typeof(T).IsAssignableFrom(GH_TypeLib.t_gh_brep)) {
                    // A duplicate is handed out so the caller's edits never reach the cached Brep.
                    object brep = new GH_Brep(mBrep.DuplicateBrep());
                    target = (T)brep;
                    return true;
                } else if (typeof(T).IsAssignableFrom(GH_TypeLib.t_rc_brep)) {
                    object brep = mBrep.DuplicateBrep();
                    target = (T)brep;
                    return true;
                }
            }
            if (mCurve != null) {
                if (typeof(T).IsAssignableFrom(GH_TypeLib.t_gh_curve)) {
                    object curve = new GH_Curve(mCurve.DuplicateCurve());
                    target = (T)curve;
                    return true;
                } else if (typeof(T).IsAssignableFrom(GH_TypeLib.t_rc_curve)) {
                    object curve = mCurve.DuplicateCurve();
                    target = (T)curve;
                    return true;
                }
            }
            // When no type matches, or no geometry exists, the target is reset and the cast
            // reports failure.
            target = default(T);
            return false;
        }

        public override IGH_Goo Duplicate() { return new GH_StructProfile(this); }

        public override bool IsValid { get { return true; } }
        /// <summary>
        /// The type name and Value's text are joined with no separator.
        /// </summary>
        public override string TypeDescription { get { return "GH_StructProfile" + Value; } }
        public override string TypeName { get { return "GH_StructProfile" + Value; } }

        public override bool Read(GH_IO.Serialization.GH_IReader reader) { return true; }
        public override bool Write(GH_IO.Serialization.GH_IWriter writer) { return true; }


        public virtual bool BakeGeometry(RhinoDoc doc, ObjectAttributes att, out Guid obj_guid) {
            obj_guid = Guid.Empty;
            return false;
        }

        public override string ToString() {
            if (Value != null) return Value.ToString();
            return "";
        }

        #region IGH_PreviewDate Members

        BoundingBox IGH_PreviewData.ClippingBox { get { return Boundingbox; } }

        void IGH_PreviewData.DrawViewportMeshes(GH_PreviewMeshArgs args) {
            // A profile with only a curve has no mesh, so it draws nothing in shaded preview.
            if(mMesh != null)args.Pipeline.DrawMeshShaded(mMesh, args.Material);
        }

        void IGH_PreviewData.DrawViewportWires(GH_PreviewWireArgs args) {
            // Brep edges are drawn in preference to the curve, so the curve appears only when
            // there is no Brep.
            if (mBrep != null) {
                args.Pipeline.DrawBrepWires(mBrep, args.Color); 
            } else if (mCurve != null) args.Pipeline.DrawCurve(mCurve, args.Color);
        }
        #endregion
    }
}
