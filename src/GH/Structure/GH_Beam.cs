/*
 * Wraps a structural beam as Grasshopper geometric goo so it can be bounded, previewed, cast and
 * baked. Mesh and centre-line copies are taken from the beam on first use and cached behind mInit.
 * ClearCaches drops them, so the next access rebuilds them from the beam. Bounding boxes and
 * previews prefer the mesh and fall back to the centre line when there is none. Transform returns
 * null and Morph returns this wrapper unchanged, so the beam itself is never moved here. Write
 * stores only the beam's ToString text.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using DALSALIO.Structure;
using DALSALIO.Structure.Props;
using DALSALIO.Structure.Elements;
using DALSALIO.Forms;

namespace DALSALIO.GH.Structure {
    class GH_Beam :GH_GeometricGoo<IStructBeam>, IGH_BakeAwareData, IGH_PreviewData {

        /// <summary>
        /// This is set as soon as getGeom starts, even if the beam has no mesh or curve. A beam
        /// without geometry is therefore queried only once until ClearCaches.
        /// </summary>
        internal bool mInit = false;
        /// <summary>
        /// This is a private copy of Value.MeshRep, kept in the beam's own coordinates. Callers
        /// that transform must duplicate it first.
        /// </summary>
        internal Mesh mMeshRep;
        internal Curve mCentLineRep;
        /// <summary>
        /// This is drawn by DrawViewportWires after the centre line. That code is reached only when
        /// there is no mesh.
        /// </summary>
        internal Curve mProfile;

        internal GH_Beam(IStructBeam b)
        : base(b) {
        }

        internal GH_Beam()
        : base() {
        }

        /// <summary>
        /// The copy is deep, made through ggGHUtil.duplicateBeam, and only when the source holds a
        /// beam. Otherwise no Value is assigned. Caches are not copied; the new wrapper rebuilds
        /// them lazily.
        /// </summary>
        internal GH_Beam(GH_Beam beam)
        {
            if (beam.IsValid) {
                this.Value = ggGHUtil.duplicateBeam(beam.Value);
            }
        }

        /// <summary>
        /// Fills both caches from Value in one pass. Either may stay null if the beam lacks that
        /// representation.
        /// </summary>
        private void getGeom() {
            mInit = true;
            if (Value != null) {
                Mesh aMesh = Value.MeshRep;
                if (aMesh != null){
                    mMeshRep = aMesh.DuplicateMesh();
                 }
                Curve aCent = Value.Curve;
                if (aCent != null) {
                    mCentLineRep = aCent.DuplicateCurve();
                }
            }
        }
        private Mesh getMesh() {
            if (!mInit) {
                getGeom();
            }
            return mMeshRep;
        }
        private Curve getCentLine() {
            if (!mInit) {
                getGeom();
            }
            return mCentLineRep;
        }
        /// <summary>
        /// The cached mesh is duplicated again before transforming, so the cache stays
        /// untransformed for later calls. The mesh wins over the curve. A beam with both gives the
        /// box of the moved mesh. A beam with neither gives BoundingBox.Empty.
        /// </summary>
        public override BoundingBox GetBoundingBox(Transform xform) {
            Mesh mesh = getMesh();
            if (mesh != null) {
                mesh = mesh.DuplicateMesh();
                mesh.Transform(xform);
                return mesh.GetBoundingBox(false);
            } else {
                Curve crv = getCentLine();
                if (crv != null) {
                    crv = crv.DuplicateCurve();
                    crv.Transform(xform);
                    return crv.GetBoundingBox(false);
                }
            }
            return BoundingBox.Empty;
        }

        /// <summary>
        /// No deformation is applied; the same instance comes back.
        /// </summary>
        public override IGH_GeometricGoo  Morph(SpaceMorph xMorph) {
            return this;
        }

        /// <summary>
        /// This goes through the copy constructor, so the beam is duplicated, not shared.
        /// </summary>
        public override IGH_GeometricGoo DuplicateGeometry() {
            return new GH_Beam(this);
        }

        public BoundingBox CalculateBoundingBox() {
            return Boundingbox;
        }

        /// <summary>
        /// Returns null rather than a transformed copy.
        /// </summary>
        public override IGH_GeometricGoo Transform(Transform xform) {
            return null;
        }

        public override bool LoadGeometry() {
            return false;
        }

        public override bool LoadGeometry(RhinoDoc doc) {
            return false;
        }


        /// <summary>
        /// Same preference as GetBoundingBox, mesh first and then centre line, but without any
        /// transform.
        /// </summary>
        public override BoundingBox Boundingbox {
            get {
                Mesh mesh = getMesh();
                if (mesh != null) {
                    return mesh.GetBoundingBox(false);
                } else {
                    Curve crv = getCentLine();
                    if (crv != null) {
                        return crv.GetBoundingBox(false);
                    }
                }
                return BoundingBox.Empty;
            }
        }

        /// <summary>
        /// Resetting mInit makes the next getMesh or getCentLine call run getGeom again.
        /// </summary>
        public override void ClearCaches() {
            mInit = false;
            mMeshRep = null;
            mCentLineRep = null;
        }



        public override bool IsGeometryLoaded {
            get { return true; }
        }

        public override bool IsReferencedGeometry {
            get { return false; }
        }

        /// <summary>
        /// The beam is never tied to a Rhino object id. The setter discards any value.
        /// </summary>
        public override Guid ReferenceID {
            get {
                return Guid.Empty;
            }
            set {
            }
        }

        /// <summary>
        /// Both paths return false, so nothing converts into a beam.
        /// </summary>
        public override bool CastFrom(object source) {
            GH_Curve curve = new GH_Curve();
            if (GH_Convert.ToGHCurve(source, GH_Conversion.Secondary, ref curve)) {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Branches are tried in order: centre line as GH_Curve, then as Curve, then the ID as
        /// GH_Integer or Int32, then the mesh as GH_Mesh or Mesh. IsAssignableFrom means a base
        /// type also matches, so T = object returns the GH_Curve when a centre line exists. The
        /// curve branches hand out the cached copy itself, while the mesh branches hand out
        /// Value.MeshRep itself.
        /// </summary>
        public override bool CastTo<T>( ref T target) {
            if (typeof(T).IsAssignableFrom(typeof(GH_Curve))) {
                Curve crv = getCentLine();
                if (crv != null) {
                object objT = new GH_Curve(crv);
                target = (T)objT;
                return true; }
            }
            if (typeof(T).IsAssignableFrom(typeof(Curve))) {
                Curve crv = getCentLine();
                if (crv != null) {
                object  objT = crv;
                target = (T)objT;
                return true; }
            }
            if (Value != null && typeof(T).IsAssignableFrom(typeof(GH_Integer))) {
                object objT = new GH_Integer(Value.ID);
                target = (T)objT;
                return true;
            }
            if (Value != null && typeof(T).IsAssignableFrom(typeof(Int32))) {
                object objT = Value.ID;
                target = (T)objT;
                return true;
            }
            if (Value != null && Value.MeshRep != null && typeof(T).IsAssignableFrom(typeof(GH_Mesh))) {
                object o = new GH_Mesh(Value.MeshRep);
                target = (T)o;
                return true;
            }
            if (Value != null && Value.MeshRep != null && typeof(T).IsAssignableFrom(typeof(Mesh))) {
                object o = Value.MeshRep;
                target = (T)o;
                return true;
            }
            // If no branch applies, target is reset and the cast fails.
            target = default(T);
            return false;
        }

        public override IGH_Goo Duplicate() {
            return new GH_Beam(this);
        }

        /// <summary>
        /// Valid exactly when a beam is held.
        /// </summary>
        public override bool IsValid {
            get {
                return (Value == null) ? (false) : (true);
            }
        }

        public override string TypeDescription {
            get { return "Structural Beam"; }
        }

        public override string TypeName {
            get { return "Beam"; }
        }

        /// <summary>
        /// An invalid beam writes no chunk, yet true is still returned.
        /// </summary>
        public override bool Write(GH_IWriter writer) {

            if (IsValid) {
                GH_IWriter child = writer.CreateChunk("ReferenceData");
                child.SetString("Beam", Value.ToString());
            }
            return true;
        }

        /// <summary>
        /// doc and att are not used; placement is left to ggGHUtil.bakeElement. An invalid beam
        /// returns Guid.Empty.
        /// </summary>
        public bool BakeGeometry(RhinoDoc doc, ObjectAttributes att, out Guid obj_guid) {
            if (IsValid) {
                obj_guid = ggGHUtil.bakeElement(Value);
                return true;
            } else {
                obj_guid = Guid.Empty;
                return false;
            }
        }

        public BoundingBox ClippingBox {
            get { return Boundingbox; }
        }

        void IGH_PreviewData.DrawViewportMeshes(GH_PreviewMeshArgs args) {
            Mesh mesh = getMesh();
            if (mesh != null) {
                args.Pipeline.DrawMeshShaded(mesh, args.Material);
            }
        }

        /// <summary>
        /// With a mesh, only its wires are drawn and the method returns early. Otherwise the centre
        /// line is drawn, followed by mProfile when set.
        /// </summary>
        void IGH_PreviewData.DrawViewportWires(GH_PreviewWireArgs args) {
            Mesh mesh = getMesh();
            if (mesh != null) {
                args.Pipeline.DrawMeshWires(mesh, args.Color, args.Thickness);
                return;
            } else {
                Curve crv = getCentLine();
                if (crv != null) {
                    args.Pipeline.DrawCurve(crv, args.Color, args.Thickness);
                }
            }
            if (mProfile != null) {
                args.Pipeline.DrawCurve(mProfile, args.Color, args.Thickness);
            }
        }
        public override string ToString() {
            if (!IsValid) {
                return ("Invalid Beam");
            } else {
                return (Value.ToString());
            }
        }
    }
}
