/*
 * Defines isotropic and orthotropic materials, shell and frame section properties, and the enums
 * they use, with every value in SI. The two material types write themselves as a quoted name
 * followed by keyword and value pairs, and SapMaterial.Parse reads that text back and picks the
 * type from the keys it finds. Section and shell properties carry modifier sets whose factors all
 * default to 1 and which print in fixed order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using DALSALIO.Structure.SAP;

namespace DALSALIO.Structure
{
    /// <summary>A material: SI values (Pa, kg/m3, 1/degree).</summary>
    public abstract class StructMaterial : StructObj
    {
        public string Description { get; set; }
        public Color Color { get; set; }
        public double Density { get; set; }

        public static StructMaterial Default()
        {
            // The default is steel with E 205e9 Pa, the nu argument 0.3, G = E / 2.6 ≈ 78.8e9 Pa,
            // which equals E / (2(1 + 0.3)), density 7850 kg/m3, alpha 1.2e-5 and damping 0.
            return new SapMaterial(0, "Steel", 205e9, 0.3, 205e9 / 2.6, 7850, 1.2e-5, 0);
        }
    }
}

namespace DALSALIO.Structure.SAP
{
    /// <summary>An elastic isotropic material.</summary>
    public class SapMaterial : StructMaterial
    {
        /// <summary>
        /// U holds the constructor's nu argument and A holds alpha.
        /// </summary>
        public double E, U, G, A, DampRatio;

        public SapMaterial(int id, string name, double e, double nu, double g, double density, double alpha, double dampingRatio)
        {
            ID = id;
            Name = name ?? "";
            E = e; U = nu; G = g; Density = density; A = alpha; DampRatio = dampingRatio;
        }

        public override string ToString()
        {
            // Keyword names here must match the ones Parse looks up.
            return "Material \"" + Name + "\" E " + E2K.num(E) + " U " + E2K.num(U) + " G " + E2K.num(G) + " RHO " + E2K.num(Density)
                + " A " + E2K.num(A) + " DAMPRATIO " + E2K.num(DampRatio);
        }

        /// <summary>Reads a material back from its text (ToString of an isotropic or orthotropic material).</summary>
        public static StructMaterial Parse(string text)
        {
            // The name runs between the first two quotes, so a name that contains a quote is cut
            // short.
            int q0 = text.IndexOf('"'), q1 = text.IndexOf('"', q0 + 1);
            string name = text.Substring(q0 + 1, q1 - q0 - 1);
            string[] w = text.Substring(q1 + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, double> v = new Dictionary<string, double>();
            // Words are read in pairs after the name. A trailing unpaired word is ignored, and a
            // repeated key keeps its last value.
            for (int i = 0; i + 1 < w.Length; i += 2)
                v[w[i]] = double.Parse(w[i + 1], CultureInfo.InvariantCulture);
            // The presence of E1 selects the orthotropic type. Any key that the chosen type reads
            // but the text lacks makes the lookup throw, and parsed materials get ID 0.
            if (v.ContainsKey("E1"))
                return new SapMaterialOrtho(0, name, v["E1"], v["E2"], v["E3"], v["U12"], v["U13"], v["U23"], v["RHO"],
                    v["A1"], v["A2"], v["A3"], v["G12"], v["G13"], v["G23"]);
            return new SapMaterial(0, name, v["E"], v["U"], v["G"], v["RHO"], v["A"], v["DAMPRATIO"]);
        }
    }

    /// <summary>An elastic orthotropic material.</summary>
    public class SapMaterialOrtho : StructMaterial
    {
        public double E1, E2, E3, U12, U13, U23, A1, A2, A3, G12, G13, G23;

        public SapMaterialOrtho(int id, string name, double e1, double e2, double e3, double u12, double u13, double u23, double density,
            double a1, double a2, double a3, double g12, double g13, double g23)
        {
            ID = id;
            Name = name ?? "";
            E1 = e1; E2 = e2; E3 = e3; U12 = u12; U13 = u13; U23 = u23; Density = density;
            A1 = a1; A2 = a2; A3 = a3; G12 = g12; G13 = g13; G23 = g23;
        }

        public override string ToString()
        {
            // Prints no damping ratio, and the orthotropic branch of Parse does not read one.
            return "Material \"" + Name + "\" E1 " + E2K.num(E1) + " E2 " + E2K.num(E2) + " E3 " + E2K.num(E3) + " U12 " + E2K.num(U12)
                + " U13 " + E2K.num(U13) + " U23 " + E2K.num(U23) + " A1 " + E2K.num(A1) + " A2 " + E2K.num(A2) + " A3 " + E2K.num(A3)
                + " G12 " + E2K.num(G12) + " G13 " + E2K.num(G13) + " G23 " + E2K.num(G23) + " RHO " + E2K.num(Density);
        }
    }

    /// <summary>Insertion (cardinal) points of a frame section, numbered as ETABS does; Middle9 is the middle centre.</summary>
    public static class SAPSect
    {
        public enum Cardinal
        {
            /// <summary>
            /// Values run from 1 upward in order, so Centroid is 10, ShearCenter 11 and Middle9 12.
            /// </summary>
            BL_BL = 1, BC_BC, BR_BR, ML_ML, MC_MC, MR_MR, TL_TL, TC_TC, TR_TR, Centroid, ShearCenter, Middle9
        }
    }

    public enum ShellType
    {
        /// <summary>
        /// Numbered from 1: ShellThin is 1 and Shell is 6.
        /// </summary>
        ShellThin = 1, ShellThick, PlateThin, PlateThick, Membrane, Shell
    }

    /// <summary>A shell property: a slab (AreaType.Shell) or a wall (AreaType.Thick); thicknesses in metres.</summary>
    public class SapShell : Props.Struct2DProp
    {
        public enum AreaType { Shell, Thick }

        public class PROP_SHELL_MOD
        {
            /// <summary>
            /// All ten factors default to 1.
            /// </summary>
            public double f11 = 1, f22 = 1, f12 = 1, m11 = 1, m22 = 1, m12 = 1, v13 = 1, v23 = 1, mass = 1, weight = 1;

            public override string ToString()
            {
                // Prints the ten factors separated by spaces, in field order.
                return string.Join(" ", new[] { f11, f22, f12, m11, m22, m12, v13, v23, mass, weight }.Select(E2K.num));
            }
        }

        /// <summary>
        /// The constructor does not set this, so it stays at Shell and ToString says "Slab" until
        /// it is changed.
        /// </summary>
        public AreaType mAreaType;
        public ShellType Type { get; set; }
        public bool DrillingDOF { get; set; }
        public double MaterialAngle { get; set; }
        public double Bending { get; set; }
        public PROP_SHELL_MOD Modifiers { get; set; }

        public SapShell(string name, ShellType type, bool drillingDOF, StructMaterial material, double materialAngle, double thickness,
            double bending, Color color, PROP_SHELL_MOD modifiers)
        {
            Name = name ?? "";
            Type = type;
            DrillingDOF = drillingDOF;
            Material = material;
            MaterialAngle = materialAngle;
            Thickness = thickness;
            Bending = bending;
            Color = color;
            Modifiers = modifiers;
        }

        public override string ToString()
        {
            return (mAreaType == AreaType.Thick ? "Wall " : "Slab ") + Name + " " + Type + " t=" + E2K.num(Thickness);
        }
    }
}

namespace DALSALIO.Structure.Props
{
    using DALSALIO.Structure.SAP;

    /// <summary>A frame section: a catalogue shape, or a shape with its sizes (metres).</summary>
    public class StructPropSec : StructObj
    {
        public class PROP_SEC_MOD
        {
            public double A = 1, A2 = 1, A3 = 1, J = 1, I2 = 1, I3 = 1, M = 1, W = 1;

            public override string ToString()
            {
                return "AMOD " + E2K.num(A) + "  A2MOD " + E2K.num(A2) + "  A3MOD " + E2K.num(A3) + "  JMOD " + E2K.num(J)
                    + "  I2MOD " + E2K.num(I2) + "  I3MOD " + E2K.num(I3) + "  MMOD " + E2K.num(M) + "  WMOD " + E2K.num(W);
            }
        }

        public class Parameters
        {
            public PROP_SEC_MOD Modifier;
            public string Notes = "";
            public Guid Guid = Guid.Empty;
            /// <summary>
            /// A new Parameters starts with tolerance 0.01, an empty colour and the centroid as
            /// insertion point.
            /// </summary>
            public double Tolerance = 0.01;
            public Color Color = Color.Empty;
            public SAPSect.Cardinal InsertPoint = SAPSect.Cardinal.Centroid;

            public Parameters()
            {
            }

            public Parameters(PROP_SEC_MOD modifier, string notes, Guid guid, double tolerance, Color color, SAPSect.Cardinal insertPoint)
            {
                Modifier = modifier;
                // Null notes become "".
                Notes = notes ?? "";
                Guid = guid;
                Tolerance = tolerance;
                Color = color;
                InsertPoint = insertPoint;
            }
        }

        public StructMaterial Material { get; set; }
        /// <summary>Catalogue shape name, or the ETABS shape type when sized ("Rectangular", "Circle", "Pipe", "Box", "I/Wide Flange").</summary>
        public string Shape { get; set; }
        public string File { get; set; }
        public bool IsCatalogue { get; set; }
        /// <summary>Sizes in metres, by their ETABS names (D, B, TF, TW, T).</summary>
        public Dictionary<string, double> Sizes { get; private set; }
        public Parameters Params { get; set; }

        public StructPropSec()
        {
            // Sizes and Params exist from construction onward, so a new section never has them
            // null.
            Sizes = new Dictionary<string, double>();
            Params = new Parameters();
        }

        public override string ToString()
        {
            return "Section " + ID + " " + Name + " " + Shape;
        }
    }

    /// <summary>A shell property (slab or wall).</summary>
    public class Struct2DProp : StructObj
    {
        public class Parameters
        {
        }

        public StructMaterial Material { get; set; }
        /// <summary>Thickness in metres.</summary>
        public double Thickness { get; set; }
        public Color Color { get; set; }
    }
}
