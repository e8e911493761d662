/*
 * Serialises a StructModel into the text of an ISO 10303-21 file by appending numbered entity
 * lines to one buffer. Every writer method goes through add, which hands out the next instance
 * number. An entity's number is therefore known before anything that refers to it is written.
 * build keeps dictionaries from model IDs to those numbers (nodes, frames, areas, load groups) so
 * later entities can reference them. Output runs from units and project context, through load
 * groups, the analysis model, nodes, frames, areas and materials, to load actions and group
 * factors; the header is wrapped around the buffer last. Numbering and buffer are never reset, so
 * one instance serves one build.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Rhino.Geometry;
using DALSALIO.Structure.Elements;
using DALSALIO.Structure.Props;
using DALSALIO.Structure.SAP;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.Structure
{
    /// <summary>
    /// The model as an IFC4 structural analysis model (STEP text, SI values): nodes as point connections with their
    /// boundary conditions, frames as curve members, elements and areas as surface members with their materials,
    /// patterns and combinations as load groups, each load as an action on its node, frame or area.
    /// </summary>
    public class IFC4
    {
        /// <summary>
        /// Holds the DATA section; each entity is one line ended by CR LF.
        /// </summary>
        readonly StringBuilder mData = new StringBuilder();
        /// <summary>
        /// Next instance number; starts at 1 and grows by one per add, so numbers are unique within
        /// one build.
        /// </summary>
        int mNext = 1;

        /// <summary>
        /// The 64 symbols of the compressed GlobalId encoding, indexed by a 6-bit value.
        /// </summary>
        const string mChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";

        /// <summary>A GUID in the 22 characters of an IFC GlobalId.</summary>
        public static string globalId(Guid g)
        {
            string hex = g.ToString("N");
            StringBuilder bits = new StringBuilder();
            // Each hex digit becomes 4 binary digits, padded so '3' gives '0011'; the string ends
            // up 128 characters long.
            foreach (char c in hex)
                bits.Append(Convert.ToString(Convert.ToInt32(c.ToString(), 16), 2).PadLeft(4, '0'));
            string b = bits.ToString();
            StringBuilder id = new StringBuilder();
            // 128 bits do not split evenly into 6-bit groups: the first symbol takes only the top
            // 2 bits (value 0 to 3), then 21 symbols take 6 bits each from position 2 to 127, for
            // 1 + 21 = 22 characters.
            id.Append(mChars[Convert.ToInt32(b.Substring(0, 2), 2)]);
            for (int i = 2; i < 128; i += 6)
                id.Append(mChars[Convert.ToInt32(b.Substring(i, 6), 2)]);
            return id.ToString();
        }

        /// <summary>
        /// Formats a real for STEP with round-trip digits in invariant culture, adding the decimal
        /// point STEP reals need when it is missing: 5 gives '5.', 1E-05 gives '1.E-05', 2.5 stays
        /// '2.5'.
        /// </summary>
        static string r(double v)
        {
            string s = v.ToString("R", CultureInfo.InvariantCulture);
            if (s.Contains("E") && !s.Contains("."))
                s = s.Replace("E", ".E");
            else if (!s.Contains(".") && !s.Contains("E"))
                s += ".";
            return s;
        }

        /// <summary>
        /// Quotes a string as a STEP literal: a null becomes '', backslashes and apostrophes are
        /// doubled, and each character outside printable ASCII becomes \X2\ plus its four hex
        /// digits plus \X0\, so 'é' is written as \X2\00E9\X0\.
        /// </summary>
        static string t(string s)
        {
            return "'" + Regex.Replace((s ?? "").Replace("\\", "\\\\").Replace("'", "''"), "[^ -~]", c => "\\X2\\" + ((int)c.Value[0]).ToString("X4") + "\\X0\\") + "'";
        }

        /// <summary>
        /// A STEP list of instance references, e.g. {4, 9} gives '(#4,#9)'; an empty sequence gives
        /// '()'.
        /// </summary>
        static string list(IEnumerable<int> refs)
        {
            return "(" + string.Join(",", refs.Select(x => "#" + x)) + ")";
        }

        /// <summary>
        /// A fresh random GlobalId for entities without a model object of their own (relations,
        /// groups, actions), so these ids differ on every export.
        /// </summary>
        static string gid()
        {
            return t(globalId(Guid.NewGuid()));
        }

        /// <summary>
        /// Writes one entity and returns its instance number for later references.
        /// </summary>
        int add(string entity)
        {
            int n = mNext++;
            mData.Append("#").Append(n).Append("=").Append(entity).Append(";\r\n");
            return n;
        }

        int point(Point3d p)
        {
            return add("IFCCARTESIANPOINT((" + r(p.X) + "," + r(p.Y) + "," + r(p.Z) + "))");
        }

        int direction(Vector3d v)
        {
            return add("IFCDIRECTION((" + r(v.X) + "," + r(v.Y) + "," + r(v.Z) + "))");
        }

        /// <summary>
        /// Wraps a topology item (vertex, edge or face) in a representation in the given context
        /// and returns the number of the product definition shape that members point to.
        /// </summary>
        int shape(int context, string type, int item)
        {
            int rep = add("IFCTOPOLOGYREPRESENTATION(#" + context + ",'Reference'," + t(type) + ",(#" + item + "))");
            return add("IFCPRODUCTDEFINITIONSHAPE($,$,(#" + rep + "))");
        }

        /// <summary>
        /// One degree of freedom of a boundary condition: a restraint wins and writes true,
        /// otherwise a nonzero spring stiffness writes that measure, otherwise false (free). E.g.
        /// no restraint and stiffness 2000 gives IFCLINEARSTIFFNESSMEASURE(2000.).
        /// </summary>
        static string condition(bool fixedDof, double stiffness, string measure)
        {
            return fixedDof ? "IFCBOOLEAN(.T.)" : stiffness != 0 ? measure + "(" + r(stiffness) + ")" : "IFCBOOLEAN(.F.)";
        }

        /// <summary>The action type and source of a load pattern's group.</summary>
        static void action(SAPLoadPattern p, out string type, out string source)
        {
            // A null pattern, which build passes for a case that is not an SAPLoadPattern, is
            // treated as OTHER and ends up NOTDEFINED, as do QUAKE and the other types not listed
            // here.
            switch (p == null ? SAPLoadPattern.LOADTYPE.OTHER : p.Type)
            {
                case SAPLoadPattern.LOADTYPE.DEAD:
                case SAPLoadPattern.LOADTYPE.SUPERDEAD: type = ".PERMANENT_G."; source = ".DEAD_LOAD_G."; return;
                case SAPLoadPattern.LOADTYPE.LIVE:
                case SAPLoadPattern.LOADTYPE.REDUCELIVE:
                case SAPLoadPattern.LOADTYPE.ROOFLIVE: type = ".VARIABLE_Q."; source = ".LIVE_LOAD_Q."; return;
                case SAPLoadPattern.LOADTYPE.WIND: type = ".VARIABLE_Q."; source = ".WIND_W."; return;
                case SAPLoadPattern.LOADTYPE.SNOW: type = ".VARIABLE_Q."; source = ".SNOW_S."; return;
                case SAPLoadPattern.LOADTYPE.TEMPERATURE: type = ".VARIABLE_Q."; source = ".TEMPERATURE_T."; return;
                default: type = ".NOTDEFINED."; source = ".NOTDEFINED."; return;
            }
        }

        /// <summary>A frame load's components: global or local axes, projected or not.</summary>
        static Vector3d components(DIRECTION d, double v)
        {
            // Turns a signed value into a global vector along the named axis; projected and plain
            // directions give the same vector, the projection being written separately via
            // projected. Any other direction, such as GRAVITY, points down: a value of 10 gives
            // (0, 0, -10).
            switch (d)
            {
                case DIRECTION.X: case DIRECTION.PROJ_GLOBAL_X: return new Vector3d(v, 0, 0);
                case DIRECTION.Y: case DIRECTION.PROJ_GLOBAL_Y: return new Vector3d(0, v, 0);
                case DIRECTION.Z: case DIRECTION.PROJ_GLOBAL_Z: return new Vector3d(0, 0, v);
                default: return new Vector3d(0, 0, -v);
            }
        }

        static bool projected(DIRECTION d, bool projectedFlag)
        {
            // Relies on the enum order, in which PROJ_GLOBAL_X to PROJ_GLOBAL_Z are consecutive.
            return projectedFlag || (d >= DIRECTION.PROJ_GLOBAL_X && d <= DIRECTION.PROJ_GLOBAL_Z);
        }

        /// <summary>The IFC4 text of a model.</summary>
        public static string write(StructModel m, string fileName)
        {
            // A new writer per call, so instance numbers start at 1 and the buffer holds only this
            // model.
            return new IFC4().build(m, fileName);
        }

        string build(StructModel m, string fileName)
        {
            // SI units for the project: metre, newton, pascal, radian and kilogram; model values
            // are written without conversion.
            int[] units =
            {
                add("IFCSIUNIT(*,.LENGTHUNIT.,$,.METRE.)"), add("IFCSIUNIT(*,.FORCEUNIT.,$,.NEWTON.)"), add("IFCSIUNIT(*,.PRESSUREUNIT.,$,.PASCAL.)"),
                add("IFCSIUNIT(*,.PLANEANGLEUNIT.,$,.RADIAN.)"), add("IFCSIUNIT(*,.MASSUNIT.,.KILO.,.GRAM.)")
            };
            int ua = add("IFCUNITASSIGNMENT(" + list(units) + ")");
            // The world placement, origin with Z up and X as reference, is shared by the context
            // and by the local placement every member uses.
            int world = add("IFCAXIS2PLACEMENT3D(#" + point(Point3d.Origin) + ",#" + direction(Vector3d.ZAxis) + ",#" + direction(Vector3d.XAxis) + ")");
            // 3D model context with a precision of 1e-5.
            int ctx = add("IFCGEOMETRICREPRESENTATIONCONTEXT($,'Model',3,1.E-05,#" + world + ",$)");
            int project = add("IFCPROJECT(" + gid() + ",$," + t(fileName) + ",$,$,$,$,(#" + ctx + "),#" + ua + ")");
            int place = add("IFCLOCALPLACEMENT($,#" + world + ")");

            // load groups first: the model refers to them
            Dictionary<StructLoadAggregate, int> groups = new Dictionary<StructLoadAggregate, int>();
            // Groups are keyed by the case object itself, so loads and combinations holding the
            // same object find its number later.
            foreach (StructLoadCase c in m.Patterns.Items)
            {
                string type, source;
                action(c as SAPLoadPattern, out type, out source);
                groups[c] = add("IFCSTRUCTURALLOADGROUP(" + gid() + ",$," + t(c.Name) + ",$,$,.LOAD_CASE.," + type + "," + source + ",1.,$)");
            }
            foreach (StructLoadCaseCombination c in m.Combos.Items)
                groups[c] = add("IFCSTRUCTURALLOADGROUP(" + gid() + ",$," + t(c.Name) + ",$,$,.LOAD_COMBINATION.,.NOTDEFINED.,.NOTDEFINED.,1.,$)");
            int model = add("IFCSTRUCTURALANALYSISMODEL(" + gid() + ",$,'Structural Analysis Model',$,$,.LOADING_3D.,$," + list(groups.Values) + ",$,#" + place + ")");
            // Declares the analysis model within the project.
            add("IFCRELDECLARES(" + gid() + ",$,$,$,#" + project + ",(#" + model + "))");

            Dictionary<int, int> vertex = new Dictionary<int, int>(), connection = new Dictionary<int, int>();
            foreach (StructNode n in m.Nodes.Items)
            {
                // Each node gets a vertex for topology and a connection; both dictionaries are
                // keyed by node ID and used by frames, areas and loads below.
                vertex[n.ID] = add("IFCVERTEXPOINT(#" + point(n.Location) + ")");
                // Missing restraint or spring objects are replaced by new ones so the checks below
                // need no null tests.
                StructNodeRestraint rs = n.Restraint ?? new StructNodeRestraint();
                StructNodeSupport sp = n.Spring ?? new StructNodeSupport();
                string bc = "$";
                // A boundary condition is written only when some DOF is restrained or has a
                // spring; otherwise the connection gets $ (unset). The six values run X, Y, Z
                // translations, then XX, YY, ZZ rotations.
                if (rs.X || rs.Y || rs.Z || rs.XX || rs.YY || rs.ZZ || sp.X != 0 || sp.Y != 0 || sp.Z != 0 || sp.XX != 0 || sp.YY != 0 || sp.ZZ != 0)
                    bc = "#" + add("IFCBOUNDARYNODECONDITION(" + t("Support " + n.ID) + ","
                        + condition(rs.X, sp.X, "IFCLINEARSTIFFNESSMEASURE") + "," + condition(rs.Y, sp.Y, "IFCLINEARSTIFFNESSMEASURE") + ","
                        + condition(rs.Z, sp.Z, "IFCLINEARSTIFFNESSMEASURE") + "," + condition(rs.XX, sp.XX, "IFCROTATIONALSTIFFNESSMEASURE") + ","
                        + condition(rs.YY, sp.YY, "IFCROTATIONALSTIFFNESSMEASURE") + "," + condition(rs.ZZ, sp.ZZ, "IFCROTATIONALSTIFFNESSMEASURE") + ")");
                // The GlobalId comes from the node's own Uuid, so repeated exports keep the same
                // id; the name falls back to 'Node' plus the ID.
                connection[n.ID] = add("IFCSTRUCTURALPOINTCONNECTION(" + t(globalId(n.Uuid)) + ",$," + t(string.IsNullOrEmpty(n.Name) ? "Node " + n.ID : n.Name)
                    + ",$,$,#" + place + ",#" + shape(ctx, "Vertex", vertex[n.ID]) + "," + bc + ",$)");
            }

            Dictionary<int, int> frames = new Dictionary<int, int>(), areas = new Dictionary<int, int>();
            Dictionary<string, List<int>> byMaterial = new Dictionary<string, List<int>>();
            // Collects member numbers per material name; a member without material is skipped, and
            // members whose materials share a name share one material entity written after all
            // members.
            Action<StructMaterial, int> material = (mat, member) =>
            {
                if (mat == null) return;
                if (!byMaterial.ContainsKey(mat.Name)) byMaterial[mat.Name] = new List<int>();
                byMaterial[mat.Name].Add(member);
            };
            // Writes one connection relation per node of a member; each node ID is looked up among
            // the connections written above, and the lookup throws for an ID that is not there.
            Action<int, IEnumerable<int>> connect = (member, nodes) =>
            {
                foreach (int n in nodes)
                    add("IFCRELCONNECTSSTRUCTURALMEMBER(" + gid() + ",$,$,$,#" + member + ",#" + connection[n] + ",$,$,$,$)");
            };
            foreach (StructBeam b in m.Frames.Items)
            {
                // The topology is an edge between the two end vertices; OrientZ, the local axis 2,
                // is written as the member's axis direction.
                int edge = add("IFCEDGE(#" + vertex[b.NodeA] + ",#" + vertex[b.NodeB] + ")");
                frames[b.ID] = add("IFCSTRUCTURALCURVEMEMBER(" + t(globalId(b.Uuid)) + ",$," + t(string.IsNullOrEmpty(b.Name) ? "Frame " + b.ID : b.Name)
                    + ",$,$,#" + place + ",#" + shape(ctx, "Edge", edge) + ",.RIGID_JOINED_MEMBER.,#" + direction(b.OrientZ) + ")");
                connect(frames[b.ID], new[] { b.NodeA, b.NodeB });
                // The section is looked up by PropID; when it is null no material is recorded.
                StructPropSec s = m.Sections[b.PropID];
                material(s != null ? s.Material : null, frames[b.ID]);
            }
            foreach (StructObj a in m.Areas.Items)
            {
                // Areas hold both finite elements and SAP areas: an element's property comes from
                // Props2D by PropID, and any other object is cast to SAPArea.
                StructFiniteElement fe = a as StructFiniteElement;
                List<int> nodes = StructModel.cornerNodes(a);
                Struct2DProp prop = fe != null ? m.Props2D[fe.PropID] : ((SAPArea)a).Prop;
                List<Point3d> pts = nodes.Select(n => m.Nodes[n].Location).ToList();
                // Corner points are written afresh as cartesian points, separate from the node
                // vertices; ToList makes them all exist before the loop line takes its number.
                int loop = add("IFCPOLYLOOP(" + list(pts.Select(point).ToList()) + ")");
                int bound = add("IFCFACEOUTERBOUND(#" + loop + ",.T.)");
                // The face plane is taken through the first three corners, so these must not be
                // collinear; its normal sets the side of the face.
                Plane pl = new Plane(pts[0], pts[1], pts[2]);
                int plane = add("IFCPLANE(#" + add("IFCAXIS2PLACEMENT3D(#" + point(pl.Origin) + ",#" + direction(pl.ZAxis) + ",#" + direction(pl.XAxis) + ")") + ")");
                int face = add("IFCFACESURFACE((#" + bound + "),#" + plane + ",.T.)");
                // Thickness is the property's, or $ when the area has no property.
                areas[a.ID] = add("IFCSTRUCTURALSURFACEMEMBER(" + t(globalId(a.Uuid)) + ",$," + t(string.IsNullOrEmpty(a.Name) ? "Area " + a.ID : a.Name)
                    + ",$,$,#" + place + ",#" + shape(ctx, "Face", face) + ",.SHELL.," + (prop != null ? r(prop.Thickness) : "$") + ")");
                connect(areas[a.ID], nodes);
                material(prop != null ? prop.Material : null, areas[a.ID]);
            }
            // Assigns all connections, frames and areas to the analysis model in one relation.
            add("IFCRELASSIGNSTOGROUP(" + gid() + ",$,$,$," + list(connection.Values.Concat(frames.Values).Concat(areas.Values)) + ",$,#" + model + ")");
            foreach (var kv in byMaterial)
                add("IFCRELASSOCIATESMATERIAL(" + gid() + ",$,$,$," + list(kv.Value) + ",#" + add("IFCMATERIAL(" + t(kv.Key) + ",$,$)") + ")");

            Dictionary<int, List<int>> actions = new Dictionary<int, List<int>>();
            foreach (StructLoad l in m.Loads.Items)
            {
                // Loads without a case, or whose case is not a written pattern, are skipped, as
                // are loads whose target ID was not exported.
                if (l.Case == null || !groups.ContainsKey(l.Case)) continue;
                string name = t(l.Case.Name);
                int target, act;
                // The branch decides the target set: node loads look up connections, frame loads
                // look up frames, and any other load is treated as an area load.
                if (l is StructLoadNode || l is StructLoadNodeDisp)
                {
                    if (!connection.TryGetValue(l.Target, out target)) continue;
                    int load;
                    if (l is StructLoadNode)
                    {
                        StructLoadNode f = (StructLoadNode)l;
                        load = add("IFCSTRUCTURALLOADSINGLEFORCE(" + name + "," + r(f.Force.X) + "," + r(f.Force.Y) + "," + r(f.Force.Z) + ","
                            + r(f.Moment.X) + "," + r(f.Moment.Y) + "," + r(f.Moment.Z) + ")");
                    }
                    else
                    {
                        Vector3d d = ((StructLoadNodeDisp)l).Displacement;
                        // A displacement carries no rotations, so the three rotational values are
                        // written as 0.
                        load = add("IFCSTRUCTURALLOADSINGLEDISPLACEMENT(" + name + "," + r(d.X) + "," + r(d.Y) + "," + r(d.Z) + ",0.,0.,0.)");
                    }
                    act = add("IFCSTRUCTURALPOINTACTION(" + gid() + ",$," + name + ",$,$,$,$,#" + load + ",.GLOBAL_COORDS.,.F.)");
                }
                else if (l is StructLoadFrame || l is StructLoadBeamTemp)
                {
                    if (!frames.TryGetValue(l.Target, out target)) continue;
                    StructLoadFrame f = l as StructLoadFrame;
                    // Local axes and projected length apply only to frame force loads; temperature
                    // loads get global coordinates, true length and a constant distribution.
                    string coords = f != null && f.Axis == AxisReference.LOCAL ? ".LOCAL_COORDS." : ".GLOBAL_COORDS.";
                    string length = f != null && projected(f.Direction, f.Projected) ? ".PROJECTED_LENGTH." : ".TRUE_LENGTH.";
                    int load;
                    string kind = ".CONST.";
                    if (f != null)
                    {
                        StructLoadBeamPatch patch = f as StructLoadBeamPatch;
                        Func<double, int> linear = value =>
                        {
                            Vector3d v = components(f.Direction, value);
                            return add("IFCSTRUCTURALLOADLINEARFORCE(" + name + "," + r(v.X) + "," + r(v.Y) + "," + r(v.Z) + ",0.,0.,0.)");
                        };
                        // The first linear force holds a UDL's value or a patch's start value; for
                        // a patch it is then wrapped in a configuration.
                        load = linear(patch != null ? patch.Value1 : ((StructLoadBeamUDL)f).Value);
                        if (patch != null)
                        {
                            // the start and end loads at their lengths along the frame (a negative position is relative)
                            kind = ".LINEAR.";
                            double len = m.Frames[l.Target].CurveMetres.GetLength();
                            // A negative position is a fraction of the axis length: -0.25 on an 8
                            // m frame gives '(2.)', while 3 stays '(3.)'.
                            Func<double, string> at = pos => "(" + r(pos < 0 ? -pos * len : pos) + ")";
                            // The configuration pairs the start and end forces with their
                            // positions, which is why the action becomes LINEAR instead of CONST.
                            load = add("IFCSTRUCTURALLOADCONFIGURATION(" + name + ",(#" + load + ",#" + linear(patch.Value2) + "),(" + at(patch.Pos1) + "," + at(patch.Pos2) + "))");
                        }
                    }
                    else
                    {
                        StructLoadBeamTemp tl = (StructLoadBeamTemp)l;
                        // A uniform change goes in the first temperature slot, a gradient (type L)
                        // in the second.
                        load = tl.Type == StructLoadBeamTemp.TYPE.UNIFORM ? add("IFCSTRUCTURALLOADTEMPERATURE(" + name + "," + r(tl.Value) + ",$,$)")
                            : add("IFCSTRUCTURALLOADTEMPERATURE(" + name + ",$," + r(tl.Value) + ",$)");
                    }
                    act = add("IFCSTRUCTURALCURVEACTION(" + gid() + ",$," + name + ",$,$,$,$,#" + load + "," + coords + ",.F.," + length + "," + kind + ")");
                }
                else
                {
                    if (!areas.TryGetValue(l.Target, out target)) continue;
                    StructLoadAreaUniform u = l as StructLoadAreaUniform;
                    int load;
                    string coords = ".GLOBAL_COORDS.", length = ".TRUE_LENGTH.";
                    if (u != null)
                    {
                        // CARTAXIS lists X, Y, Z and the three projected axes in the same order as
                        // DIRECTION, so the cast keeps the meaning and an area load never reaches
                        // the downward default.
                        DIRECTION d = (DIRECTION)u.Direction;
                        Vector3d v = components(d, u.Value);
                        coords = u.Axis == AxisReference.LOCAL ? ".LOCAL_COORDS." : coords;
                        length = projected(d, u.Projected) ? ".PROJECTED_LENGTH." : length;
                        load = add("IFCSTRUCTURALLOADPLANARFORCE(" + name + "," + r(v.X) + "," + r(v.Y) + "," + r(v.Z) + ")");
                    }
                    else
                    {
                        StructLoadAreaTemp tl = (StructLoadAreaTemp)l;
                        // An area gradient goes in the third temperature slot, a uniform change in
                        // the first.
                        load = tl.Gradient ? add("IFCSTRUCTURALLOADTEMPERATURE(" + name + ",$,$," + r(tl.Value) + ")")
                            : add("IFCSTRUCTURALLOADTEMPERATURE(" + name + "," + r(tl.Value) + ",$,$)");
                    }
                    act = add("IFCSTRUCTURALSURFACEACTION(" + gid() + ",$," + name + ",$,$,$,$,#" + load + "," + coords + ",.F.," + length + ",.CONST.)");
                }
                // Connects the action to its member or connection, then records it under its load
                // group.
                add("IFCRELCONNECTSSTRUCTURALACTIVITY(" + gid() + ",$,$,$,#" + target + ",#" + act + ")");
                int g = groups[l.Case];
                if (!actions.ContainsKey(g)) actions[g] = new List<int>();
                actions[g].Add(act);
            }
            // One assignment per load group lists all of that group's actions.
            foreach (var kv in actions)
                add("IFCRELASSIGNSTOGROUP(" + gid() + ",$,$,$," + list(kv.Value) + ",$,#" + kv.Key + ")");
            foreach (StructLoadCaseCombination c in m.Combos.Items)
            {
                // Each combination links its member cases and sub-combinations with their factors,
                // leaving out entries whose case has no group; e.g. 1.2 DEAD + 1.6 LIVE gives two
                // relations with factors 1.2 and 1.6.
                foreach (var kv in c.Cases.Where(x => groups.ContainsKey(x.Key)))
                    add("IFCRELASSIGNSTOGROUPBYFACTOR(" + gid() + ",$,$,$,(#" + groups[kv.Key] + "),$,#" + groups[c] + "," + r(kv.Value) + ")");
                foreach (var kv in c.Combos.Where(x => groups.ContainsKey(x.Key)))
                    add("IFCRELASSIGNSTOGROUPBYFACTOR(" + gid() + ",$,$,$,(#" + groups[kv.Key] + "),$,#" + groups[c] + "," + r(kv.Value) + ")");
            }

            // The header names the file and the export time; the buffered entity lines sit between
            // DATA; and ENDSEC;.
            return "ISO-10303-21;\r\nHEADER;\r\nFILE_DESCRIPTION(('ViewDefinition [StructuralAnalysisView]'),'2;1');\r\n"
                + "FILE_NAME(" + t(fileName) + "," + t(DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)) + ",(''),(''),'','ggETABS','');\r\n"
                + "FILE_SCHEMA(('IFC4'));\r\nENDSEC;\r\nDATA;\r\n" + mData + "ENDSEC;\r\nEND-ISO-10303-21;\r\n";
        }
    }
}
