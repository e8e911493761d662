/*
 * Converts a structural model to and from e2k text. write builds a Layout that merges node heights
 * and storey elevations into stories and merges node positions into plan points, then emits
 * records section by section, dividing every SI quantity by the factors from units. read first
 * splits all lines into word lists and rebuilds the stories bottom-up. It then creates materials,
 * sections, shell properties, lines, areas, point assigns, loads and combinations in that order,
 * multiplying back to SI. Records refer to each other only by name or label, so read resolves them
 * through dictionaries filled in that order, and it makes nodes lazily per plan label and story.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Rhino.Geometry;
using DALSALIO.Structure.Elements;
using DALSALIO.Structure.Elements.StructElem;
using DALSALIO.Structure.Props;
using DALSALIO.Structure.SAP;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.Structure
{
    /// <summary>
    /// The ETABS text file (.e2k): the records this product writes and reads. Every node is a plan point on a story;
    /// a plan point is labelled by the lowest ID of its nodes, lines and areas by their IDs.
    /// </summary>
    public static class E2K
    {
        /// <summary>
        /// Tolerance in model units (metres) for merging heights into one story and XY positions
        /// into one plan point.
        /// </summary>
        const double mTol = 1e-5;

        /// <summary>A number as the file writes it (invariant culture).</summary>
        public static string num(double v)
        {
            // G10 keeps up to ten significant digits and the invariant culture always writes a
            // dot, so dbl parses the text back; 0.1 + 0.2 is written 0.3.
            return v.ToString("G10", CultureInfo.InvariantCulture);
        }

        static string q(string s)
        {
            return "\"" + s + "\"";
        }

        /// <summary>The words of the units and their sizes: newtons per force unit, metres per length unit.</summary>
        public static void units(SAPModel.UNITS u, out string force, out string length, out string temperature, out double newtons, out double metres)
        {
            // Splits the enum name at underscores into force, length and temperature words; a name
            // of the form Kn_m_C gives KN, M and C, with sizes 1000 N and 1 m.
            string[] p = u.ToString().Split('_');
            force = p[0].ToUpperInvariant();
            length = p[1].ToUpperInvariant();
            temperature = p[2];
            newtons = forceSize(force);
            metres = lengthSize(length);
        }

        /// <summary>
        /// Newtons in one unit of the named force; a word not listed counts as newtons.
        /// </summary>
        static double forceSize(string f)
        {
            switch (f)
            {
                case "LB": return 4.4482216152605;
                case "KIP": return 4448.2216152605;
                case "KN": return 1000;
                case "KGF": return 9.80665;
                case "TON": return 9806.65;
                default: return 1;
            }
        }

        /// <summary>
        /// Metres in one unit of the named length; a word not listed counts as metres.
        /// </summary>
        static double lengthSize(string l)
        {
            switch (l)
            {
                case "IN": return 0.0254;
                case "FT": return 0.3048;
                case "MM": return 0.001;
                case "CM": return 0.01;
                default: return 1;
            }
        }

        /// <summary>
        /// Indexed by the integer value of SAPLoadPattern.LOADTYPE on write; read looks a name up
        /// here and takes index 0 or a missing name as OTHER.
        /// </summary>
        static readonly string[] mPatternTypes = { "", "Dead", "Super Dead", "Live", "Reducible Live", "Seismic", "Wind", "Snow", "Other", "Move", "Temperature", "Roof Live", "Notional", "User" };
        /// <summary>
        /// Indexed by the integer value of StructLoadCaseCombination.Type on write; on read an
        /// unknown name falls back to index 0.
        /// </summary>
        static readonly string[] mComboTypes = { "Linear Add", "Envelope", "Absolute Add", "SRSS", "Range Add" };

        /// <summary>Stories and plan points of a model.</summary>
        class Layout
        {
            /// <summary>
            /// Story elevations in ascending order, with the story name at the same index in Names.
            /// </summary>
            public List<double> Elevations = new List<double>();
            public List<string> Names = new List<string>();
            /// <summary>
            /// Plan points; PlanLabels and PlanGuids hold, at the same index, the ID and Uuid of
            /// the node that created each point.
            /// </summary>
            public List<Point3d> Plan = new List<Point3d>();
            public List<int> PlanLabels = new List<int>();
            public List<Guid> PlanGuids = new List<Guid>();
            /// <summary>
            /// StoryOf maps a node ID to its index in Elevations, PointOf maps it to its index in
            /// Plan.
            /// </summary>
            public Dictionary<int, int> StoryOf = new Dictionary<int, int>(), PointOf = new Dictionary<int, int>();

            /// <summary>
            /// With keep no search is made, so every node becomes a plan point of its own.
            /// </summary>
            public Layout(StructModel m, bool keep)
            {
                // Node heights come first with no name and storey elevations after; OrderBy is
                // stable, so at equal heights a storey's name is met after the nameless node
                // entries.
                List<KeyValuePair<double, string>> levels = m.Nodes.Items.Select(n => new KeyValuePair<double, string>(n.Location.Z, null))
                    .Concat(m.Storeys.Items.Select(s => new KeyValuePair<double, string>(s.Elevation, s.Name))).OrderBy(l => l.Key).ToList();
                foreach (var l in levels)
                {
                    // A level more than mTol above the last kept elevation starts a new story;
                    // otherwise it joins that story and, if named, renames it. Nodes at 0 and 3
                    // and a storey L1 at 3.000001 give elevations 0 and 3, named null and L1.
                    int last = Elevations.Count - 1;
                    if (last < 0 || l.Key - Elevations[last] > mTol)
                    {
                        Elevations.Add(l.Key);
                        Names.Add(l.Value);
                    }
                    else if (l.Value != null)
                        Names[last] = l.Value;
                }
                // Unnamed stories get names by index: names null, L1, null become BASE, L1,
                // STORY2.
                for (int i = 0; i < Names.Count; i++)
                    if (Names[i] == null)
                        Names[i] = i == 0 ? "BASE" : "STORY" + i;
                foreach (StructNode n in m.Nodes.Items)
                {
                    Point3d p = n.Location;
                    // Every node height went into the levels, and a merged height lies within mTol
                    // of its story, so a match is found here.
                    StoryOf[n.ID] = Elevations.FindIndex(e => Math.Abs(e - p.Z) <= mTol);
                    // Without keep, a node whose X and Y are within mTol of an existing plan point
                    // reuses it. A column's nodes on every story therefore share one label: the ID
                    // of the first such node in node order.
                    int k = keep ? -1 : Plan.FindIndex(x => Math.Abs(x.X - p.X) <= mTol && Math.Abs(x.Y - p.Y) <= mTol);
                    if (k < 0)
                    {
                        k = Plan.Count;
                        Plan.Add(p);
                        PlanLabels.Add(n.ID);
                        PlanGuids.Add(n.Uuid);
                    }
                    PointOf[n.ID] = k;
                }
            }

            /// <summary>
            /// Quoted plan label of a node, as written in POINT, LINE, AREA and point-load records.
            /// </summary>
            public string label(int node) { return q(PlanLabels[PointOf[node]].ToString()); }
            public string story(int node) { return q(Names[StoryOf[node]]); }
        }

        static string releases(StructElementRelease r, string end)
        {
            string[] names = { "P", "V2", "V3", "T", "M2", "M3" };
            bool[] on = { r.x, r.y, r.z, r.xx, r.yy, r.zz };
            return string.Join(" ", names.Where((n, i) => on[i]).Select(n => n + end));
        }

        /// <summary>
        /// Maps a direction by its enum integer: GRAVITY or above gives GRAV, other values of 3 or
        /// more give X, Y or Z plus PROJ counting from 3. Values 0 to 2 give 1 to 3 in local axes,
        /// or X to Z in global axes with PROJ when projected. For example, global, value 1 and
        /// projected gives YPROJ.
        /// </summary>
        static string lineDir(AxisReference axis, DIRECTION d, bool projected)
        {
            string[] xyz = { "X", "Y", "Z" };
            int i = (int)d;
            if (d >= DIRECTION.GRAVITY)
                return "GRAV";
            if (i >= 3)
                return xyz[i - 3] + "PROJ";
            if (axis == AxisReference.LOCAL)
                return (i + 1).ToString();
            return xyz[i] + (projected ? "PROJ" : "");
        }

        /// <summary>
        /// Reuses lineDir by casting the area axis to the DIRECTION with the same integer value.
        /// </summary>
        static string areaDir(AxisReference axis, CARTAXIS d, bool projected)
        {
            return lineDir(axis, (DIRECTION)d, projected);
        }

        /// <summary>
        /// Writes the insertion point's enum number, with Middle9 written as MC_MC's number.
        /// </summary>
        static int cardinal(SAPSect.Cardinal c)
        {
            return c == SAPSect.Cardinal.Middle9 ? (int)SAPSect.Cardinal.MC_MC : (int)c;
        }

        /// <summary>What a model holds, counted.</summary>
        public static string summary(StructModel m)
        {
            return m.Nodes.Count + " nodes, " + m.Frames.Count + " frames, " + m.Areas.Count + " areas, " + m.Materials.Count + " materials, "
                + m.Sections.Count + " frame sections, " + m.Props2D.Count + " shell properties, " + m.Patterns.Count + " load patterns, "
                + m.Loads.Count + " loads, " + m.Combos.Count + " combinations";
        }

        /// <summary>
        /// The model as e2k text in the units given; with tag, each point, line and area carries its GUID; with keep (the .3dm),
        /// each node is a point of its own with a POINTASSIGN, and points, lines and areas carry their NAME: a read keeps IDs and names.
        /// </summary>
        public static string write(StructModel m, SAPModel.UNITS u, bool tag, string path, bool keep = false)
        {
            string fw, lw, tw;
            double N, M;
            // N and M are the newtons and metres in one file force and length unit; every SI value
            // is divided by the matching product of them.
            units(u, out fw, out lw, out tw, out N, out M);
            // Pressure and modulus factor: in pounds and inches P is about 6894.76, so an E of
            // 200e9 Pa is written as about 2.9e7.
            double P = N / (M * M);
            Layout lay = new Layout(m, keep);
            StringBuilder sb = new StringBuilder();
            // Every record ends with CR LF.
            Action<string> w = s => sb.Append(s).Append("\r\n");
            // The GUID and NAME fields are empty strings unless tag or keep is set, so records
            // without them keep the plain form.
            Func<Guid, string> guid = g => tag ? "  GUID " + q(g.ToString()) : "";
            Func<StructObj, string> name = o => keep ? "  NAME " + q(o.Name) : "";

            // The header line stamps the file path and the current local time.
            w("$ File " + path + " saved " + DateTime.Now.ToString("MMM dd yyyy HH:mm:ss", CultureInfo.InvariantCulture));
            w("$ PROGRAM INFORMATION");
            w("  PROGRAM  \"ETABS\"  VERSION \"9.7.4\"");
            w("$ CONTROLS");
            w("  UNITS  " + q(fw) + "  " + q(lw) + "  " + q(tw));
            w("$ STORIES - IN SEQUENCE FROM TOP");
            // Stories go out top first; only the lowest gets an absolute ELEV, each other one its
            // HEIGHT above the story below. Elevations 0, 3 and 7 m in metres give STORY2 HEIGHT
            // 4, STORY1 HEIGHT 3, BASE ELEV 0.
            for (int i = lay.Elevations.Count - 1; i >= 0; i--)
                w("  STORY " + q(lay.Names[i]) + (i == 0 ? "  ELEV " + num(lay.Elevations[0] / M) : "  HEIGHT " + num((lay.Elevations[i] - lay.Elevations[i - 1]) / M)));

            // Materials used by sections or shell properties but absent from the model's list are
            // added once, matched by name, so every material name quoted later is defined.
            List<StructMaterial> mats = m.Materials.Items.ToList();
            foreach (StructMaterial x in m.Sections.Items.Select(s => s.Material).Concat(m.Props2D.Items.Select(s => s.Material)))
                if (x != null && !mats.Any(y => y.Name == x.Name))
                    mats.Add(x);
            w("$ MATERIAL PROPERTIES");
            // A Fahrenheit degree is 1/1.8 of a Celsius degree, so expansion coefficients per
            // degree are scaled by this factor; read divides by it.
            double A = tw == "F" ? 1 / 1.8 : 1;
            foreach (StructMaterial x in mats)
            {
                // Type is chosen from SI density alone: 7000 and above is Steel, 2000 up to below
                // 2700 is Concrete, the rest Other.
                string type = x.Density >= 7000 ? "Steel" : x.Density >= 2000 && x.Density < 2700 ? "Concrete" : "Other";
                // Weight per volume uses density times 9.80665, and mass per volume is in force
                // times time squared per length to the fourth, hence M⁴/N. 7850 kg/m³ in kN and m
                // gives about 76.98 and 7.85.
                w("  MATERIAL  " + q(x.Name) + "  TYPE " + q(type) + "  WEIGHTPERVOLUME " + num(x.Density * 9.80665 * M * M * M / N)
                    + "  MASSPERVOLUME " + num(x.Density * M * M * M * M / N));
                // Stiffness goes on a second record. read takes density from the MASSPERVOLUME
                // record and builds the material only from the stiffness record, so a material of
                // neither class gets no second record and is dropped on read.
                SapMaterial iso = x as SapMaterial;
                SapMaterialOrtho o = x as SapMaterialOrtho;
                if (iso != null)
                    w("  MATERIAL  " + q(x.Name) + "  SYMTYPE \"Isotropic\"  E " + num(iso.E / P) + "  U " + num(iso.U) + "  A " + num(iso.A * A)
                        + "  DAMPRATIO " + num(iso.DampRatio));
                else if (o != null)
                    w("  MATERIAL  " + q(x.Name) + "  SYMTYPE \"Orthotropic\"  E1 " + num(o.E1 / P) + "  E2 " + num(o.E2 / P) + "  E3 " + num(o.E3 / P)
                        + "  U12 " + num(o.U12) + "  U13 " + num(o.U13) + "  U23 " + num(o.U23) + "  A1 " + num(o.A1 * A) + "  A2 " + num(o.A2 * A)
                        + "  A3 " + num(o.A3 * A) + "  G12 " + num(o.G12 / P) + "  G13 " + num(o.G13 / P) + "  G23 " + num(o.G23 / P));
            }

            w("$ FRAME SECTIONS");
            foreach (StructPropSec s in m.Sections.Items)
            {
                string mat = s.Material != null ? s.Material.Name : "";
                // Catalogue sections are written by shape and optional FILE; the others list each
                // size, divided by M, under its key, and read restores the keys D, B, TF, TW and
                // T.
                if (s.IsCatalogue)
                    w("  FRAMESECTION  " + q(s.Name) + "  MATERIAL " + q(mat) + "  SHAPE " + q(s.Shape) + (string.IsNullOrEmpty(s.File) ? "" : "  FILE " + q(s.File)));
                else
                    w("  FRAMESECTION  " + q(s.Name) + "  MATERIAL " + q(mat) + "  SHAPE " + q(s.Shape)
                        + string.Concat(s.Sizes.Select(kv => "  " + kv.Key + " " + num(kv.Value / M))));
                // Modifiers go on a second FRAMESECTION record for the same name; read recognises
                // it by the word AMOD and applies it to the section read before.
                if (s.Params.Modifier != null)
                    w("  FRAMESECTION  " + q(s.Name) + "  " + s.Params.Modifier);
            }

            w("$ SHELL PROPERTIES");
            foreach (Struct2DProp p in m.Props2D.Items)
            {
                SapShell sh = p as SapShell;
                // Only a SapShell with the Thick area type is written as a wall; everything else
                // is a Slab, and a property that is not a SapShell gets modeling type ShellThin.
                bool wall = sh != null && sh.mAreaType == SapShell.AreaType.Thick;
                w("  SHELLPROP  " + q(p.Name) + "  PROPTYPE " + q(wall ? "Wall" : "Slab") + "  MATERIAL " + q(p.Material != null ? p.Material.Name : "")
                    + "  MODELINGTYPE " + q(sh != null ? sh.Type.ToString() : "ShellThin") + (wall ? "  WALLTHICKNESS " : "  SLABTHICKNESS ") + num(p.Thickness / M));
            }

            w("$ POINT COORDINATES");
            // One POINT per plan point, with XY only; heights come from the stories named in the
            // records that use the label.
            for (int i = 0; i < lay.Plan.Count; i++)
                w("  POINT " + q(lay.PlanLabels[i].ToString()) + "  " + num(lay.Plan[i].X / M) + "  " + num(lay.Plan[i].Y / M) + guid(lay.PlanGuids[i]) + name(m.Nodes[lay.PlanLabels[i]]));

            // frames: the j end on the assign story, the i end the stories below it
            Dictionary<int, int> frameStory = new Dictionary<int, int>();
            w("$ LINE CONNECTIVITIES");
            foreach (StructBeam b in m.Frames.Items)
            {
                // Ends are ordered so that i is the lower-story node, or NodeA on a tie. NodeA on
                // story 2 and NodeB on story 0 give i NodeB, j NodeA, assign story 2 and a story
                // count of 2 at the end of the record.
                int sa = lay.StoryOf[b.NodeA], sb2 = lay.StoryOf[b.NodeB];
                int i = sa <= sb2 ? b.NodeA : b.NodeB, j = sa <= sb2 ? b.NodeB : b.NodeA;
                frameStory[b.ID] = Math.Max(sa, sb2);
                // Ends on the same story make a BEAM; across stories a line is a COLUMN only when
                // both ends share a plan point, so with keep every multi-story line is a BRACE.
                string type = sa == sb2 ? "BEAM" : lay.PointOf[i] == lay.PointOf[j] ? "COLUMN" : "BRACE";
                w("  LINE  " + q(b.ID.ToString()) + "  " + type + "  " + lay.label(i) + "  " + lay.label(j) + "  " + Math.Abs(sa - sb2) + guid(b.Uuid) + name(b));
            }

            Dictionary<int, int> areaStory = new Dictionary<int, int>();
            w("$ AREA CONNECTIVITIES");
            foreach (StructObj a in m.Areas.Items)
            {
                // Corners are listed by plan label, then by how many stories each lies below the
                // area's top story. Corners on stories 1, 1, 2, 2 give top 2, offsets 1 1 0 0 and
                // type PANEL; corners all on one story give FLOOR.
                List<int> nodes = StructModel.cornerNodes(a);
                List<int> st = nodes.Select(n => lay.StoryOf[n]).ToList();
                int top = st.Max();
                areaStory[a.ID] = top;
                w("  AREA  " + q(a.ID.ToString()) + "  " + (st.All(s => s == top) ? "FLOOR" : "PANEL") + "  " + nodes.Count + "  "
                    + string.Join("  ", nodes.Select(lay.label)) + "  " + string.Join("  ", st.Select(s => top - s)) + guid(a.Uuid) + name(a));
            }

            w("$ POINT ASSIGNS");
            foreach (StructNode n in m.Nodes.Items)
            {
                // With keep a bare assign is written for every node, which makes read create each
                // node even when no line or area uses it.
                if (keep)
                    w("  POINTASSIGN  " + lay.label(n.ID) + "  " + lay.story(n.ID));
                StructNodeRestraint r = n.Restraint;
                // Restraint and spring records appear only when something is set; a null or
                // all-false restraint and a null or all-zero spring write nothing.
                if (r != null && (r.X || r.Y || r.Z || r.XX || r.YY || r.ZZ))
                {
                    string[] names = { "UX", "UY", "UZ", "RX", "RY", "RZ" };
                    bool[] on = { r.X, r.Y, r.Z, r.XX, r.YY, r.ZZ };
                    w("  POINTASSIGN  " + lay.label(n.ID) + "  " + lay.story(n.ID) + "  RESTRAINT " + q(string.Join(" ", names.Where((x, k) => on[k]))));
                }
                StructNodeSupport s = n.Spring;
                // Translational stiffness goes from N/m with M/N, rotational stiffness from N·m
                // per radian with 1/(N·M); read multiplies back.
                if (s != null && (s.X != 0 || s.Y != 0 || s.Z != 0 || s.XX != 0 || s.YY != 0 || s.ZZ != 0))
                    w("  POINTASSIGN  " + lay.label(n.ID) + "  " + lay.story(n.ID) + "  SPRING  UX " + num(s.X * M / N) + "  UY " + num(s.Y * M / N)
                        + "  UZ " + num(s.Z * M / N) + "  RX " + num(s.XX / (N * M)) + "  RY " + num(s.YY / (N * M)) + "  RZ " + num(s.ZZ / (N * M)));
            }

            w("$ LINE ASSIGNS");
            foreach (StructBeam b in m.Frames.Items)
            {
                // When m.Sections gives null, the line is written with SECTION NONE and the
                // centroid insertion point.
                StructPropSec s = m.Sections[b.PropID];
                bool swap = lay.StoryOf[b.NodeA] > lay.StoryOf[b.NodeB];
                string rel = b.Atts == null ? "" : (releases(swap ? b.Atts.ReleaseB : b.Atts.ReleaseA, "I") + " " + releases(swap ? b.Atts.ReleaseA : b.Atts.ReleaseB, "J")).Trim();
                // The assign sits on the line's top story taken from frameStory, which read uses
                // to place the j end.
                w("  LINEASSIGN  " + q(b.ID.ToString()) + "  " + q(lay.Names[frameStory[b.ID]]) + "  SECTION " + q(s != null ? s.Name : "NONE")
                    + "  ANG " + num(b.etabsAngle()) + "  CARDINALPT " + cardinal(s != null ? s.Params.InsertPoint : SAPSect.Cardinal.Centroid)
                    + (rel.Length > 0 ? "  RELEASE " + q(rel) : ""));
            }

            w("$ AREA ASSIGNS");
            foreach (StructObj a in m.Areas.Items)
            {
                StructFiniteElement fe = a as StructFiniteElement;
                // Finite elements give their property name and angle; any other area is cast to
                // SAPArea and gives its Prop name, or an empty name, with angle 0.
                string prop = fe != null ? fe.PropName : ((SAPArea)a).Prop != null ? ((SAPArea)a).Prop.Name : "";
                w("  AREAASSIGN  " + q(a.ID.ToString()) + "  " + q(lay.Names[areaStory[a.ID]]) + "  SECTION " + q(prop) + "  ANG " + num(fe != null ? fe.Angle : 0));
            }

            w("$ LOAD PATTERNS");
            foreach (StructLoadCase c in m.Patterns.Items)
            {
                SAPLoadPattern p = c as SAPLoadPattern;
                // A pattern that is not a SAPLoadPattern is written as Other with self-weight 0.
                w("  LOADPATTERN " + q(c.Name) + "  TYPE  " + q(p != null ? mPatternTypes[(int)p.Type] : "Other") + "  SELFWEIGHT  " + num(p != null ? p.SelfWeight : 0));
            }

            List<StructLoad> loads = m.Loads.Items.ToList();
            w("$ POINT OBJECT LOADS");
            // Only nodal force and ground-displacement loads whose target is a node ID in the
            // layout are written, addressed by plan label and the node's story.
            foreach (StructLoad l in loads.Where(l => (l is StructLoadNode || l is StructLoadNodeDisp) && lay.PointOf.ContainsKey(l.Target)))
            {
                string head = "  POINTLOAD  " + lay.label(l.Target) + "  " + lay.story(l.Target);
                if (l is StructLoadNode)
                {
                    StructLoadNode f = (StructLoadNode)l;
                    // Moments are left out when all are zero, and read then takes each missing
                    // component as 0.
                    w(head + "  TYPE \"FORCE\"  LC " + q(l.Case.Name) + "  FX " + num(f.Force.X / N) + "  FY " + num(f.Force.Y / N) + "  FZ " + num(f.Force.Z / N)
                        + (f.Moment.IsZero ? "" : "  MX " + num(f.Moment.X / (N * M)) + "  MY " + num(f.Moment.Y / (N * M)) + "  MZ " + num(f.Moment.Z / (N * M))));
                }
                else
                {
                    Vector3d d = ((StructLoadNodeDisp)l).Displacement;
                    w(head + "  TYPE \"GROUNDDISP\"  LC " + q(l.Case.Name) + "  UX " + num(d.X / M) + "  UY " + num(d.Y / M) + "  UZ " + num(d.Z / M));
                }
            }

            w("$ FRAME OBJECT LOADS");
            // Frame loads are addressed by line ID and the line's assign story; read pairs them
            // with the line by that label.
            foreach (StructLoad l in loads.Where(l => (l is StructLoadFrame || l is StructLoadBeamTemp) && m.Frames[l.Target] != null))
            {
                string head = "  LINELOAD  " + q(l.Target.ToString()) + "  " + q(lay.Names[frameStory[l.Target]]);
                if (l is StructLoadBeamUDL)
                {
                    StructLoadBeamUDL f = (StructLoadBeamUDL)l;
                    // Loads per length go from N/m to file units with M/N; 5000 N/m in kN and m is
                    // written as 5.
                    w(head + "  TYPE \"UNIFF\"  DIR " + q(lineDir(f.Axis, f.Direction, f.Projected)) + "  LC " + q(l.Case.Name) + "  FVAL " + num(f.Value * M / N));
                }
                else if (l is StructLoadBeamPatch)
                {
                    StructLoadBeamPatch f = (StructLoadBeamPatch)l;
                    double len = m.Frames[l.Target].CurveMetres.GetLength();
                    // A negative position already holds a relative distance, kept as its
                    // magnitude; any other position is metres along the curve divided by its
                    // length. Pos1 -0.25, or Pos1 2 on an 8 m frame, both give 0.25.
                    Func<double, double> rd = pos => pos < 0 ? -pos : pos / len;
                    w(head + "  TYPE \"TRAPF\"  DIR " + q(lineDir(f.Axis, f.Direction, f.Projected)) + "  LC " + q(l.Case.Name) + "  FSTART " + num(f.Value1 * M / N)
                        + "  FEND " + num(f.Value2 * M / N) + "  RDSTART " + num(rd(f.Pos1)) + "  RDEND " + num(rd(f.Pos2)));
                }
                else
                {
                    StructLoadBeamTemp t = (StructLoadBeamTemp)l;
                    // A uniform temperature is written as TEMP, any other type as TEMPGRAD2, which
                    // read brings back as TYPE.L.
                    w(head + "  TYPE " + q(t.Type == StructLoadBeamTemp.TYPE.UNIFORM ? "TEMP" : "TEMPGRAD2") + "  LC " + q(l.Case.Name) + "  T " + num(t.Value));
                }
            }

            w("$ SHELL OBJECT LOADS");
            // Area loads are addressed by area ID and the top story of the area's corners.
            foreach (StructLoad l in loads.Where(l => (l is StructLoadAreaUniform || l is StructLoadAreaTemp) && m.Areas[l.Target] != null))
            {
                string head = "  AREALOAD  " + q(l.Target.ToString()) + "  " + q(lay.Names[areaStory[l.Target]]);
                if (l is StructLoadAreaUniform)
                {
                    StructLoadAreaUniform f = (StructLoadAreaUniform)l;
                    // Uniform area loads are pressures and are divided by P.
                    w(head + "  TYPE \"UNIFF\"  DIR " + q(areaDir(f.Axis, f.Direction, f.Projected)) + "  LC " + q(l.Case.Name) + "  FVAL " + num(f.Value / P));
                }
                else
                {
                    StructLoadAreaTemp t = (StructLoadAreaTemp)l;
                    // TEMPGRAD3 marks a gradient, TEMP a uniform change.
                    w(head + "  TYPE " + q(t.Gradient ? "TEMPGRAD3" : "TEMP") + "  LC " + q(l.Case.Name) + "  T " + num(t.Value));
                }
            }

            w("$ LOAD COMBINATIONS");
            foreach (StructLoadCaseCombination c in m.Combos.Items)
            {
                // Each combination is one TYPE record followed by one record per case and per
                // nested combination with its scale factor.
                w("  COMBO " + q(c.Name) + "  TYPE " + q(mComboTypes[(int)c.ComboType]));
                foreach (var kv in c.Cases)
                    w("  COMBO " + q(c.Name) + "  LOADCASE " + q(kv.Key.Name) + "  SF " + num(kv.Value));
                foreach (var kv in c.Combos)
                    w("  COMBO " + q(c.Name) + "  LOADCOMBO " + q(kv.Key.Name) + "  SF " + num(kv.Value));
            }
            w("$ END OF MODEL FILE");
            return sb.ToString();
        }
    
        /// <summary>The words of a record; quoted text is one word.</summary>
        static List<string> words(string line)
        {
            List<string> w = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line)
            {
                // A quote toggles quoting and marks a word as started, so an empty pair of quotes
                // still yields an empty word and quoted spaces stay inside: POINT "A B" 3 gives
                // POINT, A B and 3.
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any) w.Add(sb.ToString());
                    sb.Clear();
                    any = false;
                    continue;
                }
                sb.Append(c);
                any = true;
            }
            if (any) w.Add(sb.ToString());
            return w;
        }

        static double dbl(string s)
        {
            return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>The value after a keyword of a record, or the default.</summary>
        static double val(List<string> w, string key, double def = 0)
        {
            int i = w.IndexOf(key);
            // Looks only at the first occurrence of the key; a missing key, or one at the end with
            // no value after it, gives def.
            return i >= 0 && i + 1 < w.Count ? dbl(w[i + 1]) : def;
        }

        static string txt(List<string> w, string key)
        {
            int i = w.IndexOf(key);
            // Same lookup as val, giving null when the key or its value is missing.
            return i >= 0 && i + 1 < w.Count ? w[i + 1] : null;
        }

        static int low(string label)
        {
            int id;
            // Turns a label into a positive integer for allocate: 12 gives 12, while 0, -3 or A3
            // give 1.
            return int.TryParse(label, out id) && id > 0 ? id : 1;
        }

        static StructElementRelease release(string text, string end)
        {
            string[] t = (text ?? "").Split(' ');
            Func<string, bool> on = n => t.Contains(n + end);
            return new StructElementRelease(on("P"), on("V2"), on("V3"), on("T"), on("M2"), on("M3"));
        }

        static void direction(string dir, out AxisReference axis, out DIRECTION d, out bool projected)
        {
            axis = AxisReference.GLOBAL;
            projected = false;
            switch (dir)
            {
                // Words 1 to 3 are local values 0 to 2 and X to Z are global values 0 to 2. XPROJ
                // to ZPROJ are global values 3 to 5, with projected left false. Anything else,
                // including GRAV or a missing DIR, is gravity.
                case "1": case "2": case "3": axis = AxisReference.LOCAL; d = (DIRECTION)(int.Parse(dir) - 1); return;
                case "X": case "Y": case "Z": d = (DIRECTION)(dir[0] - 'X'); return;
                case "XPROJ": case "YPROJ": case "ZPROJ": d = (DIRECTION)(dir[0] - 'X' + 3); return;
                default: d = DIRECTION.GRAVITY; return;
            }
        }

        /// <summary>Reads e2k text into the model (cleared first), converting to SI. Records it does not know are skipped.</summary>
        public static void read(string text, StructModel m)
        {
            m.clear();
            // Until a UNITS record is read these mean kN and metres. POINT records are scaled
            // while scanning, so they use the units seen so far; every later conversion uses the
            // last UNITS.
            double N = 1000, M = 1, A = 1;
            List<KeyValuePair<string, string>> stories = new List<KeyValuePair<string, string>>();
            Dictionary<string, Point3d> plan = new Dictionary<string, Point3d>();
            Dictionary<string, string> names = new Dictionary<string, string>();
            Dictionary<string, StructMaterial> mats = new Dictionary<string, StructMaterial>();
            Dictionary<string, List<string>> lines = new Dictionary<string, List<string>>(), areas = new Dictionary<string, List<string>>();
            Dictionary<string, List<string>> lineAssign = new Dictionary<string, List<string>>(), areaAssign = new Dictionary<string, List<string>>();
            List<List<string>> records = new List<List<string>>();
            // First pass: trims each line, which also drops a CR, and skips blanks and $ comments.
            // It keeps every record's words and indexes stories, points, lines, areas and their
            // assigns by label; a repeated label keeps its last record.
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("$"))
                    continue;
                List<string> w = words(line);
                records.Add(w);
                switch (w[0])
                {
                    case "UNITS":
                        N = forceSize(w[1].ToUpperInvariant());
                        M = lengthSize(w[2].ToUpperInvariant());
                        A = w.Count > 3 && w[3] == "F" ? 1 / 1.8 : 1;
                        break;
                    // Keeps the ELEV or HEIGHT keyword with its number, such as ELEV 0 or HEIGHT
                    // 3.
                    case "STORY": stories.Add(new KeyValuePair<string, string>(w[1], w[2] + " " + w[3])); break;
                    // Plan points are stored at height 0; NAME, when present, becomes the node
                    // name, otherwise the label does.
                    case "POINT": plan[w[1]] = new Point3d(dbl(w[2]) * M, dbl(w[3]) * M, 0); names[w[1]] = txt(w, "NAME") ?? w[1]; break;
                    case "LINE": lines[w[1]] = w; break;
                    case "AREA": areas[w[1]] = w; break;
                    case "LINEASSIGN": lineAssign[w[1]] = w; break;
                    case "AREAASSIGN": areaAssign[w[1]] = w; break;
                }
            }
            double P = N / (M * M);

            // stories are listed from the top: the last holds the base elevation
            stories.Reverse();
            Dictionary<string, double> elevation = new Dictionary<string, double>();
            List<string> order = new List<string>();
            double z = 0;
            // ELEV sets the running elevation and HEIGHT adds to it: top-first S2 HEIGHT 4, S1
            // HEIGHT 3, BASE ELEV 0 become BASE 0, S1 3, S2 7, each times M, and order lists them
            // bottom first.
            foreach (var st in stories)
            {
                string[] kv = st.Value.Split(' ');
                z = kv[0] == "ELEV" ? dbl(kv[1]) * M : z + dbl(kv[1]) * M;
                elevation[st.Key] = z;
                order.Add(st.Key);
                m.Storeys.allocate(new StructStorey(st.Key, z), 1);
            }
            Dictionary<string, StructNode> nodes = new Dictionary<string, StructNode>();
            // Creates one node per plan label and story on first request, at the point's XY and
            // the story's elevation, so every line, area, assign and load naming the same pair
            // shares it.
            Func<string, string, StructNode> node = (label, story) =>
            {
                StructNode n;
                if (!nodes.TryGetValue(label + "@" + story, out n))
                {
                    Point3d p = plan[label];
                    n = new StructNode(new Point3d(p.X, p.Y, elevation[story])) { Axis = Plane.Unset, Name = names[label] };
                    m.Nodes.allocate(n, low(label));
                    nodes[label + "@" + story] = n;
                }
                return n;
            };
            // The story k places below the given one, stopping at the lowest: with order BASE, S1,
            // S2, below(S2, 2) and below(S1, 5) both give BASE.
            Func<string, int, string> below = (story, k) => order[Math.Max(0, order.IndexOf(story) - k)];
            // A record without a GUID word gets a fresh Guid.
            Func<List<string>, Guid> guid = w => txt(w, "GUID") != null ? new Guid(txt(w, "GUID")) : Guid.NewGuid();

            Dictionary<string, double> density = new Dictionary<string, double>();
            // A record with MASSPERVOLUME supplies density only, and the SYMTYPE record builds the
            // material, so density is matched by name afterwards. Isotropic shear modulus is E /
            // (2(1 + U)): E 200e9 and U 0.3 give about 76.9e9.
            foreach (List<string> w in records.Where(r => r[0] == "MATERIAL"))
            {
                if (w.Contains("MASSPERVOLUME"))
                    density[w[1]] = val(w, "MASSPERVOLUME") * N / (M * M * M * M);
                else if (txt(w, "SYMTYPE") == "Orthotropic")
                    mats[w[1]] = new SapMaterialOrtho(0, w[1], val(w, "E1") * P, val(w, "E2") * P, val(w, "E3") * P, val(w, "U12"), val(w, "U13"), val(w, "U23"),
                        0, val(w, "A1") / A, val(w, "A2") / A, val(w, "A3") / A, val(w, "G12") * P, val(w, "G13") * P, val(w, "G23") * P);
                else if (w.Contains("E"))
                    mats[w[1]] = new SapMaterial(0, w[1], val(w, "E") * P, val(w, "U"), val(w, "E") * P / (2 * (1 + val(w, "U"))), 0, val(w, "A") / A, val(w, "DAMPRATIO"));
            }
            // Only materials with stiffness data are added; a name with density alone yields none,
            // and material() returns null for it.
            foreach (var kv in mats.Where(x => x.Value != null).ToList())
            {
                double d;
                if (density.TryGetValue(kv.Key, out d))
                    kv.Value.Density = d;
                m.Materials.allocate(kv.Value, 1);
            }
            Func<string, StructMaterial> material = name => name != null && mats.ContainsKey(name) ? mats[name] : null;

            foreach (List<string> w in records.Where(r => r[0] == "FRAMESECTION"))
            {
                StructPropSec s = m.findSection(w[1]);
                // A record with AMOD is a modifier line for a section read earlier; if that
                // section is not found, the line does nothing.
                if (w.Contains("AMOD"))
                {
                    if (s != null)
                        s.Params.Modifier = new StructPropSec.PROP_SEC_MOD
                        {
                            A = val(w, "AMOD"), A2 = val(w, "A2MOD"), A3 = val(w, "A3MOD"), J = val(w, "JMOD"),
                            I2 = val(w, "I2MOD"), I3 = val(w, "I3MOD"), M = val(w, "MMOD"), W = val(w, "WMOD")
                        };
                    continue;
                }
                s = new StructPropSec { Name = w[1], Material = material(txt(w, "MATERIAL")), Shape = txt(w, "SHAPE"), File = txt(w, "FILE") ?? "" };
                foreach (string k in new[] { "D", "B", "TF", "TW", "T" })
                    if (w.Contains(k))
                        s.Sizes[k] = val(w, k) * M;
                // A section with none of these size keys counts as a catalogue section.
                s.IsCatalogue = s.Sizes.Count == 0;
                m.Sections.allocate(s, 1);
            }
            foreach (List<string> w in records.Where(r => r[0] == "SHELLPROP"))
            {
                ShellType type;
                if (!Enum.TryParse(txt(w, "MODELINGTYPE"), out type))
                    type = ShellType.ShellThin;
                bool wall = txt(w, "PROPTYPE") == "Wall";
                // A Wall reads WALLTHICKNESS, anything else SLABTHICKNESS, and the one thickness
                // is passed twice to SapShell.
                double t = (wall ? val(w, "WALLTHICKNESS") : val(w, "SLABTHICKNESS")) * M;
                SapShell sh = new SapShell(w[1], type, false, material(txt(w, "MATERIAL")), 0, t, t, System.Drawing.Color.Empty, null);
                sh.mAreaType = wall ? SapShell.AreaType.Thick : SapShell.AreaType.Shell;
                m.Props2D.allocate(sh, 1);
            }

            Dictionary<string, StructBeam> frames = new Dictionary<string, StructBeam>();
            foreach (var kv in lines)
            {
                List<string> w = kv.Value, a;
                lineAssign.TryGetValue(kv.Key, out a);
                // A line without an assign goes on the top story; its i node lies w[5] stories
                // below, clamped at the lowest story.
                string story = a != null ? a[2] : order.Last();
                StructNode i = node(w[3], below(story, (int)dbl(w[5]))), j = node(w[4], story);
                StructPropSec s = a != null ? m.findSection(txt(a, "SECTION")) : null;
                StructCurveElemAtts atts = new StructCurveElemAtts(low(kv.Key), txt(w, "NAME") ?? kv.Key, System.Drawing.Color.Empty, false, 1,
                    release(a != null ? txt(a, "RELEASE") : null, "I"), release(a != null ? txt(a, "RELEASE") : null, "J"), Vector3d.Zero, Vector3d.Zero, -1);
                atts.mGlobalID = guid(w);
                StructBeam b = m.allocateBeam(atts, s != null ? s.ID : 0, i.ID, j.ID, Point3d.Unset, Point3d.Unset, null, -1, Point3d.Unset,
                    a != null ? val(a, "ANG") : 0, -1);
                // The insertion point is stored on the section, so frames sharing a section share
                // it and the last line read sets it.
                if (s != null && a != null && a.Contains("CARDINALPT"))
                    s.Params.InsertPoint = (SAPSect.Cardinal)(int)val(a, "CARDINALPT");
                frames[kv.Key] = b;
            }
            Dictionary<string, SAPArea> areaObjs = new Dictionary<string, SAPArea>();
            foreach (var kv in areas)
            {
                List<string> w = kv.Value, a;
                areaAssign.TryGetValue(kv.Key, out a);
                string story = a != null ? a[2] : order.Last();
                int n = int.Parse(w[3]);
                // Corner k is label w[4+k] on the story w[4+n+k] places below the area's story;
                // four corners read labels from w[4] to w[7] and offsets from w[8] to w[11].
                List<StructNode> corners = Enumerable.Range(0, n).Select(k => node(w[4 + k], below(story, (int)dbl(w[4 + n + k])))).ToList();
                string prop = a != null ? txt(a, "SECTION") : null;
                SAPArea area = new SAPArea
                {
                    Prop = m.Props2D.Items.LastOrDefault(p => p.Name == prop),
                    Nodes = corners.Select(c => c.ID).ToList(),
                    Direction = Vector3d.Unset,
                    Uuid = guid(w),
                    Name = txt(w, "NAME") ?? kv.Key
                };
                foreach (StructNode c in corners)
                {
                    m.Nodes.share(c.ID);
                    area.mHeldNodes.Add(c.ID);
                }
                m.Areas.allocate(area, low(kv.Key));
                areaObjs[kv.Key] = area;
            }

            // node() creates the node if no line or area made it, so the bare assigns written with
            // keep bring back unconnected nodes.
            foreach (List<string> w in records.Where(r => r[0] == "POINTASSIGN"))
            {
                StructNode n = node(w[1], w[2]);
                if (w.Contains("RESTRAINT"))
                {
                    string[] r = txt(w, "RESTRAINT").Split(' ');
                    n.Restraint = new StructNodeRestraint(r.Contains("UX"), r.Contains("UY"), r.Contains("UZ"), r.Contains("RX"), r.Contains("RY"), r.Contains("RZ"));
                }
                // Spring stiffnesses go back to N/m and to N·m per radian.
                if (w.Contains("SPRING"))
                    n.Spring = new StructNodeSupport(val(w, "UX") * N / M, val(w, "UY") * N / M, val(w, "UZ") * N / M,
                        val(w, "RX") * N * M, val(w, "RY") * N * M, val(w, "RZ") * N * M);
            }

            Dictionary<string, StructLoadCase> patterns = new Dictionary<string, StructLoadCase>();
            foreach (List<string> w in records.Where(r => r[0] == "LOADPATTERN"))
            {
                // Index 0 (the empty name) and unknown names both map to OTHER.
                int t = Array.IndexOf(mPatternTypes, txt(w, "TYPE"));
                SAPLoadPattern p = new SAPLoadPattern(0, w[1], t > 0 ? (SAPLoadPattern.LOADTYPE)t : SAPLoadPattern.LOADTYPE.OTHER, val(w, "SELFWEIGHT"));
                m.Patterns.allocate(p, 1);
                patterns[w[1]] = p;
            }
            // Loads whose LC names no known pattern are skipped, as are line and area loads whose
            // target label was not read.
            Func<List<string>, StructLoadCase> lc = w => patterns.ContainsKey(txt(w, "LC") ?? "") ? patterns[txt(w, "LC")] : null;
            foreach (List<string> w in records.Where(r => r[0] == "POINTLOAD" && lc(r) != null))
            {
                StructNode n = node(w[1], w[2]);
                if (txt(w, "TYPE") == "GROUNDDISP")
                    m.allocateLoad(new StructLoadNodeDisp { Displacement = new Vector3d(val(w, "UX"), val(w, "UY"), val(w, "UZ")) * M }, lc(w), n.ID);
                else
                    m.allocateLoad(new StructLoadNode
                    {
                        Force = new Vector3d(val(w, "FX"), val(w, "FY"), val(w, "FZ")) * N,
                        Moment = new Vector3d(val(w, "MX"), val(w, "MY"), val(w, "MZ")) * (N * M)
                    }, lc(w), n.ID);
            }
            foreach (List<string> w in records.Where(r => r[0] == "LINELOAD" && lc(r) != null && frames.ContainsKey(r[1])))
            {
                StructBeam b = frames[w[1]];
                AxisReference axis;
                DIRECTION d;
                bool proj;
                direction(txt(w, "DIR"), out axis, out d, out proj);
                string type = txt(w, "TYPE");
                // UNIFF is a load per length; TRAPF positions are stored negated, which write
                // treats as relative distances.
                if (type == "UNIFF")
                    m.allocateLoad(new StructLoadBeamUDL { Axis = axis, Direction = d, Projected = proj, Value = val(w, "FVAL") * N / M }, lc(w), b.ID);
                else if (type == "TRAPF")
                    m.allocateLoad(new StructLoadBeamPatch
                    {
                        Axis = axis, Direction = d, Projected = proj, Pos1 = -val(w, "RDSTART"), Value1 = val(w, "FSTART") * N / M,
                        Pos2 = -val(w, "RDEND"), Value2 = val(w, "FEND") * N / M
                    }, lc(w), b.ID);
                else if (type == "TEMP" || type == "TEMPGRAD2")
                    m.allocateLoad(new StructLoadBeamTemp { Type = type == "TEMP" ? StructLoadBeamTemp.TYPE.UNIFORM : StructLoadBeamTemp.TYPE.L, Value = val(w, "T") }, lc(w), b.ID);
            }
            foreach (List<string> w in records.Where(r => r[0] == "AREALOAD" && lc(r) != null && areaObjs.ContainsKey(r[1])))
            {
                SAPArea a = areaObjs[w[1]];
                AxisReference axis;
                DIRECTION d;
                bool proj;
                direction(txt(w, "DIR"), out axis, out d, out proj);
                string type = txt(w, "TYPE");
                double v = val(w, "FVAL") * P;
                // A gravity pressure becomes a Z load with its sign flipped: GRAV FVAL 5 in kN and
                // m gives direction Z and value -5000.
                if (type == "UNIFF")
                    m.allocateLoad(new StructLoadAreaUniform
                    {
                        Axis = axis, Projected = proj, Direction = d == DIRECTION.GRAVITY ? CARTAXIS.Z : (CARTAXIS)d, Value = d == DIRECTION.GRAVITY ? -v : v
                    }, lc(w), a.ID);
                else if (type == "TEMP" || type == "TEMPGRAD3")
                    m.allocateLoad(new StructLoadAreaTemp { Gradient = type != "TEMP", Value = val(w, "T") }, lc(w), a.ID);
            }

            Dictionary<string, StructLoadCaseCombination> combos = new Dictionary<string, StructLoadCaseCombination>();
            foreach (List<string> w in records.Where(r => r[0] == "COMBO"))
            {
                StructLoadCaseCombination c;
                // A combination is created on its first record. LOADCOMBO can only name a
                // combination created by an earlier record; a case or combination not found is
                // dropped, and a missing SF counts as 1.
                if (!combos.TryGetValue(w[1], out c))
                {
                    c = new StructLoadCaseCombination { Name = w[1] };
                    m.Combos.allocate(c, 1);
                    combos[w[1]] = c;
                }
                if (w.Contains("TYPE"))
                    c.ComboType = (StructLoadCaseCombination.Type)Math.Max(0, Array.IndexOf(mComboTypes, txt(w, "TYPE")));
                else if (w.Contains("LOADCASE") && patterns.ContainsKey(txt(w, "LOADCASE")))
                    c.Cases.Add(new KeyValuePair<StructAnalysisCase, double>(patterns[txt(w, "LOADCASE")], val(w, "SF", 1)));
                else if (w.Contains("LOADCOMBO") && combos.ContainsKey(txt(w, "LOADCOMBO")))
                    c.Combos.Add(new KeyValuePair<StructLoadCaseCombination, double>(combos[txt(w, "LOADCOMBO")], val(w, "SF", 1)));
            }
        }

    }
}
