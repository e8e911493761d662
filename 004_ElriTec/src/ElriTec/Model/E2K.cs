using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Rhino.Geometry;
using DALSALIO.Structure.Elements;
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
        const double mTol = 1e-5;

        /// <summary>A number as the file writes it (invariant culture).</summary>
        public static string num(double v)
        {
            return v.ToString("G10", CultureInfo.InvariantCulture);
        }

        static string q(string s)
        {
            return "\"" + s + "\"";
        }

        /// <summary>The words of the units and their sizes: newtons per force unit, metres per length unit.</summary>
        public static void units(SAPModel.UNITS u, out string force, out string length, out string temperature, out double newtons, out double metres)
        {
            string[] p = u.ToString().Split('_');
            force = p[0].ToUpperInvariant();
            length = p[1].ToUpperInvariant();
            temperature = p[2];
            newtons = forceSize(force);
            metres = lengthSize(length);
        }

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

        static readonly string[] mPatternTypes = { "", "Dead", "Super Dead", "Live", "Reducible Live", "Seismic", "Wind", "Snow", "Other", "Move", "Temperature", "Roof Live", "Notional", "User" };
        static readonly string[] mComboTypes = { "Linear Add", "Envelope", "Absolute Add", "SRSS", "Range Add" };

        /// <summary>Stories and plan points of a model.</summary>
        class Layout
        {
            public List<double> Elevations = new List<double>();
            public List<string> Names = new List<string>();
            public List<Point3d> Plan = new List<Point3d>();
            public List<int> PlanLabels = new List<int>();
            public List<Guid> PlanGuids = new List<Guid>();
            public Dictionary<int, int> StoryOf = new Dictionary<int, int>(), PointOf = new Dictionary<int, int>();

            public Layout(StructModel m)
            {
                List<KeyValuePair<double, string>> levels = m.Nodes.Items.Select(n => new KeyValuePair<double, string>(n.Location.Z, null))
                    .Concat(m.Storeys.Items.Select(s => new KeyValuePair<double, string>(s.Elevation, s.Name))).OrderBy(l => l.Key).ToList();
                foreach (var l in levels)
                {
                    int last = Elevations.Count - 1;
                    if (last < 0 || l.Key - Elevations[last] > mTol)
                    {
                        Elevations.Add(l.Key);
                        Names.Add(l.Value);
                    }
                    else if (l.Value != null)
                        Names[last] = l.Value;
                }
                for (int i = 0; i < Names.Count; i++)
                    if (Names[i] == null)
                        Names[i] = i == 0 ? "BASE" : "STORY" + i;
                foreach (StructNode n in m.Nodes.Items)
                {
                    Point3d p = n.Location;
                    StoryOf[n.ID] = Elevations.FindIndex(e => Math.Abs(e - p.Z) <= mTol);
                    int k = Plan.FindIndex(x => Math.Abs(x.X - p.X) <= mTol && Math.Abs(x.Y - p.Y) <= mTol);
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

            public string label(int node) { return q(PlanLabels[PointOf[node]].ToString()); }
            public string story(int node) { return q(Names[StoryOf[node]]); }
        }

        static string releases(StructElementRelease r, string end)
        {
            string[] names = { "P", "V2", "V3", "T", "M2", "M3" };
            bool[] on = { r.x, r.y, r.z, r.xx, r.yy, r.zz };
            return string.Join(" ", names.Where((n, i) => on[i]).Select(n => n + end));
        }

        static string lineDir(AxisReference axis, DIRECTION d, bool projected)
        {
            string[] xyz = { "X", "Y", "Z" };
            int i = (int)d;
            if (d == DIRECTION.GRAVITY || d > DIRECTION.GRAVITY)
                return "GRAV";
            if (i >= 3)
                return xyz[i - 3] + "PROJ";
            if (axis == AxisReference.LOCAL)
                return (i + 1).ToString();
            return xyz[i] + (projected ? "PROJ" : "");
        }

        static string areaDir(AxisReference axis, CARTAXIS d, bool projected)
        {
            return lineDir(axis, (DIRECTION)(int)d, projected);
        }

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

        /// <summary>The model as e2k text in the units given; with tag, each point, line and area carries its GUID.</summary>
        public static string write(StructModel m, SAPModel.UNITS u, bool tag, string path)
        {
            string fw, lw, tw;
            double N, M;
            units(u, out fw, out lw, out tw, out N, out M);
            double P = N / (M * M);
            Layout lay = new Layout(m);
            StringBuilder sb = new StringBuilder();
            Action<string> w = s => sb.Append(s).Append("\r\n");
            Func<Guid, string> guid = g => tag ? "  GUID " + q(g.ToString()) : "";

            w("$ File " + path + " saved " + DateTime.Now.ToString("MMM dd yyyy HH:mm:ss", CultureInfo.InvariantCulture));
            w("$ PROGRAM INFORMATION");
            w("  PROGRAM  \"ETABS\"  VERSION \"9.7.4\"");
            w("$ CONTROLS");
            w("  UNITS  " + q(fw) + "  " + q(lw) + "  " + q(tw));
            w("$ STORIES - IN SEQUENCE FROM TOP");
            for (int i = lay.Elevations.Count - 1; i >= 0; i--)
                w("  STORY " + q(lay.Names[i]) + (i == 0 ? "  ELEV " + num(lay.Elevations[0] / M) : "  HEIGHT " + num((lay.Elevations[i] - lay.Elevations[i - 1]) / M)));

            List<StructMaterial> mats = m.Materials.Items.ToList();
            foreach (StructMaterial x in m.Sections.Items.Select(s => s.Material).Concat(m.Props2D.Items.Select(s => s.Material)))
                if (x != null && !mats.Any(y => y.Name == x.Name))
                    mats.Add(x);
            w("$ MATERIAL PROPERTIES");
            double A = tw == "F" ? 1 / 1.8 : 1;
            foreach (StructMaterial x in mats)
            {
                string type = x.Density >= 7000 ? "Steel" : x.Density >= 2000 && x.Density < 2700 ? "Concrete" : "Other";
                w("  MATERIAL  " + q(x.Name) + "  TYPE " + q(type) + "  WEIGHTPERVOLUME " + num(x.Density * 9.80665 * M * M * M / N)
                    + "  MASSPERVOLUME " + num(x.Density * M * M * M * M / N));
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
                if (s.IsCatalogue)
                    w("  FRAMESECTION  " + q(s.Name) + "  MATERIAL " + q(mat) + "  SHAPE " + q(s.Shape) + (string.IsNullOrEmpty(s.File) ? "" : "  FILE " + q(s.File)));
                else
                    w("  FRAMESECTION  " + q(s.Name) + "  MATERIAL " + q(mat) + "  SHAPE " + q(s.Shape)
                        + string.Concat(s.Sizes.Select(kv => "  " + kv.Key + " " + num(kv.Value / M))));
                if (s.Params.Modifier != null)
                    w("  FRAMESECTION  " + q(s.Name) + "  " + s.Params.Modifier);
            }

            w("$ SHELL PROPERTIES");
            foreach (Struct2DProp p in m.Props2D.Items)
            {
                SapShell sh = p as SapShell;
                bool wall = sh != null && sh.mAreaType == SapShell.AreaType.Thick;
                w("  SHELLPROP  " + q(p.Name) + "  PROPTYPE " + q(wall ? "Wall" : "Slab") + "  MATERIAL " + q(p.Material != null ? p.Material.Name : "")
                    + "  MODELINGTYPE " + q(sh != null ? sh.Type.ToString() : "ShellThin") + (wall ? "  WALLTHICKNESS " : "  SLABTHICKNESS ") + num(p.Thickness / M));
            }

            w("$ POINT COORDINATES");
            for (int i = 0; i < lay.Plan.Count; i++)
                w("  POINT " + q(lay.PlanLabels[i].ToString()) + "  " + num(lay.Plan[i].X / M) + "  " + num(lay.Plan[i].Y / M) + guid(lay.PlanGuids[i]));

            // frames: the j end on the assign story, the i end the stories below it
            Dictionary<int, int> frameStory = new Dictionary<int, int>();
            w("$ LINE CONNECTIVITIES");
            foreach (StructBeam b in m.Frames.Items)
            {
                int sa = lay.StoryOf[b.NodeA], sb2 = lay.StoryOf[b.NodeB];
                int i = sa <= sb2 ? b.NodeA : b.NodeB, j = sa <= sb2 ? b.NodeB : b.NodeA;
                frameStory[b.ID] = Math.Max(sa, sb2);
                string type = sa == sb2 ? "BEAM" : lay.PointOf[i] == lay.PointOf[j] ? "COLUMN" : "BRACE";
                w("  LINE  " + q(b.ID.ToString()) + "  " + type + "  " + lay.label(i) + "  " + lay.label(j) + "  " + Math.Abs(sa - sb2) + guid(b.Uuid));
            }

            Dictionary<int, int> areaStory = new Dictionary<int, int>();
            w("$ AREA CONNECTIVITIES");
            foreach (StructObj a in m.Areas.Items)
            {
                List<int> nodes = a is StructFiniteElement ? ((StructFiniteElement)a).NodeIDs.ToList() : ((SAPArea)a).Nodes;
                List<int> st = nodes.Select(n => lay.StoryOf[n]).ToList();
                int top = st.Max();
                areaStory[a.ID] = top;
                w("  AREA  " + q(a.ID.ToString()) + "  " + (st.All(s => s == top) ? "FLOOR" : "PANEL") + "  " + nodes.Count + "  "
                    + string.Join("  ", nodes.Select(lay.label)) + "  " + string.Join("  ", st.Select(s => top - s)) + guid(a.Uuid));
            }

            w("$ POINT ASSIGNS");
            foreach (StructNode n in m.Nodes.Items)
            {
                StructNodeRestraint r = n.Restraint;
                if (r != null && (r.X || r.Y || r.Z || r.XX || r.YY || r.ZZ))
                {
                    string[] names = { "UX", "UY", "UZ", "RX", "RY", "RZ" };
                    bool[] on = { r.X, r.Y, r.Z, r.XX, r.YY, r.ZZ };
                    w("  POINTASSIGN  " + lay.label(n.ID) + "  " + lay.story(n.ID) + "  RESTRAINT " + q(string.Join(" ", names.Where((x, k) => on[k]))));
                }
                StructNodeSupport s = n.Spring;
                if (s != null && (s.X != 0 || s.Y != 0 || s.Z != 0 || s.XX != 0 || s.YY != 0 || s.ZZ != 0))
                    w("  POINTASSIGN  " + lay.label(n.ID) + "  " + lay.story(n.ID) + "  SPRING  UX " + num(s.X * M / N) + "  UY " + num(s.Y * M / N)
                        + "  UZ " + num(s.Z * M / N) + "  RX " + num(s.XX / (N * M)) + "  RY " + num(s.YY / (N * M)) + "  RZ " + num(s.ZZ / (N * M)));
            }

            w("$ LINE ASSIGNS");
            foreach (StructBeam b in m.Frames.Items)
            {
                StructPropSec s = m.Sections[b.PropID];
                bool swap = lay.StoryOf[b.NodeA] > lay.StoryOf[b.NodeB];
                string rel = b.Atts == null ? "" : (releases(swap ? b.Atts.ReleaseB : b.Atts.ReleaseA, "I") + " " + releases(swap ? b.Atts.ReleaseA : b.Atts.ReleaseB, "J")).Trim();
                w("  LINEASSIGN  " + q(b.ID.ToString()) + "  " + q(lay.Names[frameStory[b.ID]]) + "  SECTION " + q(s != null ? s.Name : "NONE")
                    + "  ANG " + num(b.etabsAngle()) + "  CARDINALPT " + cardinal(s != null ? s.Params.InsertPoint : SAPSect.Cardinal.Centroid)
                    + (rel.Length > 0 ? "  RELEASE " + q(rel) : ""));
            }

            w("$ AREA ASSIGNS");
            foreach (StructObj a in m.Areas.Items)
            {
                StructFiniteElement fe = a as StructFiniteElement;
                string prop = fe != null ? fe.PropName : ((SAPArea)a).Prop != null ? ((SAPArea)a).Prop.Name : "";
                w("  AREAASSIGN  " + q(a.ID.ToString()) + "  " + q(lay.Names[areaStory[a.ID]]) + "  SECTION " + q(prop) + "  ANG " + num(fe != null ? fe.Angle : 0));
            }

            w("$ LOAD PATTERNS");
            foreach (StructLoadCase c in m.Patterns.Items)
            {
                SAPLoadPattern p = c as SAPLoadPattern;
                w("  LOADPATTERN " + q(c.Name) + "  TYPE  " + q(p != null ? mPatternTypes[(int)p.Type] : "Other") + "  SELFWEIGHT  " + num(p != null ? p.SelfWeight : 0));
            }

            List<StructLoad> loads = m.Loads.Items.ToList();
            w("$ POINT OBJECT LOADS");
            foreach (StructLoad l in loads.Where(l => (l is StructLoadNode || l is StructLoadNodeDisp) && lay.PointOf.ContainsKey(l.Target)))
            {
                string head = "  POINTLOAD  " + lay.label(l.Target) + "  " + lay.story(l.Target);
                if (l is StructLoadNode)
                {
                    StructLoadNode f = (StructLoadNode)l;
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
            foreach (StructLoad l in loads.Where(l => (l is StructLoadFrame || l is StructLoadBeamTemp) && m.Frames[l.Target] != null))
            {
                string head = "  LINELOAD  " + q(l.Target.ToString()) + "  " + q(lay.Names[frameStory[l.Target]]);
                if (l is StructLoadBeamUDL)
                {
                    StructLoadBeamUDL f = (StructLoadBeamUDL)l;
                    w(head + "  TYPE \"UNIFF\"  DIR " + q(lineDir(f.Axis, f.Direction, f.Projected)) + "  LC " + q(l.Case.Name) + "  FVAL " + num(f.Value * M / N));
                }
                else if (l is StructLoadBeamPatch)
                {
                    StructLoadBeamPatch f = (StructLoadBeamPatch)l;
                    double len = m.Frames[l.Target].CurveMetres.GetLength();
                    Func<double, double> rd = pos => pos < 0 ? -pos : pos / len;
                    w(head + "  TYPE \"TRAPF\"  DIR " + q(lineDir(f.Axis, f.Direction, f.Projected)) + "  LC " + q(l.Case.Name) + "  FSTART " + num(f.Value1 * M / N)
                        + "  FEND " + num(f.Value2 * M / N) + "  RDSTART " + num(rd(f.Pos1)) + "  RDEND " + num(rd(f.Pos2)));
                }
                else
                {
                    StructLoadBeamTemp t = (StructLoadBeamTemp)l;
                    w(head + "  TYPE " + q(t.Type == StructLoadBeamTemp.TYPE.UNIFORM ? "TEMP" : "TEMPGRAD2") + "  LC " + q(l.Case.Name) + "  T " + num(t.Value));
                }
            }

            w("$ SHELL OBJECT LOADS");
            foreach (StructLoad l in loads.Where(l => (l is StructLoadAreaUniform || l is StructLoadAreaTemp) && m.Areas[l.Target] != null))
            {
                string head = "  AREALOAD  " + q(l.Target.ToString()) + "  " + q(lay.Names[areaStory[l.Target]]);
                if (l is StructLoadAreaUniform)
                {
                    StructLoadAreaUniform f = (StructLoadAreaUniform)l;
                    w(head + "  TYPE \"UNIFF\"  DIR " + q(areaDir(f.Axis, f.Direction, f.Projected)) + "  LC " + q(l.Case.Name) + "  FVAL " + num(f.Value / P));
                }
                else
                {
                    StructLoadAreaTemp t = (StructLoadAreaTemp)l;
                    w(head + "  TYPE " + q(t.Gradient ? "TEMPGRAD3" : "TEMP") + "  LC " + q(l.Case.Name) + "  T " + num(t.Value));
                }
            }

            w("$ LOAD COMBINATIONS");
            foreach (StructLoadCaseCombination c in m.Combos.Items)
            {
                w("  COMBO " + q(c.Name) + "  TYPE " + q(mComboTypes[(int)c.ComboType]));
                foreach (var kv in c.Cases)
                    w("  COMBO " + q(c.Name) + "  LOADCASE " + q(kv.Key.Name) + "  SF " + num(kv.Value));
                foreach (var kv in c.Combos)
                    w("  COMBO " + q(c.Name) + "  LOADCOMBO " + q(kv.Key.Name) + "  SF " + num(kv.Value));
            }
            w("$ END OF MODEL FILE");
            return sb.ToString();
        }
    }
}
