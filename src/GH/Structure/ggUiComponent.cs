/*
 * Grasshopper components for structural models: two split a beam into its section property id,
 * axis curve, node ids and orientation, and one looks up a frame section by name. One bundles
 * optional frame-property settings into a parameters object, and two build isotropic or
 * orthotropic elastic materials. The material components register each material they create
 * through allocateMaterial into mExistData and release every recorded entry in ClearData before
 * base clearing. Input indices read in SolveInstance follow the registration order in
 * RegisterInputParams, so reordering inputs requires changing both.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using resourceLibrary.Properties;

using DALSALIO.Structure;
using DALSALIO.DALSALIORhino;
using DALSALIO.Structure.Props;
using DALSALIO.Structure.SAP;
using DALSALIO.Structure.Elements;

namespace DALSALIO.GH.Structure
{
	/// <summary>
	/// Exposes a beam's property id, axis, end nodes, local plane, name and unique id.
	/// </summary>
	public class ggDecomposeBeam : ggGHCompStructureElement
	{

		public ggDecomposeBeam()
		  : base(ggGH.mPref + "Decompose" + ggCreateBeam.mLabel, "gg" + ggCreateBeam.mLabel, "Decompose Structural " + ggCreateBeam.mLabel + "Part")
		{
		}

		public override GH_Exposure Exposure => GH_Exposure.quarternary;

		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddGeometryParameter("Structure Model Beam", "B", "Structural Model Beam", GH_ParamAccess.item);
		}

		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddIntegerParameter("Prop", "P", "Model id of Section Property", GH_ParamAccess.item);
			pManager.AddCurveParameter("Axis", "A", "Axis Curve", GH_ParamAccess.item);
			pManager.AddIntegerParameter("Node A", "A", "First Node", GH_ParamAccess.item);
			pManager.AddIntegerParameter("Node B", "B", "Second Node", GH_ParamAccess.item);
			pManager.AddPlaneParameter("Orientation", "O", "Orientation Vector", GH_ParamAccess.item);
			pManager.AddTextParameter("Name", "N", "Name", GH_ParamAccess.item);
			pManager.AddTextParameter("Id", "I", "Unique Identifier", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			// Nothing is output when input 0 cannot be read as a beam.
			GH_Beam ghBeam = null;
			if (DA.GetData(0, ref ghBeam))
			{
				IStructBeam beam = ghBeam.Value;

				DA.SetData(0, new GH_Integer(beam.PropID));

				Curve curve = beam.Curve;

				DA.SetData(1, new GH_Curve(beam.Curve));
				DA.SetData(2, new GH_Integer(beam.NodeA));
				DA.SetData(3, new GH_Integer(beam.NodeB));

				// Both vectors are unitized before the cross product so the y axis follows only
				// their directions.
				Vector3d zVector = beam.OrientZ;
				Vector3d xVector = curve.TangentAtStart;
				zVector.Unitize();
				xVector.Unitize();


				// y = z × x; for orientation z=(0,0,1) and a start tangent x=(1,0,0) this gives
				// y=(0,1,0), so the plane sits at the curve start with x along the axis.
				Vector3d yVector = Vector3d.CrossProduct(zVector, xVector);
				DA.SetData(4, new Plane(curve.PointAtStart, xVector, yVector));

				DA.SetData(5, beam.Name);
				DA.SetData(6, beam.Uuid.ToString());
			}
		}
		public override Guid ComponentGuid
		{
			get
			{
				return new Guid("{80A85D4D-6947-4D31-8B7F-98E0F0498135}");
			}
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return ggGH.mAddBeam;
			}
		}
	}

	/// <summary>
	/// Same inputs and first four outputs as ggDecomposeBeam, but it returns the raw OrientZ vector
	/// instead of a plane and has no name or id outputs.
	/// </summary>
	public class ggDecomposeBeamSS : ggGHCompStructureElement
	{

		public ggDecomposeBeamSS()
		  : base(ggGH.mPref + "Decompose" + ggCreateBeam.mLabel, "gg" + ggCreateBeam.mLabel, "Decompose Structural " + ggCreateBeam.mLabel + "Part")
		{
		}

		public override GH_Exposure Exposure => GH_Exposure.hidden;

		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddGeometryParameter("Structure Model Beam", "B", "Structural Model Beam", GH_ParamAccess.item);
		}

		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddIntegerParameter("Prop", "P", "Model id of Section Property", GH_ParamAccess.item);
			pManager.AddCurveParameter("Axis", "A", "Axis Curve", GH_ParamAccess.item);
			pManager.AddIntegerParameter("Node A", "A", "First Node", GH_ParamAccess.item);
			pManager.AddIntegerParameter("Node B", "B", "Second Node", GH_ParamAccess.item);
			pManager.AddVectorParameter("Orientation", "O", "Orientation Vector", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			GH_Beam ghBeam = null;
			if (DA.GetData(0, ref ghBeam))
			{
				IStructBeam beam = ghBeam.Value;

				DA.SetData(0, new GH_Integer(beam.PropID));
				DA.SetData(1, new GH_Curve(beam.Curve));
				DA.SetData(2, new GH_Integer(beam.NodeA));
				DA.SetData(3, new GH_Integer(beam.NodeB));
				// The vector is passed through as stored, with no unitizing or tangent-based
				// frame.
				DA.SetData(4, new GH_Vector(beam.OrientZ));
			}
		}
		public override Guid ComponentGuid
		{
			get
			{
				return new Guid("{4B016166-13A4-4768-9803-7883A07D1F56}");
			}
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return ggGH.mAddBeam;
			}
		}
	}


	/// <summary>
	/// Looks up a section property by name through ggGHUtil.findSection.
	/// </summary>
	public class ggFindSectionProperty : ggGHCompStructureAttribute
	{
		public ggFindSectionProperty()
		  : base(ggGH.mPref + "FindFrameProp", "ggFFP", "Find Frame Property")
		{
		}

		public override GH_Exposure Exposure => GH_Exposure.quarternary;


		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddGenericParameter("FrameProperty ", "P", "Frame Property", GH_ParamAccess.item);
		}

		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddTextParameter("Name", "N", "Name for Property", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			// Starts empty so an unconnected name input still reaches the lookup.
			string name = "";
			DA.GetData(0, ref name);

			StructPropSec prop = ggGHUtil.findSection(name);

			// An unmatched name raises an error and leaves the output empty.
			if (prop == null)
			{
				AddRuntimeMessage(GH_RuntimeMessageLevel.Error, name + " not recognized as a generated profile!");
				return;
			}

			DA.SetData(0, new GH_StructPropSec(prop));
		}

		public override Guid ComponentGuid
		{
			get
			{
				return new Guid("{DB412790-0E89-4AC3-9627-AAFF3EE7DFA3}");
			}
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Resources.props;
			}
		}
	}
	public class ggSectionPropertyParameters : ggGHCompStructureAttribute
	{
		public ggSectionPropertyParameters()
		  : base(ggGH.mPref + "FramePropertyParams", "ggFPP", "Frame Property Parameters")
		{
		}

		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddGenericParameter("FramePropParams", "P", "Frame Property Parameters", GH_ParamAccess.item);
		}
		public override GH_Exposure Exposure => GH_Exposure.quarternary;

		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			// Color defaults to Color.Empty; the insert point parameter is seeded with a default
			// GH_StructPropInsertPoint so it has a value when unconnected.
			pManager.AddColourParameter("Color", "C", "Color", GH_ParamAccess.item, System.Drawing.Color.Empty);
			ggParamInsertPoint p = new ggParamInsertPoint();
			p.SetPersistentData(new GH_StructPropInsertPoint());
			pManager.AddParameter(p, "Insert Point", "I", "Insert Point", GH_ParamAccess.item);
			pManager.AddGenericParameter("Property Section Modifier", "M", "Optional Property Section Modifiers", GH_ParamAccess.item);

			pManager.AddTextParameter("Notes", "N", "Optional Notes", GH_ParamAccess.item, "");
			pManager.AddTextParameter("GUID", "G", "Optional Global Unique Identifier", GH_ParamAccess.item, "");
			pManager.AddNumberParameter("Tolerance for geometry detection", "T", "Tolerance for converting Geometry to user profile", GH_ParamAccess.item, 0.01 * GGRhino.mScaleToCAD);

			// Indices 0, 2 and 5 are color, modifier and tolerance.
			pManager[0].Optional = pManager[2].Optional = pManager[5].Optional = true;
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{

			// Local defaults stay in place whenever the matching GetData call yields nothing.
			GH_Number tolerance = new GH_Number(0.01 * GGRhino.mScaleToCAD);
			GH_Colour ghcolour = new GH_Colour();
			StructPropSec.PROP_SEC_MOD modifier = null;
			GH_PropSecMod ghmod = null;
			GH_String ghnotes = new GH_String("");
			GH_String ghguid = new GH_String("");

			DA.GetData(0, ref ghcolour);

			GH_StructPropInsertPoint ghInsPt = new GH_StructPropInsertPoint();
			DA.GetData<GH_StructPropInsertPoint>(1, ref ghInsPt);

			// The modifier stays null unless input 2 provides one.
			if (DA.GetData(2, ref ghmod))
			{
				modifier = ghmod.Value;
			}

			DA.GetData(3, ref ghnotes);
			DA.GetData(4, ref ghguid);

			DA.GetData(5, ref tolerance);
			// A new GUID is generated up front; it is replaced only by a non-empty input that
			// parses, and a parse failure keeps the generated one and adds a warning.
			Guid m_guid = Guid.NewGuid();
			try
			{
				if (!string.IsNullOrEmpty(ghguid.Value)) { m_guid = new Guid(ghguid.Value); }
			}
			catch (Exception) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid GUID, a new one is used"); }

			// Argument order here must match the StructPropSec.Parameters constructor: modifier,
			// notes, guid, tolerance, color, insert point.
			var parms = new StructPropSec.Parameters(modifier, ghnotes.Value, m_guid, tolerance.Value,
			  ghcolour.Value, ghInsPt.Value);

			GH_StructPropSecParams o = new GH_StructPropSecParams(parms);

			DA.SetData(0, o);
		}

		public override Guid ComponentGuid
		{
			get
			{
				return new Guid("{0D915255-B762-489E-B709-54B4D0190B61}");
			}
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Resources.props;
			}
		}
	}


	/// <summary>
	/// Builds an elastic isotropic SapMaterial from name, modulus, Poisson's ratio, shear modulus,
	/// density, thermal coefficient and damping ratio.
	/// </summary>
	public class ggCreateEIMaterial : ggGHCompStructureAttribute
	{
		public ggCreateEIMaterial()
		  : base(ggGH.mPref + "Create Elastic Isotropic Material", "ggEIM", "Create Elastic Isotropic Material")
		{
		}

		public override GH_Exposure Exposure => GH_Exposure.secondary | GH_Exposure.obscure;
		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddTextParameter("Name", "N", "Name", GH_ParamAccess.item);
			pManager.AddTextParameter("Desc", "D", "Desc", GH_ParamAccess.item, "");
			pManager.AddNumberParameter("Elastic Modulus Pa", "E", "Elastic Modulus Pascal", GH_ParamAccess.item, 205e9);
			pManager.AddNumberParameter("Poisson's Ratio", "ν", "Poisson's Ratio", GH_ParamAccess.item, 0.3d);
			pManager.AddNumberParameter("Shear Modulus Pa", "G", "Shear Modulus Pascal, 0 autocalc G = E /(2*1+ν)", GH_ParamAccess.item, 0d);
			pManager.AddNumberParameter("Density", "ρ", "Density kg/m3", GH_ParamAccess.item, 7850d);
			pManager.AddNumberParameter("Coefficient of Thermal expansion", "α", "Coefficient of Thermal expansion / degree celsius", GH_ParamAccess.item, 0.000012d);
			pManager.AddNumberParameter("Damping Ratio", "%", "Damping Ratio", GH_ParamAccess.item, 0d);
		}

		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddGenericParameter("Material", "M", "Structural Material", GH_ParamAccess.item);
		}

		/// <summary>
		/// Releases every material recorded by SolveInstance before emptying the list, then lets
		/// the base clear its data.
		/// </summary>
		public override void ClearData()
		{
			for (int i = 0; i < mExistData.Count; i++)
			{
				ggGHUtil.releaseMaterial(mExistData[i]);
			}

			mExistData.Clear();
			base.ClearData();
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			string iName = null, iDesc = null;
			double iE = 0, niu = 0, iG = 0, dens = 0, alpha = 0, damping_ratio = 0;

			// Without a name no material is built and the output stays empty.
			if (DA.GetData(0, ref iName))
			{
				DA.GetData(1, ref iDesc);
				DA.GetData(2, ref iE);
				DA.GetData(3, ref niu);
				// G is computed from E and ν before reading input 4, so the derived value survives
				// if that input yields nothing.
				iG = iE / (2 * (1 + niu));
				DA.GetData(4, ref iG);
				// A shear modulus of 0, the input default, means derive it: with E=205e9 and
				// ν=0.3, G = 205e9 / (2 × 1.3) ≈ 78.85e9.
				if (iG == 0) iG = iE / (2 * (1 + niu));
				DA.GetData(5, ref dens);
				DA.GetData(6, ref alpha);
				DA.GetData(7, ref damping_ratio);

				// The material is created with id 0 and registered via allocateMaterial; the
				// returned entry is kept for release in ClearData.
				var mat = new SapMaterial(0, iName, iE, niu, iG, dens, alpha, damping_ratio);
				mat.Description = iDesc;
				mExistData.Add(ggGHUtil.allocateMaterial(mat));

				GH_StructMaterial o = new GH_StructMaterial(mat);
				DA.SetData(0, o);
			}
		}

		public override bool Write(GH_IO.Serialization.GH_IWriter writer)
		{
			return base.Write(writer);
		}

		public override Guid ComponentGuid
		{
			get
			{
				return new Guid("{9A1809EE-7CB1-41CF-BAD3-521706413286}");
			}
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Resources.rhMaterial;
			}
		}
	}
	/// <summary>
	/// Builds a SapMaterialOrtho whose moduli, Poisson's ratios, thermal coefficients and shear
	/// moduli are each given per axis as X, Y and Z vector components.
	/// </summary>
	public class ggCreateOrthotropicMaterial : ggGHCompStructureAttribute
	{
		public ggCreateOrthotropicMaterial()
		  : base(ggGH.mPref + "Create Elastic Orthotropic Material", "ggEOM", "Create Elastic Orthotropic Material")
		{
		}

		public override GH_Exposure Exposure => GH_Exposure.secondary | GH_Exposure.obscure;
		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddTextParameter(GH_NameConst.iStructMaterialName, GH_NameConst.iStructMaterialName.Substring(0, 1), GH_NameConst.iStructMaterialName, GH_ParamAccess.item);
			pManager.AddVectorParameter("Elastic Modulus Pa", "E", "Elastic Modulus Pascal", GH_ParamAccess.item, new Vector3d(205e9, 205e9, 205e9));
			pManager.AddVectorParameter("Poisson's Ratio", "ν", "Poisson's Ratio x", GH_ParamAccess.item, new Vector3d(0.3d, 0.3d, 0.3d));
			pManager.AddNumberParameter("Density", GH_NameConst.iStructDensity, GH_NameConst.iStructDensity + " kg/m3", GH_ParamAccess.item, 7850d);
			pManager.AddVectorParameter("Coefficient of Thermal expansion", "α", "Coefficient of Thermal expansion" + "μ/degree celsius", GH_ParamAccess.item, new Vector3d(0.000012d, 0.000012d, 0.000012d));
			pManager.AddVectorParameter("Shear Modulus Pa", "G", "Shear Modulus Pascal , 0 autocalc G = E /(2*1+ν)", GH_ParamAccess.item, new Vector3d(0d, 0d, 0d));
			pManager.AddColourParameter("Color", "C", "Color", GH_ParamAccess.item, Color.Empty);
			// Indices 5 and 6 are shear modulus and color.
			pManager[5].Optional = pManager[6].Optional = true;
		}

		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddGenericParameter("Othotropic Material", "M", "Structural Orthotropic Material", GH_ParamAccess.item);
		}

		public override void ClearData()
		{
			for (int i = 0; i < mExistData.Count; i++)
			{
				ggGHUtil.releaseMaterial(mExistData[i]);
			}

			mExistData.Clear();
			base.ClearData();
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			GH_String iName = null;
			GH_Number dens = null;
			GH_Vector nuvec = null, evec = null, g12vec = null, alphavec = null;

			GH_Colour col = new GH_Colour(Color.Empty);

			if (DA.GetData(0, ref iName))
			{
				// The counter walks inputs 1 to 6 in registration order: E, ν, density, α, G,
				// color.
				int c = 1;
				DA.GetData(c++, ref evec);
				DA.GetData(c++, ref nuvec);
				DA.GetData(c++, ref dens);
				DA.GetData(c++, ref alphavec);

				// A default G vector is derived per axis before reading input 5, so it survives if
				// that input yields nothing.
				GH_Vector gIsotropicvec = new GH_Vector(new Vector3d(evec.Value.X / (2 * (1 + nuvec.Value.X)), evec.Value.Y / (2 * (1 + nuvec.Value.Y)), evec.Value.Z / (2 * (1 + nuvec.Value.Z))));
				DA.GetData(c++, ref gIsotropicvec);
				Vector3d gIsotropic = gIsotropicvec.Value;

				// Each zero component is derived on its own axis: an input G of (80e9, 0, 0) with
				// E of 205e9 and ν of 0.3 on every axis gives (80e9, ≈78.85e9, ≈78.85e9).
				if (gIsotropic.X == 0)
				{
					Vector3d e = evec.Value;
					gIsotropic.X = e.X / (2 * (1 + nuvec.Value.X));
				}
				if (gIsotropic.Y == 0)
				{
					Vector3d e = evec.Value;
					gIsotropic.Y = e.Y / (2 * (1 + nuvec.Value.Y));
				}
				if (gIsotropic.Z == 0)
				{
					Vector3d e = evec.Value;
					gIsotropic.Z = e.Z / (2 * (1 + nuvec.Value.Z));
				}
				DA.GetData(c++, ref col);

				// Arguments go in order E xyz, ν xyz, density, α xyz, G xyz; the color is set
				// afterwards on the material.
				var mat = new SapMaterialOrtho(0, iName.Value, evec.Value.X, evec.Value.Y, evec.Value.Z, nuvec.Value.X, nuvec.Value.Y, nuvec.Value.Z, dens.Value, alphavec.Value.X, alphavec.Value.Y, alphavec.Value.Z, gIsotropic.X, gIsotropic.Y, gIsotropic.Z);
				mat.Color = col.Value;
				mExistData.Add(ggGHUtil.allocateMaterial(mat));

				GH_StructMaterial o = new GH_StructMaterial(mat);
				DA.SetData(0, o);
			}
		}

		public override bool Write(GH_IO.Serialization.GH_IWriter writer)
		{
			return base.Write(writer);
		}

		public override Guid ComponentGuid
		{
			get
			{
				return new Guid("{89E662B2-1425-417F-8257-5FDA6C7DEBBC}");
			}
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Resources.rhMaterial;
			}
		}
	}
}
