// Stand-in for Vectrosity (Vectrosity.VectorLine): a line's points, widths, colour and draw settings, with
// real Catmull-Rom splines and points found by distance along the line; nothing is rendered.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous, Discrete, Points }
    public enum Joins { Fill, Weld, None }
    public enum EndCap { Front, Both, Mirror, Back, None }

    public class VectorLine
    {
        private static readonly Dictionary<string, KeyValuePair<EndCap, Texture2D[]>> endCaps = new Dictionary<string, KeyValuePair<EndCap, Texture2D[]>>();

        private List<Vector3> m_points3;
        private List<Vector2> m_points2;
        private readonly List<float> m_widths = new List<float>();
        private readonly GameObject m_go;
        private int m_drawStart;
        private int m_drawEnd = -1;
        private bool m_active = true;
        private string m_endCap;

        public string name;
        public float lineWidth;
        public LineType lineType;
        public Joins joins;
        public Color color = Color.white;
        public Texture texture;
        public bool continuousTexture;
        public bool smoothWidth;
        public bool smoothColor;
        public float textureScale;
        public bool is2D { get { return m_points2 != null; } }
        /// <summary>How many times Draw or Draw3D ran.</summary>
        public int drawCount { get; private set; }
        public bool drawn3D { get; private set; }

        public VectorLine(string name, List<Vector3> points, float width) : this(name, points, null, width, LineType.Discrete, Joins.None) { }
        public VectorLine(string name, List<Vector3> points, float width, LineType lineType) : this(name, points, null, width, lineType, Joins.None) { }
        public VectorLine(string name, List<Vector3> points, float width, LineType lineType, Joins joins) : this(name, points, null, width, lineType, joins) { }
        public VectorLine(string name, List<Vector3> points, Texture texture, float width) : this(name, points, texture, width, LineType.Discrete, Joins.None) { }
        public VectorLine(string name, List<Vector3> points, Texture texture, float width, LineType lineType) : this(name, points, texture, width, lineType, Joins.None) { }
        public VectorLine(string name, List<Vector3> points, Texture texture, float width, LineType lineType, Joins joins) : this(name, texture, width, lineType, joins)
        {
            m_points3 = points ?? new List<Vector3>();
        }
        public VectorLine(string name, List<Vector2> points, float width) : this(name, points, null, width, LineType.Discrete, Joins.None) { }
        public VectorLine(string name, List<Vector2> points, float width, LineType lineType) : this(name, points, null, width, lineType, Joins.None) { }
        public VectorLine(string name, List<Vector2> points, float width, LineType lineType, Joins joins) : this(name, points, null, width, lineType, joins) { }
        public VectorLine(string name, List<Vector2> points, Texture texture, float width, LineType lineType, Joins joins) : this(name, texture, width, lineType, joins)
        {
            m_points2 = points ?? new List<Vector2>();
        }

        private VectorLine(string name, Texture texture, float width, LineType lineType, Joins joins)
        {
            this.name = name;
            this.texture = texture;
            lineWidth = width;
            this.lineType = lineType;
            this.joins = joins;
            m_go = new GameObject(name, typeof(RectTransform));
        }

        public List<Vector3> points3 { get { return m_points3; } set { m_points3 = value; m_points2 = null; } }
        public List<Vector2> points2 { get { return m_points2; } set { m_points2 = value; m_points3 = null; } }
        private int PointCount { get { return m_points3 != null ? m_points3.Count : m_points2.Count; } }
        private Vector3 Point(int i) { return m_points3 != null ? m_points3[i] : (Vector3)m_points2[i]; }

        public RectTransform rectTransform { get { return m_go == null ? null : (RectTransform)m_go.transform; } }
        /// <summary>The line's place among its siblings (drawn in that order).</summary>
        public int drawDepth { get { return rectTransform.GetSiblingIndex(); } set { rectTransform.SetSiblingIndex(value); } }
        public bool active { get { return m_active; } set { m_active = value; if (m_go != null) m_go.SetActive(value); } }
        public int drawStart { get { return m_drawStart; } set { m_drawStart = Mathf.Clamp(value, 0, Math.Max(0, PointCount - 1)); } }
        /// <summary>The last point drawn: the line's last point unless set.</summary>
        public int drawEnd { get { return m_drawEnd < 0 ? Math.Max(0, PointCount - 1) : Math.Min(m_drawEnd, Math.Max(0, PointCount - 1)); } set { m_drawEnd = Math.Max(0, value); } }
        /// <summary>The name of an end cap made with SetEndCap ("" or null for none).</summary>
        public string endCap
        {
            get { return m_endCap; }
            set
            {
                if (!string.IsNullOrEmpty(value) && !endCaps.ContainsKey(value)) { Debug.LogError("VectorLine: end cap \"" + value + "\" has not been set up"); return; }
                m_endCap = value;
            }
        }

        public static void SetEndCap(string name, EndCap capType) { SetEndCap(name, capType, new Texture2D[0]); }
        /// <summary>Registers (or with EndCap.None removes) a named end cap: the line texture, then the cap textures.</summary>
        public static void SetEndCap(string name, EndCap capType, params Texture2D[] textures)
        {
            if (capType == EndCap.None) { endCaps.Remove(name); return; }
            endCaps[name] = new KeyValuePair<EndCap, Texture2D[]>(capType, textures);
        }
        public static void RemoveEndCap(string name) { endCaps.Remove(name); }
        public static bool HasEndCap(string name) { return endCaps.ContainsKey(name); }

        public static void Destroy(ref VectorLine line)
        {
            if (line == null) return;
            if (line.m_go != null) UnityEngine.Object.Destroy(line.m_go);
            line = null;
        }

        public void SetColor(Color color) { this.color = color; }
        public void SetWidth(float width) { lineWidth = width; m_widths.Clear(); }
        public void SetWidths(List<float> widths) { m_widths.Clear(); m_widths.AddRange(widths); }
        /// <summary>The width at a point (a spline made with widths has one per point).</summary>
        public float GetWidth(int index) { return index >= 0 && index < m_widths.Count ? m_widths[index] : lineWidth; }

        /// <summary>
        /// Only counts the call and marks it as a screen-space draw. Vectrosity's Draw builds the
        /// line's mesh from its points, widths, colour, texture, joins and drawStart to drawEnd
        /// range. This stub never does that, so those settings change nothing here beyond the
        /// values they hold.
        /// </summary>
        public void Draw() { drawCount++; drawn3D = false; }
        /// <summary>
        /// Like Draw, this only counts the call and marks it as a 3D draw. Vectrosity's Draw3D
        /// builds the line as a mesh placed in the 3D scene.
        /// </summary>
        public void Draw3D() { drawCount++; drawn3D = true; }

        public void MakeSpline(Vector3[] splinePoints) { MakeSpline(splinePoints, null, -1, 0, false); }
        public void MakeSpline(Vector3[] splinePoints, bool loop) { MakeSpline(splinePoints, null, -1, 0, loop); }
        public void MakeSpline(Vector3[] splinePoints, int segments) { MakeSpline(splinePoints, null, segments, 0, false); }
        public void MakeSpline(Vector3[] splinePoints, int segments, bool loop) { MakeSpline(splinePoints, null, segments, 0, loop); }
        public void MakeSpline(Vector3[] splinePoints, int segments, int index) { MakeSpline(splinePoints, null, segments, index, false); }
        /// <summary>A spline through the points with a width at each, interpolated along the line (GetWidth).</summary>
        public void MakeSpline(Vector3[] splinePoints, float[] widths) { MakeSpline(splinePoints, widths, -1, 0, false); }
        public void MakeSpline(Vector3[] splinePoints, float[] widths, int segments) { MakeSpline(splinePoints, widths, segments, 0, false); }

        /// <summary>
        /// A Catmull-Rom spline through the points, cut into segments of equal parameter (when not given: the
        /// line's points less one, or the capacity the points list was made with less one).
        /// </summary>
        private void MakeSpline(Vector3[] cp, float[] widths, int segments, int index, bool loop)
        {
            if (cp == null || cp.Length < 2) { Debug.LogError("VectorLine.MakeSpline needs at least 2 spline points"); return; }
            if (segments < 1)
            {
                var count = PointCount;
                var capacity = m_points3 != null ? m_points3.Capacity : m_points2.Capacity;
                segments = count > 1 ? count - 1 - index : capacity > 1 ? capacity - 1 - index : 0;
            }
            if (segments < 1) { Debug.LogError("VectorLine.MakeSpline: the line has no room for segments"); return; }
            while (PointCount < index + segments + 1)
            {
                if (m_points3 != null) m_points3.Add(Vector3.zero); else m_points2.Add(Vector2.zero);
            }
            var n = cp.Length;
            var sections = loop ? n : n - 1;
            if (widths != null) while (m_widths.Count < PointCount) m_widths.Add(lineWidth);
            for (var i = 0; i <= segments; i++)
            {
                var u = i * (float)sections / segments;
                var s = Math.Min((int)u, sections - 1);
                var t = u - s;
                var p = CatmullRom(cp[Wrap(s - 1, n, loop)], cp[s], cp[Wrap(s + 1, n, loop)], cp[Wrap(s + 2, n, loop)], t);
                if (m_points3 != null) m_points3[index + i] = p; else m_points2[index + i] = p;
                if (widths != null && widths.Length > 0)
                {
                    var w0 = widths[Math.Min(s, widths.Length - 1)];
                    var w1 = widths[Math.Min(Wrap(s + 1, n, loop), widths.Length - 1)];
                    m_widths[index + i] = w0 + (w1 - w0) * t;
                }
            }
        }

        private static int Wrap(int i, int n, bool loop) { return loop ? ((i % n) + n) % n : Mathf.Clamp(i, 0, n - 1); }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            var t2 = t * t;
            var t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        public float GetLength()
        {
            var length = 0f;
            for (var i = 1; i < PointCount; i++) length += Vector3.Distance(Point(i - 1), Point(i));
            return length;
        }

        public Vector3 GetPoint3D01(float distance) { int index; return GetPoint3D01(distance, out index); }
        /// <summary>The point at that fraction of the line's length; index: the point that ends its segment (0 at the start).</summary>
        public Vector3 GetPoint3D01(float distance, out int index) { return GetPoint3D(Mathf.Clamp01(distance) * GetLength(), out index); }
        public Vector3 GetPoint3D(float distance) { int index; return GetPoint3D(distance, out index); }
        public Vector3 GetPoint3D(float distance, out int index)
        {
            index = 0;
            if (PointCount == 0) return Vector3.zero;
            if (distance <= 0f || PointCount == 1) return Point(0);
            var walked = 0f;
            for (var i = 1; i < PointCount; i++)
            {
                var a = Point(i - 1);
                var b = Point(i);
                var d = Vector3.Distance(a, b);
                if (walked + d >= distance || i == PointCount - 1)
                {
                    index = i;
                    return d <= 0f ? b : Vector3.Lerp(a, b, Mathf.Clamp01((distance - walked) / d));
                }
                walked += d;
            }
            return Point(PointCount - 1);
        }
        public Vector2 GetPoint01(float distance) { return GetPoint3D01(distance); }
        public Vector2 GetPoint01(float distance, out int index) { return GetPoint3D01(distance, out index); }
    }
}
