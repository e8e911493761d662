// The Grasshopper components name the list namespace by its last part.
global using StructLists = DALSALIO.Structure.StructLists;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using DALSALIO.DALSALIORhino;
using DALSALIO.GH.Structure;
using DALSALIO.Structure;
using DALSALIO.Structure.Elements;
using DALSALIO.Structure.Elements.StructElem;
using DALSALIO.Structure.Props;
using DALSALIO.Structure.SAP;
using DALSALIO.Structure.StructLists;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.GH
{
    /// <summary>
    /// The Grasshopper side's access to the structural model: one model per Grasshopper document.
    /// Points, curves, meshes, planes and tolerances come in document units and are converted to metres here.
    /// </summary>
    static class ggGHUtil
    {
        /// <summary>
        /// One model per Grasshopper document key; mModel is the one currently selected by
        /// changeDatabase.
        /// </summary>
        static readonly Dictionary<ulong, StructModel> mModels = new Dictionary<ulong, StructModel>();
        internal static StructModel mModel = new StructModel();

        /// <summary>
        /// The units bakeVirtual writes in.
        /// </summary>
        internal static SAPModel.UNITS Units = SAPModel.UNITS.kN_m_C;
        /// <summary>
        /// NewModel makes bakeFile pick an unused numbered name, UpdateTag is passed to E2K.write,
        /// LicenseSuppression skips the bake-time licence check, and ClipboardSummary copies the
        /// bake summary to the clipboard.
        /// </summary>
        internal static bool NewModel, UpdateTag, LicenseSuppression, ClipboardSummary;

        #region documents

        internal static void changeDatabase(ulong uuid)
        {
            // On a miss TryGetValue leaves mModel null for a moment; it is replaced at once by a
            // new model registered under the key.
            if (!mModels.TryGetValue(uuid, out mModel))
            {
                mModel = new StructModel();
                mModels[uuid] = mModel;
            }
        }

        internal static void closeDatabase(ulong uuid)
        {
            StructModel m;
            if (mModels.TryGetValue(uuid, out m))
            {
                // When the closed document's model was the current one, the current model becomes
                // a new one that is not registered under any key.
                mModels.Remove(uuid);
                if (m == mModel)
                    mModel = new StructModel();
            }
        }

        #endregion

        #region units

        static Point3d metres(Point3d p)
        {
            // Unset points pass through unscaled, so Unset stays Unset. Example: in millimetres,
            // (1000, 0, 0) becomes (1, 0, 0).
            return p.IsValid ? p * GGRhino.mScaleFromCAD : p;
        }

        static Plane metres(Plane p)
        {
            // Only the origin is scaled; the axes are unit directions and stay as they are.
            if (p.IsValid)
                p.Origin = p.Origin * GGRhino.mScaleFromCAD;
            return p;
        }

        /// <summary>A node tolerance in metres: zero takes the document's, negative forces creation.</summary>
        static double tolerance(double metresTol)
        {
            // A negative value becomes -1 for the model. Zero takes the document tolerance in
            // metres; for example, 0.01 in a millimetre document gives 0.00001. Any positive value
            // passes unchanged.
            if (metresTol < 0)
                return -1;
            return metresTol == 0 ? RhinoDoc.ActiveDoc.ModelAbsoluteTolerance * GGRhino.mScaleFromCAD : metresTol;
        }

        #endregion

        #region nodes

        internal static IStructNode allocateNode(Point3d pt, StructNodeAtts att, Plane p, int lowID, int merge, double tol, bool find)
        {
            // tol is multiplied by mScaleFromCAD before tolerance() sees it; with find false, -1
            // is passed instead.
            return mModel.allocateNode(metres(pt), att, metres(p), lowID, merge, find ? tolerance(tol * GGRhino.mScaleFromCAD) : -1);
        }

        internal static IStructNode allocatePoint(Point3d pt, IStructNodeAtts atts, int lowID, int merge)
        {
            // Always uses the document tolerance.
            return mModel.allocateNode(metres(pt), atts, Plane.Unset, lowID, merge, tolerance(0));
        }

        /// <summary>A model node's point in document units, unset when there is no such node.</summary>
        internal static Point3d nodePoint(int id)
        {
            StructNode n = mModel.Nodes[id];
            // An unknown id gives Point3d.Unset; a found node's Point is returned without scaling.
            return n == null ? Point3d.Unset : n.Point;
        }

        internal static IStructNode duplicateNode(IStructNode node)
        {
            // A null node gives null.
            return ((StructNode)node)?.duplicate();
        }

        internal static void releaseNode(int id)
        {
            mModel.releaseNode(id);
        }

        #endregion

        #region frames

        internal static IStructBeam allocateBeam(StructCurveElemAtts atts, int propID, int idA, int idB, Point3d pA, Point3d pB, Curve curve,
            int orientNode, Point3d orientPoint, double angle)
        {
            if (curve != null)
            {
                // The curve is duplicated before it is transformed, so the caller's curve stays in
                // document units.
                curve = curve.DuplicateCurve();
                curve.Transform(GGRhino.mXformFromCAD);
            }
            // The tolerance comes from the attributes' mTolerance, or from the document when there
            // are no attributes.
            return mModel.allocateBeam(atts, propID, idA, idB, metres(pA), metres(pB), curve, orientNode, metres(orientPoint), angle,
                tolerance(atts != null ? atts.mTolerance : 0));
        }

        internal static IStructBeam duplicateBeam(IStructBeam beam)
        {
            return ((StructBeam)beam).duplicate();
        }

        internal static void releaseElement(int id)
        {
            mModel.releaseFrame(id);
        }

        /// <summary>A transformed copy of a frame; the transform is in document units, the tolerance in metres.</summary>
        internal static IStructBeam TransformBeam(int id, int lowElem, int lowNode, int lowPointIndex, Transform xform, double tol)
        {
            // The transforms apply right to left: model metres to document units, then xform, then
            // back to metres. In a millimetre document a 1000 mm translation moves a point at 2 m
            // to 3 m.
            Transform x = GGRhino.mXformFromCAD * xform * Transform.Scale(GGRhino.mScaleToCAD);
            return mModel.transformBeam(id, lowElem, lowNode, x, tolerance(tol));
        }

        #endregion

        #region elements and areas

        internal static IStructFiniteElement allocateFE(string propName, int group, int n1, int n2, int n3, int n4,
            Point3d p1, Point3d p2, Point3d p3, Point3d p4, StructFiniteElemAtts atts, double angle, ref IStructFiniteElement outFE,
            int lowNode, int lowElem, bool correction, bool outerRegion)
        {
            StructFiniteElement second;
            // The four points go to metres, no orientation vector is given, and the document
            // tolerance is used; a second element the model may return comes back through outFE.
            StructFiniteElement fe = mModel.allocateFE(propName, new[] { n1, n2, n3, n4 }, new[] { metres(p1), metres(p2), metres(p3), metres(p4) },
                angle, Vector3d.Unset, out second, lowNode, lowElem, correction, tolerance(0));
            outFE = second;
            return fe;
        }

        internal static List<IStructFiniteElement> MeshGenFE(string prop, Mesh mesh, double tol, out List<IStructNode> nodes, bool correction)
        {
            Mesh failed;
            // A single property, node and element ids starting at 1, and no orientations or
            // angles.
            return meshElements(new List<string> { prop }, mesh, 1, 1, tol, out nodes, correction, new List<Vector3d>(), new List<double>(), out failed);
        }

        internal static List<IStructFiniteElement> MeshGenFE(List<int> propIDs, int propIndex, Mesh mesh, int lowNode, int lowElem, double tol,
            out List<IStructNode> nodes, bool correction, List<Vector3d> orients, List<double> angles, StructFiniteElemAtts atts, bool outerRegion,
            out Mesh failed)
        {
            // Each property id is mapped to its name; an id missing from the table gives an empty
            // name.
            List<string> props = propIDs.Select(id => mModel.Props2D[id] != null ? mModel.Props2D[id].Name : "").ToList();
            return meshElements(props, mesh, lowNode, lowElem, tol, out nodes, correction, orients, angles, out failed);
        }

        static List<IStructFiniteElement> meshElements(List<string> props, Mesh mesh, int lowNode, int lowElem, double tol,
            out List<IStructNode> nodes, bool correction, List<Vector3d> orients, List<double> angles, out Mesh failed)
        {
            // The mesh is duplicated and scaled to metres, and the tolerance goes with it; the
            // failed mesh that comes back is scaled to document units.
            Mesh m = mesh.DuplicateMesh();
            m.Transform(GGRhino.mXformFromCAD);
            List<StructNode> lst;
            List<StructFiniteElement> fes = mModel.meshElements(props, m, lowNode, lowElem, tol * GGRhino.mScaleFromCAD, out lst, correction,
                orients, angles, out failed);
            failed.Transform(Transform.Scale(GGRhino.mScaleToCAD));
            nodes = lst.Cast<IStructNode>().ToList();
            return fes.Cast<IStructFiniteElement>().ToList();
        }

        internal static IStructFiniteElement duplicateFE(IStructFiniteElement fe)
        {
            return ((StructFiniteElement)fe).duplicate();
        }

        internal static void releaseFE(int id)
        {
            mModel.releaseArea(id);
        }

        /// <summary>A plane per element, origin at its first node, in document units.</summary>
        internal static List<Plane> getOrientations(List<int> ids)
        {
            List<Plane> planes = new List<Plane>();
            foreach (int id in ids)
            {
                StructFiniteElement fe = mModel.Areas[id] as StructFiniteElement;
                // Ids that are not finite elements are skipped, so the result can be shorter than
                // ids and no longer lines up with it.
                if (fe == null)
                    continue;
                Plane p = mModel.orientation(fe);
                // Only the origin is scaled to document units.
                p.Origin = p.Origin * GGRhino.mScaleToCAD;
                planes.Add(p);
            }
            return planes;
        }

        /// <summary>An area object from a closed polyline in metres.</summary>
        internal static SAPArea allocateArea(Struct2DProp prop, Polyline pl, Vector3d direction, out List<IStructNode> nodes)
        {
            List<StructNode> lst;
            // The polyline is passed without scaling, and the document tolerance is used.
            SAPArea a = mModel.allocateArea(prop, pl, direction, out lst, tolerance(0));
            nodes = lst.Cast<IStructNode>().ToList();
            return a;
        }

        #endregion

        #region axes and storeys

        internal static IStructAxis allocateAxis(int lowID, string name, Plane plane)
        {
            // The plane's origin is scaled to metres before the axis is stored.
            StructAxis a = new StructAxis(name, metres(plane));
            mModel.Axes.allocate(a, lowID);
            return a;
        }

        internal static void releaseAxis(int id)
        {
            mModel.Axes.release(id);
        }

        internal static IStructObj allocateStorey(string name, double elevation)
        {
            // The elevation is stored as given, unscaled, and ids are allocated from 1.
            StructStorey s = new StructStorey(name, elevation);
            mModel.Storeys.allocate(s, 1);
            return s;
        }

        internal static void releaseStorey(int id)
        {
            mModel.Storeys.release(id);
        }

        #endregion

        #region properties

        internal static int allocateMaterial(StructMaterial mat)
        {
            return mModel.Materials.allocate(mat, 1);
        }

        internal static void releaseMaterial(int id)
        {
            mModel.Materials.release(id);
        }

        /// <summary>A section of a catalogue shape; none without a material.</summary>
        internal static StructPropSec allocateSection(string profile, string name, StructMaterial mat, string file, StructPropSec.Parameters parms)
        {
            // Returns null without a material or a profile name, and nothing is added to the
            // model.
            if (mat == null || string.IsNullOrEmpty(profile))
                return null;
            // The name defaults to the profile name, and a null file becomes an empty string.
            StructPropSec s = new StructPropSec { Name = string.IsNullOrEmpty(name) ? profile : name, Material = mat, Shape = profile, File = file ?? "", IsCatalogue = true };
            return addSection(s, parms);
        }

        /// <summary>A section sized from the interfaces the profile implements (sizes in metres); none without a material.</summary>
        internal static StructPropSec allocateSection(IStructProfile profile, string name, StructMaterial mat, string file, StructPropSec.Parameters parms)
        {
            if (mat == null || profile == null)
                return null;
            StructPropSec s = new StructPropSec { Name = string.IsNullOrEmpty(name) ? profile.ToString() : name, Material = mat, File = file ?? "" };
            // The order of the tests matters: a profile that implements both the CHS and the
            // circle interfaces becomes a Pipe.
            if (profile is IStructCHSProfile)
            {
                s.Shape = "Pipe";
                s.Sizes["D"] = ((IStructCHSProfile)profile).d;
                s.Sizes["T"] = ((IStructCHSProfile)profile).t;
            }
            else if (profile is IStructCircProfile)
            {
                s.Shape = "Circle";
                s.Sizes["D"] = ((IStructCircProfile)profile).d;
            }
            else if (profile is IStructProfileTyp)
            {
                IStructProfileTyp t = (IStructProfileTyp)profile;
                s.Sizes["D"] = t.h;
                s.Sizes["B"] = t.b;
                IStructProfileTypPerim p = profile as IStructProfileTypPerim;
                // A typed profile with perimeter thicknesses becomes Box when it is an RHS and
                // I/Wide Flange otherwise, with TF and TW added to D and B; without thicknesses it
                // is Rectangular with only D and B.
                s.Shape = p == null ? "Rectangular" : profile is IStructRHSProfile ? "Box" : "I/Wide Flange";
                if (p != null)
                {
                    s.Sizes["TF"] = p.tf;
                    s.Sizes["TW"] = p.tw;
                }
            }
            else
                return null;
            return addSection(s, parms);
        }

        static StructPropSec addSection(StructPropSec s, StructPropSec.Parameters parms)
        {
            // Null parameters become a default set, and a non-empty Guid in them becomes the
            // section's Uuid.
            s.Params = parms ?? new StructPropSec.Parameters();
            if (s.Params.Guid != Guid.Empty)
                s.Uuid = s.Params.Guid;
            mModel.Sections.allocate(s, 1);
            return s;
        }

        internal static StructPropSec findSection(string name)
        {
            return mModel.findSection(name);
        }

        internal static void releaseSectionProperty(int id)
        {
            mModel.Sections.release(id);
        }

        internal static int allocate2dProp(Struct2DProp prop, int lowID)
        {
            return mModel.Props2D.allocate(prop, lowID);
        }

        internal static void release2dProp(int id)
        {
            mModel.Props2D.release(id);
        }

        #endregion

        #region lists

        internal static IStructList allocateList(StructListType type, int lowID, string name, List<int> ids, SAPListOptions options, Color color)
        {
            StructList l = new StructList(type, name, ids);
            mModel.Lists.allocate(l, lowID);
            return l;
        }

        internal static void releaseList(int id)
        {
            mModel.Lists.release(id);
        }

        #endregion

        #region load patterns and combinations

        internal static void allocateLoadCase(SAPLoadPattern pattern)
        {
            // The pattern's own ID is the lowest id tried, but never below 1; for example, ID 0
            // starts at 1.
            mModel.Patterns.allocate(pattern, Math.Max(1, pattern.ID));
        }

        internal static void releaseLoadCase(int id)
        {
            mModel.Patterns.release(id);
        }

        internal static StructLoadCaseCombination allocateCaseCombination(int lowID, string name, StructLoadCaseCombination.Type type,
            List<StructAnalysisCase> cases, List<double> caseFactors, List<StructLoadCaseCombination> combos, List<double> comboFactors, string notes)
        {
            return mModel.allocateCombination(lowID, name, type, cases, caseFactors, combos, comboFactors, notes);
        }

        internal static void releaseCaseCombination(int id)
        {
            mModel.Combos.release(id);
        }

        #endregion

        #region loads

        static List<StructLoad> onEach(IStructList list, Func<int, StructLoad> make)
        {
            // The list must be a StructList; one load is made per ID, in list order.
            return ((StructList)list).IDs.Select(make).ToList();
        }

        internal static List<StructLoad> allocateLoadNode(IStructNode node, StructLoadCase loadCase, Vector3d force)
        {
            return new List<StructLoad> { mModel.allocateLoad(new StructLoadNode { Force = force }, loadCase, node.ID) };
        }

        internal static List<StructLoad> allocateLoadNode(IStructList nodes, StructLoadCase loadCase, Vector3d force)
        {
            return onEach(nodes, id => mModel.allocateLoad(new StructLoadNode { Force = force }, loadCase, id));
        }

        internal static List<StructLoad> allocateLoadNodeDisplacement(IStructNode node, StructLoadCase loadCase, Vector3d displacement)
        {
            return new List<StructLoad> { mModel.allocateLoad(new StructLoadNodeDisp { Displacement = displacement }, loadCase, node.ID) };
        }

        internal static List<StructLoad> allocateLoadNodeDisplacement(IStructList nodes, StructLoadCase loadCase, Vector3d displacement)
        {
            return onEach(nodes, id => mModel.allocateLoad(new StructLoadNodeDisp { Displacement = displacement }, loadCase, id));
        }

        static StructLoad udl(int id, StructLoadCase loadCase, AxisReference axis, DIRECTION dir, double value, bool projected)
        {
            return mModel.allocateLoad(new StructLoadBeamUDL { Axis = axis, Direction = dir, Value = value, Projected = projected }, loadCase, id);
        }

        internal static StructLoad allocateLoadBeamUDL(IStructBeam beam, StructLoadCase loadCase, AxisReference axis, DIRECTION dir, double value, bool projected)
        {
            return udl(beam.ID, loadCase, axis, dir, value, projected);
        }

        internal static List<StructLoad> allocateLoadBeamUDL(IStructList beams, StructLoadCase loadCase, AxisReference axis, DIRECTION dir, double value, bool projected)
        {
            return onEach(beams, id => udl(id, loadCase, axis, dir, value, projected));
        }

        static StructLoad patch(int id, StructLoadCase loadCase, AxisReference axis, DIRECTION dir, double pos1, double value1, double pos2, double value2, bool projected)
        {
            return mModel.allocateLoad(new StructLoadBeamPatch
            {
                Axis = axis, Direction = dir, Pos1 = pos1, Value1 = value1, Pos2 = pos2, Value2 = value2, Projected = projected
            }, loadCase, id);
        }

        internal static StructLoad allocateLoadBeamPatch(IStructBeam beam, StructLoadCase loadCase, AxisReference axis, DIRECTION dir,
            double pos1, double value1, double pos2, double value2, bool projected)
        {
            return patch(beam.ID, loadCase, axis, dir, pos1, value1, pos2, value2, projected);
        }

        internal static List<StructLoad> allocateLoadBeamPatch(IStructList beams, StructLoadCase loadCase, AxisReference axis, DIRECTION dir,
            double pos1, double value1, double pos2, double value2, bool projected)
        {
            return onEach(beams, id => patch(id, loadCase, axis, dir, pos1, value1, pos2, value2, projected));
        }

        internal static StructLoad allocateLoadBeamThermal(IStructBeam beam, StructLoadCase loadCase, StructLoadBeamTemp.TYPE type, double value)
        {
            return mModel.allocateLoad(new StructLoadBeamTemp { Type = type, Value = value }, loadCase, beam.ID);
        }

        internal static List<StructLoad> allocateLoadBeamThermal(IStructList beams, StructLoadCase loadCase, StructLoadBeamTemp.TYPE type, double value)
        {
            return onEach(beams, id => mModel.allocateLoad(new StructLoadBeamTemp { Type = type, Value = value }, loadCase, id));
        }

        static StructLoad uniform(int id, StructLoadCase loadCase, AxisReference axis, bool projected, CARTAXIS dir, double value)
        {
            return mModel.allocateLoad(new StructLoadAreaUniform { Axis = axis, Projected = projected, Direction = dir, Value = value }, loadCase, id);
        }

        internal static StructLoad allocateLoadAreaUniform(IStructFiniteElement fe, StructLoadCase loadCase, AxisReference axis, bool projected, CARTAXIS dir, double value)
        {
            return uniform(fe.ID, loadCase, axis, projected, dir, value);
        }

        internal static List<StructLoad> allocateLoadAreaUniform(IStructList areas, StructLoadCase loadCase, AxisReference axis, bool projected, CARTAXIS dir, double value)
        {
            return onEach(areas, id => uniform(id, loadCase, axis, projected, dir, value));
        }

        internal static StructLoad allocateLoadAreaThermal(IStructFiniteElement fe, StructLoadCase loadCase, bool gradient, double value)
        {
            return mModel.allocateLoad(new StructLoadAreaTemp { Gradient = gradient, Value = value }, loadCase, fe.ID);
        }

        internal static List<StructLoad> allocateLoadAreaThermal(IStructList areas, StructLoadCase loadCase, bool gradient, double value)
        {
            return onEach(areas, id => mModel.allocateLoad(new StructLoadAreaTemp { Gradient = gradient, Value = value }, loadCase, id));
        }

        internal static void clearLoads(List<int> ids)
        {
            foreach (int id in ids)
                mModel.Loads.release(id);
        }

        internal static List<StructLoad> tribAreaLoads(List<IStructBeam> beams, List<Brep> intensities, List<StructLoadCase> cases, Plane structPlane,
            Plane loadPlane, int maxEdges, double loadFactor, Vector3d direction, bool projected, List<double> areas, List<Curve> perimeters)
        {
            Dictionary<int, Point3d> points = new Dictionary<int, Point3d>();
            List<int[]> edges = new List<int[]>();
            foreach (IStructBeam b in beams)
            {
                // Nodes shared by several beams are keyed by id, so each appears once; each beam
                // adds one edge.
                points[b.NodeA] = mModel.Nodes[b.NodeA].Point;
                points[b.NodeB] = mModel.Nodes[b.NodeB].Point;
                edges.Add(new[] { b.NodeA, b.NodeB });
            }
            // A missing or near-zero direction falls back to the structural plane's normal; the
            // result is unitized, so only its direction counts.
            Vector3d d = direction.IsValid && !direction.IsTiny(1e-12) ? direction : structPlane.ZAxis;
            d.Unitize();
            // The direction is passed only for projected loading; otherwise Vector3d.Unset is
            // passed.
            List<StructTributary.Area> tributary = StructTributary.areas(points, edges, structPlane, maxEdges, projected ? d : Vector3d.Unset);
            Transform map = Transform.PlaneToPlane(structPlane, loadPlane);
            // Each node's point is mapped from the structural plane to the loading plane, and the
            // intensity height there times loadFactor gives the pressure.
            List<double> pressures = tributary.Select(a => loadFactor * intensity(map * points[a.Node], intensities, loadPlane)).ToList();
            // Example: with mScaleFromCAD 0.001, m2 is 0.000001, so pressure 2 on a tributary area
            // of 1,000,000 gives a force of 2 along the direction.
            double m2 = GGRhino.mScaleFromCAD * GGRhino.mScaleFromCAD;
            List<StructLoad> loads = new List<StructLoad>();
            // One nodal load per tributary node for every case, in case order.
            foreach (StructLoadCase lc in cases)
                for (int i = 0; i < tributary.Count; i++)
                    loads.Add(mModel.allocateLoad(new StructLoadNode { Force = d * (pressures[i] * tributary[i].Value * m2) }, lc, tributary[i].Node));
            // The output lists are appended to, not cleared, and the area values go in as the
            // tributary computation returned them.
            areas.AddRange(tributary.Select(a => a.Value));
            perimeters.AddRange(tributary.Select(a => a.Perimeter.ToPolylineCurve()));
            return loads;
        }

        /// <summary>The height of the intensity breps above the loading plane at a point of it.</summary>
        static double intensity(Point3d p, List<Brep> breps, Plane plane)
        {
            // Breps are tried in order and the first one hit decides the result; a point that
            // misses every brep gives 0.
            foreach (Brep b in breps)
            {
                BoundingBox bb = b.GetBoundingBox(false);
                // The line reaches twice the brep's diagonal plus the point's distance from its
                // centre, plus 1, on each side of p, so it always spans the brep.
                double l = 2 * (bb.Diagonal.Length + p.DistanceTo(bb.Center)) + 1;
                Curve[] overlaps;
                Point3d[] hits;
                Rhino.Geometry.Intersect.Intersection.CurveBrep(new LineCurve(p - plane.ZAxis * l, p + plane.ZAxis * l), b,
                    RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, out overlaps, out hits);
                // The height is the signed distance of the first hit from the plane's origin along
                // the plane's normal.
                if (hits.Length > 0)
                    return (hits[0] - plane.Origin) * plane.ZAxis;
            }
            return 0;
        }

        #endregion

        #region bake

        /// <summary>The file last baked, opened by "Open Model in SAP".</summary>
        internal static string mLastBake;

        /// <summary>Beside the Grasshopper document's file (in the temp folder when unsaved); a new file each bake with NewModel.</summary>
        static string bakeFile(string ext)
        {
            Grasshopper.Kernel.GH_Document doc = Grasshopper.Instances.ActiveCanvas.Document;
            string gh = doc != null ? doc.FilePath : null;
            // An unsaved or missing document uses the temp folder and the command prefix as the
            // base name.
            string dir = string.IsNullOrEmpty(gh) ? Path.GetTempPath() : Path.GetDirectoryName(gh);
            string name = string.IsNullOrEmpty(gh) ? ggPluginAssembly.strCmdPref : Path.GetFileNameWithoutExtension(gh);
            string file = Path.Combine(dir, name + ext);
            // Only with NewModel set are numbers appended until a free name is found; for example,
            // plan.ifc becomes plan_1.ifc when plan.ifc exists. Otherwise the same file is
            // overwritten on each bake.
            for (int i = 1; NewModel && File.Exists(file); i++)
                file = Path.Combine(dir, name + "_" + i + ext);
            return file;
        }

        static void licenseWarning()
        {
            string answer;
            // Only a warning: a refused request never stops the bake, which has already been
            // written.
            if (!LicenseSuppression && !LicenseServer.LicenseClient.Request(ggPluginAssembly.mStrModelType, Environment.MachineName, out answer))
                RhinoApp.WriteLine("License warning: " + answer);
        }

        /// <summary>Writes the document's model as an ETABS text file in the chosen units.</summary>
        internal static void bakeVirtual()
        {
            string file = bakeFile(ggPluginAssembly.mExt);
            // The file path is also passed to the writer; mLastBake is set only after the write
            // succeeds.
            File.WriteAllText(file, E2K.write(mModel, Units, UpdateTag, file));
            mLastBake = file;
            string summary = file + ": " + E2K.summary(mModel);
            RhinoApp.WriteLine(ggPluginAssembly.mName + " baked " + summary);
            licenseWarning();
            if (ClipboardSummary)
                System.Windows.Forms.Clipboard.SetText(summary);
        }

        internal static void BakeToIFC()
        {
            string file = bakeFile(".ifc");
            File.WriteAllText(file, IFC4.write(mModel, Path.GetFileName(file)));
            RhinoApp.WriteLine(ggPluginAssembly.mName + " baked " + file + ": " + E2K.summary(mModel));
            licenseWarning();
        }

        /// <summary>Starts the analysis program named by the setting GGETABS_ANALYSIS_PROGRAM, on a file or none.</summary>
        static void startAnalysis(string file)
        {
            string program = Environment.GetEnvironmentVariable("GGETABS_ANALYSIS_PROGRAM");
            // Without the variable, or when its path is not an existing file, only a message is
            // printed.
            if (string.IsNullOrEmpty(program) || !File.Exists(program))
            {
                RhinoApp.WriteLine("The analysis program is not found: set GGETABS_ANALYSIS_PROGRAM to its path.");
                return;
            }
            // The file name is quoted so paths with spaces reach the program as one argument, and
            // no shell is used.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(program, file == null ? "" : "\"" + file + "\"") { UseShellExecute = false });
        }

        /// <summary>Opens a model file in the analysis program; an empty name opens the file last baked.</summary>
        internal static void remoteOpen(string file)
        {
            if (string.IsNullOrEmpty(file))
                file = mLastBake;
            if (string.IsNullOrEmpty(file))
            {
                RhinoApp.WriteLine("Bake the model before opening it.");
                return;
            }
            startAnalysis(file);
        }

        internal static void comNew()
        {
            startAnalysis(null);
        }

        internal static Guid bakeNode(IStructNode node)
        {
            // Adds tagged geometry without a name. The id is not added to GGRhinoUtil.mDrawn, so
            // deleting the object later leaves the model alone.
            return RhinoDoc.ActiveDoc.Objects.AddPoint(node.Point, StructTag.attributes("NODE", node.ID));
        }

        internal static Guid bakeElement(IStructBeam beam)
        {
            return RhinoDoc.ActiveDoc.Objects.AddCurve(beam.Curve, StructTag.attributes("FRAME", beam.ID));
        }

        internal static Guid bakeLine(IStructLine line)
        {
            return RhinoDoc.ActiveDoc.Objects.AddCurve(line.CentLine, StructTag.attributes("LINE", line.ID));
        }

        internal static Guid bakeFE(IStructFiniteElement fe)
        {
            return RhinoDoc.ActiveDoc.Objects.AddMesh(fe.Face, StructTag.attributes("AREA", fe.ID));
        }

        internal static void deleteRhinoStructureElement(Guid id)
        {
            RhinoDoc.ActiveDoc.Objects.Delete(id, true);
        }

        #endregion
    }
}
