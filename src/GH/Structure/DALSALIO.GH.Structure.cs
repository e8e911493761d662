/*
 * Wraps structural model objects (member releases, element attributes, finite elements, load
 * patterns and combinations, analysis cases, solver settings, area elements and reactions) as
 * Grasshopper goo so they can travel along component wires and be shown, cast, baked and in some
 * cases saved. Most wrappers derive from GH_Goo<T> and have a constructor with a default value,
 * one that wraps a given value and a copy constructor that hands the source's Value to the new
 * wrapper without any deep copy here. The GH_SSIEnum subclasses add nothing but the enum member
 * used when no value is given. GH_FiniteElem and GH_SAPArea cache a Mesh or Brep when they are
 * built, and their bounds, viewport drawing, casts and baking all work from that cache rather than
 * from Value. Only GH_ElemRelease reads back what it writes, as a six-character text. The Read
 * methods of several other wrappers return false, and their Write methods add nothing.
 */
using System;
using System.Text;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Rhino.DocObjects;
using Grasshopper.GUI.Canvas;
using System.Drawing;
using Grasshopper.GUI;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using System.Windows.Forms;
using GH_IO.Serialization;

using DALSALIO.DALSALIORhino;
using DALSALIO.Structure;
using DALSALIO.Structure.Elements;
using DALSALIO.Structure.Results;
using DALSALIO.Structure.Elements.StructElem;
using DALSALIO.Structure.StructLoads;
using DALSALIO.Structure.Props;

using DALSALIO.Structure.SAP;
using static DALSALIO.Structure.SAP.SapShell;

namespace DALSALIO.GH.Structure
{
    #region GH Structure Release

    /// <summary>
    /// Wraps six release flags (x, y, z, xx, yy, zz). Their text form is one character per flag in
    /// that order, R when the flag is set and F otherwise, and that text serves both as the display
    /// string and as the saved form.
    /// </summary>
    public class GH_ElemRelease :  GH_Goo<StructElementRelease>
    {
        public GH_ElemRelease()
        {
            this.Value = new StructElementRelease();
        }
        /// <summary>
        /// Takes the source's Value as it is, with no duplicate made. Both Duplicate and
        /// DuplicateElemRelease build new wrappers through this constructor.
        /// </summary>
        internal GH_ElemRelease(GH_ElemRelease release)
        {
            this.Value = release.Value;
        }
        internal GH_ElemRelease(StructElementRelease r)
        {
            this.Value = r;
        }

        public GH_ElemRelease DuplicateElemRelease()
        {
            return new GH_ElemRelease(this);
        }

        /// <summary>
        /// Reads characters 0 to 5 by position. Only an 'R' sets a flag, and any other character
        /// leaves that flag as the new StructElementRelease had it. For example, "RRFFFR" sets x, y
        /// and zz. A string shorter than six characters throws IndexOutOfRangeException, and
        /// characters after the sixth are ignored.
        /// </summary>
        internal StructElementRelease Parse(string str)
        {
            var loc = new StructElementRelease();

            if (str[0] == 'R')
                loc.x = true;
            if (str[1] == 'R')
                loc.y = true;
            if (str[2] == 'R')
                loc.z = true;
            if (str[3] == 'R')
                loc.xx = true;
            if (str[4] == 'R')
                loc.yy = true;
            if (str[5] == 'R')
                loc.zz = true;
            return loc;
        }
        /// <summary>
        /// Produces the text that Parse reads, so Write followed by Read gives back the same six
        /// flags. For example, with only x and zz set the result is "RFFFFR".
        /// </summary>
        public override string ToString()
        {
            return ((Value.x) ? "R" : "F") + ((Value.y) ? "R" : "F") + ((Value.z) ? "R" : "F")
                + ((Value.xx) ? "R" : "F") + ((Value.yy) ? "R" : "F") + ((Value.zz) ? "R" : "F");
        }
        public override IGH_Goo Duplicate() { return new GH_ElemRelease(this); }

        public override bool IsValid { get { return true; } }
        public override string TypeDescription { get { return "Structural Node Attributes"; } }
        public override string TypeName { get { return "StrNodeAtts"; } }
        /// <summary>
        /// Looks for the ReferenceData chunk that Write creates. If the chunk is absent, Value
        /// keeps whatever the constructor gave it and the method still reports success.
        /// </summary>
        public override bool Read(GH_IReader reader)
    {
        GH_IReader chunk = reader.FindChunk("ReferenceData");
        if (chunk != null)
            this.Value = Parse(chunk.GetString("BeamRelease"));

        return true;
        }
        /// <summary>
        /// Stores the R/F text under "BeamRelease" inside a ReferenceData chunk, which is the pair
        /// of names Read searches for.
        /// </summary>
        public override bool Write(GH_IWriter writer)
        {
            GH_IWriter chunk = writer.CreateChunk("ReferenceData");
            chunk.SetString("BeamRelease", this.ToString());

            return true;
        }
    }
    #endregion
    #region "Struct Elements"

    /// <summary>
    /// Wraps curve element attributes for wiring between components. The display text is a fixed
    /// label, and because it overrides neither Read nor Write, saving falls back to the GH_Goo base
    /// behaviour.
    /// </summary>
    public class GH_BeamAtts : GH_Goo<DALSALIO.Structure.Elements.StructElem.StructCurveElemAtts>
    {
        public GH_BeamAtts() : base(new StructCurveElemAtts())
        {
        }
        /// <summary>
        /// The copy shares ba.Value with the source, so Duplicate gives a second wrapper around the
        /// same attributes.
        /// </summary>
        public GH_BeamAtts(GH_BeamAtts ba) : base(ba.Value){    }
        public GH_BeamAtts(DALSALIO.Structure.Elements.StructElem.StructCurveElemAtts ba) : base(ba)
        {
        }

        public override string ToString()
        {
            return "MelmeBex Beam Atts";
        }
        public override IGH_Goo Duplicate() { return new GH_BeamAtts(this); }

        public override bool IsValid { get { return true; } }
        public override string TypeDescription { get { return "Structural Beam Attributes"; } }
        public override string TypeName { get { return "StrBeamAtts"; } }
    }

    /// <summary>
    /// Same pattern as GH_BeamAtts, applied to finite element attributes: a fixed display label,
    /// and a Duplicate that shares the source's Value.
    /// </summary>
    public class GH_FiniteElemAtts : GH_Goo<StructFiniteElemAtts>
    {
        public GH_FiniteElemAtts() : base(new StructFiniteElemAtts())
        {
        }
        public GH_FiniteElemAtts(GH_FiniteElemAtts atts) : base(atts.Value) { }
        public GH_FiniteElemAtts(StructFiniteElemAtts atts) : base(atts)
        {
        }

        public override string ToString()
        {
            return "MelmeBex Finite Element Atts";
        }
        public override IGH_Goo Duplicate() { return new GH_FiniteElemAtts(this); }

        public override bool IsValid { get { return true; } }
        public override string TypeDescription { get { return "Structural Finite Element Attributes"; } }
        public override string TypeName { get { return "StrFEAtts"; } }
    }

    /// <summary>
    /// Holds the settings for finite element generation in internal fields that other code reads
    /// directly. With the defaults, correction is on, the tolerance is 0 and the lowest node and
    /// element numbers are 1, so ToString gives "FiniteElementOptions True 0 1 1".
    /// </summary>
    class FiniteElementOptions
    {
        //User variables
        internal double mToleranceMetre;
        internal bool mCorrection = true;
        internal int mLowNode = 1;
        internal int mLowElem = 1;

        internal FiniteElementOptions()
        {
        }

        /// <summary>
        /// Assigns each argument straight to its field, with no range or sign checks.
        /// </summary>
        internal FiniteElementOptions(bool correction, double toleranceMetre, int loNode, int loElem)
        {
            mCorrection = correction;
            mToleranceMetre = toleranceMetre;
            mLowNode = loNode;
            mLowElem = loElem;
        }

        public override string ToString()
        {
            return "FiniteElementOptions " + mCorrection + " " + mToleranceMetre + " " + mLowNode + " " + mLowElem;
        }
    }

    /// <summary>
    /// Grasshopper wrapper for FiniteElementOptions. Duplicate wraps the same options object, and
    /// since FiniteElementOptions is a class, a change to a field made through one wrapper is also
    /// seen through its duplicates.
    /// </summary>
    class GH_FiniteElemOptions : GH_Goo<FiniteElementOptions>
    {
        internal GH_FiniteElemOptions() : base(new FiniteElementOptions())
        {
        }
        internal GH_FiniteElemOptions(FiniteElementOptions feo) : base(feo)
        {
        }
        public override IGH_Goo Duplicate() { return new GH_FiniteElemOptions(Value); }
        public override bool IsValid { get { return true; } }
        public override string ToString()
        {
            return this.Value.ToString();
        }
        public override string TypeDescription { get { return "FE Gen Options"; } }
        public override string TypeName { get { return "FEGenOptions"; } }
    }

    /// <summary>
    /// Wraps a finite element and keeps its Face mesh in mMesh. Bounds, clipping box, viewport
    /// drawing and mesh casts use mMesh, while ToString, Write and baking use Value.
    /// </summary>
    class GH_FiniteElem : GH_GeometricGoo<IStructFiniteElement>, IGH_BakeAwareData, IGH_PreviewData
    {
        /// <summary>
        /// Set from fe.Face when the element is wrapped. After the parameterless constructor it
        /// stays null, so the bounds are Empty and nothing is drawn.
        /// </summary>
        internal Mesh mMesh;

        internal GH_FiniteElem()
        {
        }

        internal GH_FiniteElem(IStructFiniteElement fe)
        {
            this.Value = fe;
            mMesh = fe.Face;
        }
        /// <summary>
        /// Unlike the other wrappers here, this copy duplicates the element through
        /// ggGHUtil.duplicateFE and takes its mesh from that copy, so the new wrapper does not
        /// share Value with the source.
        /// </summary>
        internal GH_FiniteElem(GH_FiniteElem ghfe)
        {
            this.Value = ggGHUtil.duplicateFE(ghfe.Value);
            mMesh = Value.Face;
        }

        #region GH Geometry

        /// <summary>
        /// Transforms a duplicate of the mesh, so the cached mesh used for drawing is left
        /// untouched.
        /// </summary>
        public override BoundingBox GetBoundingBox(Transform xform)
        {
            if (mMesh != null)
            {
                var m = mMesh.DuplicateMesh();
                m.Transform(xform);
                return m.GetBoundingBox(false);
            }
            return BoundingBox.Empty;
        }

        public BoundingBox CalculateBoundingBox()
        {
            return Boundingbox;
        }

        public override IGH_GeometricGoo DuplicateGeometry()
        {
            return new GH_FiniteElem(this);
        }
        /// <summary>
        /// Transform and Morph both return null, so this type offers no moved or morphed copy of
        /// itself.
        /// </summary>
        public override IGH_GeometricGoo Transform(Transform xform)
        {
            return null;
        }
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph)
        {
            return null;
        }

        public override bool LoadGeometry()
        {
            return false;
        }
        public override bool LoadGeometry(Rhino.RhinoDoc doc)
        {
            return false;
        }
        /// <summary>
        /// Uses the quick, non-accurate mesh bounds. ClippingBox and CalculateBoundingBox both
        /// return this value.
        /// </summary>
        public override BoundingBox Boundingbox { get { return (mMesh != null) ? mMesh.GetBoundingBox(false) : BoundingBox.Empty; } }

        /// <summary>
        /// Clears only Value and leaves mMesh in place, so preview drawing and bounds still work
        /// from the cached mesh afterwards.
        /// </summary>
        public override void ClearCaches()//Required to Support Load On Demand for large data objects (Index/Octree...)
        {
            this.Value = null;
        }

        public override bool IsGeometryLoaded { get { return true; } }
        public override bool IsReferencedGeometry { get { return false; } }
        public override Guid ReferenceID { get { return Guid.Empty; } set { } }

        public override bool CastFrom(object source)
        {
            return false;
        }
        /// <summary>
        /// IsAssignableFrom lets T be the mesh type itself or any base type or interface of it, so
        /// a request for a more general goo type is also answered with a mesh. The GH_Mesh case is
        /// tested first. The raw Mesh branch returns the cached mMesh instance itself, not a copy.
        /// </summary>
        public override bool CastTo<T>(ref T target)
        {
            //Cast to Rhinocommon
            if (typeof(T).IsAssignableFrom(GH_TypeLib.t_gh_mesh))
            {
                target = (T)(object)new GH_Mesh(mMesh);
                return true;
            }
            if (typeof(T).IsAssignableFrom(GH_TypeLib.t_rc_mesh))
            {
                target = (T)(object)mMesh;
                return true;
            }

            // Any other target type gets its default value and the cast reports failure.
            target = default(T);
            return false;
        }
        #endregion

        public override IGH_Goo Duplicate() { return new GH_FiniteElem(this); }
        public override bool IsValid { get { return true; } }
        public override string TypeDescription { get { return "Structural Finite Element"; } }
        public override string TypeName { get { return "FiniteElement"; } }
        /// <summary>
        /// Reads nothing and reports success, so a loaded instance keeps whatever Value its
        /// constructor set. Write stores only the element's ToString text, under "FiniteElement".
        /// </summary>
        public override bool Read(GH_IReader reader)
        {
            return true;
        }
        public override bool Write(GH_IWriter writer)
        {
            var chunk = writer.CreateChunk("ReferenceData");
            chunk.SetString("FiniteElement", Value.ToString());

            return true;
        }
        /// <summary>
        /// Ignores doc and att, hands the element to ggGHUtil.bakeFE and returns the id it gives
        /// back. The method reports success in every case.
        /// </summary>
        public bool BakeGeometry(Rhino.RhinoDoc doc, Rhino.DocObjects.ObjectAttributes att, out Guid obj_guid)
        {
            obj_guid = ggGHUtil.bakeFE(Value);
            return true;
        }

        #region IGH_BakeAware, IGH_PreviewData, IGH_BakeAwareData

        // Bounding box that completely encloses this object (preview clipping).
        public BoundingBox ClippingBox
        { get { return Boundingbox; } }
        /// <summary>
        /// Draws only when a mesh was cached. The material, colour and wire thickness come from the
        /// Grasshopper preview arguments.
        /// </summary>
        void IGH_PreviewData.DrawViewportMeshes(GH_PreviewMeshArgs args)
        {
            if (mMesh != null) args.Pipeline.DrawMeshShaded(mMesh, args.Material);
        }
        void IGH_PreviewData.DrawViewportWires(GH_PreviewWireArgs args)
        {
            if (mMesh != null) args.Pipeline.DrawMeshWires(mMesh, args.Color, args.Thickness);
        }
        #endregion IGH_BakeAware

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    #endregion
    #region GH Structure/GH_StructHelper


    /// <summary>
    /// Wraps a plain integer, so its display text reads for example "Struct Solid 5". There is no
    /// parameterless constructor, so callers must always supply a value.
    /// </summary>
    public class GH_StructSolid : GH_Goo<int>
    {
        public GH_StructSolid(int pl) : base(pl) { }
        public GH_StructSolid(GH_StructSolid pl) : base(pl.Value) { }
        public GH_StructSolid DuplicateSolid()
        {
            return new GH_StructSolid(this);
        }
        public override IGH_Goo Duplicate() { return DuplicateSolid(); }

        public override bool IsValid { get { return true; } }
        public override string ToString()
        {
            return "Struct Solid " + Value;
        }
        public override string TypeDescription { get { return "Structural Solid"; } }
        public override string TypeName { get { return "StrSolid"; } }
    }

    /// <summary>
    /// Like each GH_SSIEnum subclass below, this one only chooses the default member used by its
    /// parameterless constructor, here SAPAutoSelect.Type.I.
    /// </summary>
    public class GH_SAPAutoSelectType : GH_SSIEnum<SAPAutoSelect.Type>
    {
        public GH_SAPAutoSelectType()
            : base(SAPAutoSelect.Type.I )
        { }
        public GH_SAPAutoSelectType(SAPAutoSelect.Type a)
            : base(a)
        { }
    }

    public class GH_Direction : GH_SSIEnum<DIRECTION>
    {
        public GH_Direction() : base(DIRECTION.insertionPoint) { }
        public GH_Direction(DIRECTION a) : base(a) { }
    }

    public class GH_CartAxis : GH_SSIEnum<CARTAXIS>
    {
        public GH_CartAxis() : base(CARTAXIS.Z) { }
        public GH_CartAxis(CARTAXIS a) : base(a) { }
    }

    /// <summary>
    /// Wraps section property modifiers for in-memory use only. CastTo always fails, Read returns
    /// false, and Write adds nothing while reporting success.
    /// </summary>
    public class GH_PropSecMod : GH_Goo<StructPropSec.PROP_SEC_MOD>
    {
        public GH_PropSecMod() : base(new StructPropSec.PROP_SEC_MOD()) { }
        public GH_PropSecMod(StructPropSec.PROP_SEC_MOD a) : base(a) { }
        public GH_PropSecMod(GH_PropSecMod a) : base(a.Value) { }
        public override bool CastTo<T>(ref T target)
        {
            target = (default(T));
            return false;
        }
        public override string ToString()
        {
            return Value.ToString();
        }

        public override IGH_Goo Duplicate()
        {
            return new GH_PropSecMod(this);
        }
        public override bool IsValid { get { return true; } }
        public override string TypeDescription
        {
            get
            {
                return "StructurePropSecMod";
            }
        }
        public override string TypeName
        {
            get
            {
                return "StructurePropSecMod";
            }
        }

        public override bool Read(GH_IReader reader)
        {
            return false;
        }
        public override bool Write(GH_IWriter writer)
        {
            return true;
        }
    }

    /// <summary>
    /// Same in-memory pattern as GH_PropSecMod, applied to shell property modifiers.
    /// </summary>
    public class GH_ShellPropMod : GH_Goo<PROP_SHELL_MOD>
    {
        public GH_ShellPropMod() : base(new PROP_SHELL_MOD()) { }
        public GH_ShellPropMod(PROP_SHELL_MOD a) : base(a) { }
        public GH_ShellPropMod(GH_ShellPropMod a) : base(a.Value) { }
        public override bool CastTo<T>(ref T target)
        {
            target = (default(T));
            return false;
        }
        public override string ToString()
        {
            return Value.ToString();
        }

        public override IGH_Goo Duplicate()
        {
            return new GH_ShellPropMod(this);
        }
        public override bool IsValid { get { return true; } }
        public override string TypeDescription
        {
            get
            {
                return "StructureShellPropMod";
            }
        }
        public override string TypeName
        {
            get
            {
                return "StructureShellPropMod";
            }
        }

        public override bool Read(GH_IReader reader)
        {
            return false;
        }
        public override bool Write(GH_IWriter writer)
        {
            return true;
        }
    }
    #endregion

    #region StructLoads

    public class GH_AxisReference : GH_SSIEnum<AxisReference>
    {
        public GH_AxisReference() : base(AxisReference.LOCAL) { }
        public GH_AxisReference(AxisReference a) : base(a) { }
    }

    /// <summary>
    /// Base wrapper for load aggregates. Because Value is typed as StructLoadAggregate,
    /// GH_LoadCaseCombo and GH_AnalysisCase can store their derived objects in it.
    /// </summary>
    public class GH_LoadAggregate : GH_Goo<StructLoadAggregate>
    {
        public GH_LoadAggregate() : base( new StructLoadAggregate())
        { }
        public GH_LoadAggregate(StructLoadAggregate a) : base(a)
        { }
        public GH_LoadAggregate(GH_LoadAggregate a) : base(a.Value) { }
        public override bool CastTo<T>(ref T target)
        {
            target = (default(T));
            return false;
        }
        public override string ToString()
        {
            return Value.ToString();
        }

        /// <summary>
        /// Always builds a GH_LoadAggregate. Subclasses that do not override this method, such as
        /// GH_LoadCaseCombo and GH_AnalysisCase, therefore duplicate into the base wrapper type,
        /// still holding the same Value. GH_AnalysisCaseNL overrides it to keep its own type.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            return new GH_LoadAggregate(this);
        }
        public override bool IsValid { get { return true; } }

        public override string TypeDescription { get { return "Structural Load Case Combination"; } }
        public override string TypeName { get { return "StrLoadCaseCombo"; } }
        public override bool Read(GH_IReader reader)
        {
            return false;
        }

        public override bool Write(GH_IWriter writer)
        {
            return true;
        }
    }

    /// <summary>
    /// The default load pattern is built with 0, an empty name, the USER type and 0.
    /// </summary>
    public class GH_LoadCase : GH_Goo<SAPLoadPattern>
    {
        public GH_LoadCase() : base(new SAPLoadPattern(0, "", SAPLoadPattern.LOADTYPE.USER, 0))
        { }
        public GH_LoadCase(SAPLoadPattern a) : base(a)
        { }
        public GH_LoadCase(GH_LoadCase a) : base(a.Value) { }
        public override bool CastTo<T>(ref T target)
        {
            target = (default(T));
            return false;
        }
        public override string ToString()
        {
            return Value.ToString();
        }

        public override IGH_Goo Duplicate()
        {
            return new GH_LoadCase(this);
        }
        public override bool IsValid { get { return true; } }
        public override string TypeDescription { get { return "Structural Load Case"; } }
        public override string TypeName { get { return "StrLoadCase"; } }
        public override bool Read(GH_IReader reader)
        {
            return false;
        }

        public override bool Write(GH_IWriter writer)
        {
            return true;
        }
    }

    /// <summary>
    /// Its constructors take only StructLoadCaseCombination objects, but it reports the same type
    /// name and description as its base, GH_LoadAggregate.
    /// </summary>
    public class GH_LoadCaseCombo : GH_LoadAggregate
    {
        public GH_LoadCaseCombo() : base( new StructLoadCaseCombination())
        { }
        public GH_LoadCaseCombo(StructLoadCaseCombination a) : base(a)
        { }
        /// <summary>
        /// a.Value is typed as StructLoadAggregate, so this call binds to the base constructor that
        /// takes an aggregate, not to the copy constructor.
        /// </summary>
        public GH_LoadCaseCombo(GH_LoadCaseCombo a) : base(a.Value) { }
        public override string TypeDescription { get { return "Structural Load Case Combination"; } }
        public override string TypeName { get { return "StrLoadCaseCombo"; } }
    }

    public class GH_SAPAreaFace : GH_SSIEnum<AreaFace>
    {
        public GH_SAPAreaFace() : base(AreaFace.Bottom) { }
        public GH_SAPAreaFace(AreaFace a) : base(a) { }
    }
    public class GH_LoadCaseType : GH_SSIEnum<SAPLoadPattern.LOADTYPE>
    {
        public GH_LoadCaseType() : base(SAPLoadPattern.LOADTYPE.USER) { }
        public GH_LoadCaseType(SAPLoadPattern.LOADTYPE a) : base(a) { }
    }

    public class GH_NonPrismaticVariation : GH_SSIEnum<SapSectNonPrismatic.Variation>
    {
        public GH_NonPrismaticVariation() : base(SapSectNonPrismatic.Variation.Linear) { }
        public GH_NonPrismaticVariation(SapSectNonPrismatic.Variation a) : base(a) { }
    }

    public class GH_SolveNatureType : GH_SSIEnum<SAPSolverOptions.Nature>
    {
        public GH_SolveNatureType() : base(SAPSolverOptions.Nature.MODAL) { }
        public GH_SolveNatureType(SAPSolverOptions.Nature a) : base(a) { }
    }

    public class GH_SolveProcessType : GH_SSIEnum<SAPSolverOptions.Process>
    {
        public GH_SolveProcessType() : base(SAPSolverOptions.Process.INDEPENDENT) { }
        public GH_SolveProcessType(SAPSolverOptions.Process a) : base(a) { }
    }

    public class GH_GeometricNonLinearity : GH_SSIEnum<SAPGeometricNonLinearity>
    {
        public GH_GeometricNonLinearity() : base(SAPGeometricNonLinearity.p_Delta) { }
        public GH_GeometricNonLinearity(SAPGeometricNonLinearity a) : base(a) { }
    }

    public class GH_HingeUnloading : GH_SSIEnum<SAPHingeUnloading>
    {
        public GH_HingeUnloading() : base(SAPHingeUnloading.TO_ZERO_STIFFNESS) { }
        public GH_HingeUnloading(SAPHingeUnloading a) : base(a) { }
    }
    public class GH_DOF : GH_SSIEnum<SAPFullLoadApplicationControl.DOF>
    {
        public GH_DOF() : base(SAPFullLoadApplicationControl.DOF.UX) { }
        public GH_DOF(SAPFullLoadApplicationControl.DOF a) : base(a) { }
    }
    public class GH_LoadComboType : GH_SSIEnum<StructLoadCaseCombination.Type>
    {
        public GH_LoadComboType() : base(StructLoadCaseCombination.Type.ADD) { }
        public GH_LoadComboType(StructLoadCaseCombination.Type a) : base(a) { }
    }
    #endregion

    #region GH Result

    /// <summary>
    /// Wraps an SAP area element and keeps its Brep in mBRep, scaled by GGRhino.mScaleToCAD when
    /// wrapped. Scale changes that Brep object in place. The copy constructor shares mBRep instead
    /// of scaling again, so copies are not scaled twice.
    /// </summary>
    class GH_SAPArea : GH_GeometricGoo<SAPArea>, IGH_BakeAwareData, IGH_PreviewData
    {
        internal Brep mBRep;
        internal GH_SAPArea(SAPArea b) : base(b)
        {
            mBRep = b.Brep;
            if (mBRep != null)
                mBRep.Scale(GGRhino.mScaleToCAD);
        }
        internal GH_SAPArea()
        {
        }

        /// <summary>
        /// Copies only when the source holds a Value. Otherwise both mBRep and Value stay null, and
        /// the copy reports itself invalid.
        /// </summary>
        internal GH_SAPArea(GH_SAPArea panel)
        {
            if (panel.IsValid)
            {
                mBRep = panel.mBRep;
                this.Value = panel.Value;
            }
        }

        #region GH Geometry

        public override IGH_Goo Duplicate() { return new GH_SAPArea(this); }

        public override IGH_GeometricGoo DuplicateGeometry()
        {
            return new GH_SAPArea(this);
        }
        public override string TypeDescription
        {
            get
            {
                return "Area Element";
            }
        }
        public override string TypeName
        {
            get
            {
                return "Area Element";
            }
        }
        /// <summary>
        /// Transforms a duplicate, so the cached Brep is not moved.
        /// </summary>
        public override BoundingBox GetBoundingBox(Transform xform)
        {
            if (mBRep != null)
            {
                var b = mBRep.DuplicateBrep();
                b.Transform(xform);
                return b.GetBoundingBox(false);
            }
            return BoundingBox.Empty;
        }
        /// <summary>
        /// Returns this wrapper unchanged, whereas Transform returns null.
        /// </summary>
        public override IGH_GeometricGoo Morph(SpaceMorph xMorph)
        {
            return this;
        }

        public BoundingBox CalculateBoundingBox()
        {
            return Boundingbox;
        }

        public override IGH_GeometricGoo Transform(Transform xform)
        {
            return null;
        }

        public override bool LoadGeometry()
        {
            return false;
        }
        public override bool LoadGeometry(Rhino.RhinoDoc doc)
        {
            return false;
        }
        /// <summary>
        /// Uses accurate Brep bounds, unlike GH_FiniteElem, which asks for the quick estimate.
        /// </summary>
        public override BoundingBox Boundingbox { get { return (mBRep != null) ? mBRep.GetBoundingBox(true) : BoundingBox.Empty; } }


        public override void ClearCaches()//Required to Support Load On Demand for large data objects (Index/Octree...)
        {
            this.Value = null;
        }

        public override bool IsGeometryLoaded { get { return true; } }
        public override bool IsReferencedGeometry { get { return false; } }
        public override Guid ReferenceID { get { return Guid.Empty; } set { } }
        public override bool CastFrom(object source)
        {

            return false;
        }
        /// <summary>
        /// Needs a cached Brep, and in both branches hands out a duplicate, so whatever receives it
        /// cannot change the geometry used for preview and baking.
        /// </summary>
        public override bool CastTo<T>(ref T target)
        {
            //Cast to Rhinocommon
            if (typeof(T).IsAssignableFrom(GH_TypeLib.t_gh_brep) && (mBRep != null))
            {
                target = (T)(object)new GH_Brep(this.mBRep.DuplicateBrep());
                return true;
            }
            if (typeof(T).IsAssignableFrom(GH_TypeLib.t_rc_brep) && (mBRep != null))
            {
                target = (T)(object)this.mBRep.DuplicateBrep();
                return true;
            }

            target = default(T);
            return false;
        }
        #endregion

        /// <summary>
        /// Valid only while Value is set. After ClearCaches the wrapper therefore reports itself
        /// invalid even though mBRep remains and can still be drawn.
        /// </summary>
        public override bool IsValid { get { return (Value != null); } }

        public override bool Write(GH_IWriter writer)
        {
            return true;
        }

        /// <summary>
        /// Adds the cached, already scaled Brep to the given document with the given attributes.
        /// With no Brep it returns false and an empty id.
        /// </summary>
        public bool BakeGeometry(Rhino.RhinoDoc doc, Rhino.DocObjects.ObjectAttributes att, out Guid obj_guid)
        {
            if (mBRep != null)
            {
                obj_guid = doc.Objects.AddBrep(mBRep, att);
                return true;
            }
            obj_guid = Guid.Empty;
            return false;
        }
        #region IGH_BakeAware, IGH_PreviewData, IGH_BakeAwareData

        // Bounding box that completely encloses this object (preview clipping).
        public BoundingBox ClippingBox
        { get { return Boundingbox; } }
        void IGH_PreviewData.DrawViewportMeshes(GH_PreviewMeshArgs args)
        {
            if (mBRep != null) args.Pipeline.DrawBrepShaded(mBRep, args.Material);
        }
        void IGH_PreviewData.DrawViewportWires(GH_PreviewWireArgs args)
        {
            if (mBRep != null) args.Pipeline.DrawBrepWires(mBRep, args.Color, args.Thickness);
        }
        #endregion IGH_BakeAware
        public override string ToString()
        {
            return "Robot Panel";
        }
    }

    #region Result Attributes

    /// <summary>
    /// Wraps a base reaction result for in-memory use. CastTo always fails, Read returns false, and
    /// Write adds nothing while reporting success.
    /// </summary>
    public class GH_ResultBaseReaction : GH_Goo<ResultBaseReaction>
    {
        public GH_ResultBaseReaction() : base(new ResultBaseReaction())
        { }
        public GH_ResultBaseReaction(ResultBaseReaction a) : base(a)
        { }
        public GH_ResultBaseReaction(GH_ResultBaseReaction a) : base(a.Value) { }
        public override bool CastTo<T>(ref T target)
        {
            target = (default(T));
            return false;
        }
        public override string ToString()
        {
            return Value.ToString();
        }

        public override IGH_Goo Duplicate()
        {
            return new GH_ResultBaseReaction(this);
        }
        public override bool IsValid { get { return true; } }
        public override string TypeDescription { get { return "Structural Result Base Reaction"; } }
        public override string TypeName { get { return "StrResultBaseReaction"; } }
        public override bool Read(GH_IReader reader)
        {
            return false;
        }

        public override bool Write(GH_IWriter writer)
        {
            return true;
        }
    }
    #endregion

    /// <summary>
    /// Has no parameterless constructor, so an instance always starts from an SAPLoadCase passed to
    /// the base aggregate wrapper.
    /// </summary>
    public class GH_AnalysisCase : GH_LoadAggregate
    {
        public GH_AnalysisCase(SAPLoadCase a) : base(a)
        { }
        public GH_AnalysisCase(GH_AnalysisCase a) : base(a.Value) { }
        public override string TypeDescription { get { return "Structural AnalysisCase"; } }
        public override string TypeName { get { return "StrAnalysisCase"; } }
    }

    public class GH_AnalysisCaseNL : GH_AnalysisCase
    {
        public GH_AnalysisCaseNL(SAPLoadCaseNonLinear a) : base( a)
        { }
        /// <summary>
        /// Casts Value back to SAPLoadCaseNonLinear. The cast throws InvalidCastException if Value
        /// was replaced with an object of another type after construction.
        /// </summary>
        public GH_AnalysisCaseNL(GH_AnalysisCaseNL a) : base((SAPLoadCaseNonLinear)a.Value) { }
        public override IGH_Goo Duplicate() { return new GH_AnalysisCaseNL(this); }
        public override string TypeDescription { get { return "Structural Analysis Case Non Linear"; } }
        public override string TypeName { get { return "StrAnalysisCaseNL"; } }
    }
    /// <summary>
    /// Wraps load application control settings, following the same in-memory pattern as the other
    /// option wrappers: CastTo fails, Read returns false, and Write adds nothing.
    /// </summary>
    public class GH_FullLoadApplicationControl : GH_Goo<SAPFullLoadApplicationControl>
    {
        public GH_FullLoadApplicationControl() : base(new SAPFullLoadApplicationControl())
        { }
        public GH_FullLoadApplicationControl(SAPFullLoadApplicationControl a) : base(a)
        { }
        public GH_FullLoadApplicationControl(GH_FullLoadApplicationControl a) : base(a.Value) { }
        public override bool CastTo<T>(ref T target)
        {
            target = (default(T));
            return false;
        }
        public override string ToString()
        {
            return Value.ToString();
        }

        public override IGH_Goo Duplicate()
        {
            return new GH_FullLoadApplicationControl(this);
        }
        public override bool IsValid { get { return true; } }
        public override string TypeDescription { get { return "Structural Load Application Control"; } }
        public override string TypeName { get { return "StrLoadAppCtrl"; } }
        public override bool Read(GH_IReader reader)
        {
            return false;
        }

        public override bool Write(GH_IWriter writer)
        {
            return true;
        }
    }

    /// <summary>
    /// Wraps nonlinear solution options, following the same pattern as
    /// GH_FullLoadApplicationControl.
    /// </summary>
    public class GH_NonLinearSolutionOptions : GH_Goo<SAPNonLinearSolutionOptions>
    {
        public GH_NonLinearSolutionOptions() : base(new SAPNonLinearSolutionOptions())
        { }
        public GH_NonLinearSolutionOptions(SAPNonLinearSolutionOptions a) : base(a)
        { }
        public GH_NonLinearSolutionOptions(GH_NonLinearSolutionOptions a) : base(a.Value) { }
        public override bool CastTo<T>(ref T target)
        {
            target = (default(T));
            return false;
        }
        public override string ToString()
        {
            return Value.ToString();
        }

        public override IGH_Goo Duplicate()
        {
            return new GH_NonLinearSolutionOptions(this);
        }
        public override bool IsValid { get { return true; } }
        public override string TypeDescription { get { return "Non Linear Solution Options"; } }
        public override string TypeName { get { return "NLSolOpt"; } }
        public override bool Read(GH_IReader reader)
        {
            return false;
        }

        public override bool Write(GH_IWriter writer)
        {
            return true;
        }
    }

    #endregion
}
