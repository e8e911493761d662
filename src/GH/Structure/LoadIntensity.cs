/*
 * Carries a Rhino mesh plus an integer ID as Grasshopper geometry, so it can be previewed in
 * viewports, baked into a Rhino document and cast to mesh types. Bounding boxes come directly from
 * the mesh and are empty while no mesh is held. ClearCaches drops the mesh; after that IsValid is
 * false and both baking and drawing do nothing.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using System;
using System.Drawing;
using GH_IO.Serialization;
using GH_IO;

namespace DALSALIO.GH.Structure
{
    public class GH_LoadIntensity : GH_GeometricGoo<Mesh>, IGH_BakeAwareData, IGH_PreviewData
    {
        /// <summary>
        /// An integer tag carried alongside the mesh and passed on by the copy constructor; nothing
        /// else in this class reads it.
        /// </summary>
        internal int mID;

        internal GH_LoadIntensity()
        {}
        internal GH_LoadIntensity(int id, Mesh m) : base(m)
        {
            mID = id;
        }

        internal GH_LoadIntensity(GH_LoadIntensity li) : this(li.mID,li.Value) { }

        #region GH_GeometricGoo implementation

        /// <summary>
        /// Constructs a new bounding box for this Shape.
        /// </summary>
        public override BoundingBox GetBoundingBox(Transform xform)
        {
            if (Value != null)
            {
                // Transforms a duplicate so that the stored mesh keeps its coordinates.
                Mesh t = Value.DuplicateMesh();
                t.Transform(xform);
                return t.GetBoundingBox(false);
            }
            else
                return BoundingBox.Empty;
        }

        public override IGH_GeometricGoo Morph(SpaceMorph xMorph)
        {
            return this;
        }

        public override IGH_GeometricGoo DuplicateGeometry()
        {
            return new GH_LoadIntensity(this);
        }

        public BoundingBox CalculateBoundingBox()
        {
            return Boundingbox;
        }

        public override IGH_GeometricGoo Transform(Transform xform)
        {
            return new GH_LoadIntensity(this);
        }


        public override bool LoadGeometry()
        {
            return false;
        }

        public override bool LoadGeometry(Rhino.RhinoDoc doc)
        {
            return false;
        }

        #endregion

        public override BoundingBox Boundingbox
        {
            // Returns BoundingBox.Empty while no mesh is held, for example after ClearCaches.
            get { if (Value != null) return Value.GetBoundingBox(false); else return BoundingBox.Empty; }
        }
        public override void ClearCaches()
        {
            Value = null;
        }

        public override bool IsGeometryLoaded
        {
            get { return true; }
        }

        public override bool IsReferencedGeometry
        {
            get { return false; }
        }

        public override Guid ReferenceID
        {
            get { return Guid.Empty; }
            set {  }
        }

        public override bool CastFrom(object source)
        {
            return false;
        }

        public override bool CastTo<T>(ref T target)
        {
            // Order matters here: a request for IGH_Goo or object also passes this first test, so
            // it receives a GH_Mesh wrapper rather than the bare mesh.
            if (typeof(T).IsAssignableFrom(GH_TypeLib.t_gh_mesh))
            {
                object box = new GH_Mesh(Value);
                target = (T)box;
                return true;
            }
            if (typeof(T).IsAssignableFrom(GH_TypeLib.t_rc_mesh))
            {
                // Hands out the stored Mesh reference itself, so any change the receiver makes
                // shows up in this goo.
                object box = Value;
                target = (T)box;
                return true;
            }
            target = default(T);
            return false;
        }

        public override IGH_Goo Duplicate()
        {
            return new GH_LoadIntensity(this);
        }

        public override bool IsValid
        {
            // Validity depends only on whether a mesh is held.
            get { return Value != null; }
        }

        public override string TypeDescription
        {
            get { return "Structural Load Intensity"; }
        }

        public override string TypeName
        {
            get { return "StructLoadIntensity"; }
        }

        public override bool Read(GH_IReader reader)
        {
            return true;
        }

        public override bool Write(GH_IWriter writer)
        {
            // Only a valid goo writes the chunk, storing the mesh's text form under the key Beam;
            // an invalid one writes nothing and still returns true.
            if (IsValid)
            {
                GH_IWriter chunk = writer.CreateChunk("ReferenceData");
                chunk.SetString("Beam", Value.ToString());
                return true;
            }
            return true;
        }


        #region IGH_BakeAwareData implementation

        public bool BakeGeometry(Rhino.RhinoDoc doc, Rhino.DocObjects.ObjectAttributes att, out Guid obj_guid)
        {
            if (IsValid)
            {
                // The new document object's GUID comes back through obj_guid; an invalid goo
                // returns Guid.Empty and false.
                obj_guid = doc.Objects.AddMesh(Value, att);
                return true;
            }
            else
            {
                obj_guid = Guid.Empty;
                return false;
            }
        }
        #endregion
        #region IGH_PreviewData implementation

        public BoundingBox ClippingBox
        {
            // Preview clipping uses the same untransformed box as Boundingbox.
            get { return Boundingbox; }
        }

        void IGH_PreviewData.DrawViewportMeshes(GH_PreviewMeshArgs args)
        {
            // Shades the mesh from its own vertex colours rather than from a display material.
            if (Value != null)
                args.Pipeline.DrawMeshFalseColors(Value);
        }

        void IGH_PreviewData.DrawViewportWires(GH_PreviewWireArgs args)
        {
            // The wires use the colour and thickness that Grasshopper supplies for the component's
            // current preview state.
            if (Value != null)
                args.Pipeline.DrawMeshWires(Value, args.Color, args.Thickness);
        }
        #endregion

        public override string ToString()
        {
            return "StructuralLoadIntensity";
        }

    }
}
