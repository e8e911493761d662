/*
 * Gives each node of an edge network a closed polygon and its area. Each node's neighbours are
 * sorted by angle in the plane. Each directed edge is then walked to trace the face on its left,
 * and a face is kept as inner only if it has at most maxEdges nodes and a positive signed area.
 * Each node's polygon alternates the middles of its edges with the centres of the inner faces
 * between them. Its area comes from the Newell normal, either whole or along projectAcross.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace DALSALIO.Structure
{
    /// <summary>
    /// Tributary areas of the nodes of a planar frame network: the network's closed faces are found in its plane
    /// (faces with more edges than the maximum, and the outer face, are its perimeter); a node's tributary area is the
    /// polygon through the middles of its edges and the centres of its faces (the node itself where it meets the perimeter).
    /// </summary>
    public static class StructTributary
    {
        public class Area
        {
            public int Node;
            public Polyline Perimeter;
            public double Value;
        }

        public static List<Area> areas(Dictionary<int, Point3d> points, IEnumerable<int[]> edges, Plane plane, int maxEdges, Vector3d projectAcross)
        {
            // The adjacency is filled both ways, so every half-edge u->v also has v->u. Self-loops
            // are dropped, and an edge given twice is added once.
            Dictionary<int, List<int>> around = new Dictionary<int, List<int>>();
            foreach (int[] e in edges)
                if (e[0] != e[1])
                    for (int k = 0; k < 2; k++)
                    {
                        if (!around.ContainsKey(e[k])) around[e[k]] = new List<int>();
                        if (!around[e[k]].Contains(e[1 - k])) around[e[k]].Add(e[1 - k]);
                    }
            Func<int, int, double> angle = (u, v) =>
            {
                Vector3d d = points[v] - points[u];
                return Math.Atan2(d * plane.YAxis, d * plane.XAxis);
            };
            // Sorting by atan2 in the plane puts each neighbour list in counter-clockwise order
            // starting near -π. Both the face walk and the node polygons depend on that order.
            foreach (int u in around.Keys.ToList())
                around[u] = around[u].OrderBy(v => angle(u, v)).ToList();

            // faces on the left of each half-edge: next(u->v) = (v->w), w just clockwise of u around v
            Dictionary<long, List<int>> leftFace = new Dictionary<long, List<int>>();
            // Packs a half-edge into one long. The uint cast keeps a negative v from
            // sign-extending over the bits of u.
            Func<int, int, long> key = (u, v) => ((long)u << 32) | (uint)v;
            foreach (int u0 in around.Keys)
                foreach (int v0 in around[u0])
                {
                    if (leftFace.ContainsKey(key(u0, v0)))
                        continue;
                    List<int> face = new List<int>();
                    int u = u0, v = v0;
                    // Stops at the first half-edge that already has a face, normally the one it
                    // started from. The guard caps the number of steps.
                    for (int guard = 0; guard < 100000 && !leftFace.ContainsKey(key(u, v)); guard++)
                    {
                        leftFace[key(u, v)] = face;
                        face.Add(u);
                        List<int> n = around[v];
                        int w = n[(n.IndexOf(u) - 1 + n.Count) % n.Count];
                        u = v;
                        v = w;
                    }
                }
            // Faces are compared by reference, since every half-edge of one walk shares the same
            // list.
            HashSet<List<int>> inner = new HashSet<List<int>>(leftFace.Values.Distinct().Where(f => f.Count <= maxEdges && signedArea(f, points, plane) > 0));

            List<Area> res = new List<Area>();
            foreach (int u in around.Keys.OrderBy(x => x))
            {
                Polyline pl = new Polyline();
                foreach (int v in around[u])
                {
                    pl.Add((points[u] + points[v]) * 0.5);
                    List<int> f = leftFace[key(u, v)];
                    // The face centre is the plain average of its nodes, not its area centroid. On
                    // a perimeter face the node itself takes its place.
                    Point3d c = inner.Contains(f) ? f.Select(i => points[i]).Aggregate(Point3d.Origin, (a, b) => a + b) / f.Count : points[u];
                    // Skips a point equal to the midpoint just added, as happens when an edge has
                    // zero length.
                    if (pl[pl.Count - 1] != c)
                        pl.Add(c);
                }
                pl.Add(pl[0]);
                Vector3d n = newell(pl);
                // The Newell normal of the closed polygon is twice its area long. An inner node of
                // a grid of unit squares gets the square (±0.5, ±0.5), with n = (0, 0, 2) and
                // Value 1. With a valid projectAcross, only the part of n along it counts.
                double a = 0.5 * (projectAcross.IsValid ? Math.Abs(n * (projectAcross / projectAcross.Length)) : n.Length);
                res.Add(new Area { Node = u, Perimeter = pl, Value = a });
            }
            return res;
        }

        /// <summary>
        /// Shoelace sum in plane coordinates. It is positive when the face runs counter-clockwise
        /// seen from the plane's ZAxis, which the walk gives inner faces.
        /// </summary>
        static double signedArea(List<int> face, Dictionary<int, Point3d> points, Plane plane)
        {
            double a = 0;
            for (int i = 0; i < face.Count; i++)
            {
                double s0, t0, s1, t1;
                plane.ClosestParameter(points[face[i]], out s0, out t0);
                plane.ClosestParameter(points[face[(i + 1) % face.Count]], out s1, out t1);
                a += s0 * t1 - s1 * t0;
            }
            return a / 2;
        }

        static Vector3d newell(Polyline p)
        {
            Vector3d n = Vector3d.Zero;
            for (int i = 0; i + 1 < p.Count; i++)
            {
                Point3d a = p[i], b = p[i + 1];
                n += new Vector3d((a.Y - b.Y) * (a.Z + b.Z), (a.Z - b.Z) * (a.X + b.X), (a.X - b.X) * (a.Y + b.Y));
            }
            return n;
        }
    }
}
