// A small replacement for the bezier path library, written from its callers: the cubic bezier path.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathCreation
{
    // Points run anchor, control, control, anchor, ...; a closed path ends with the two controls
    // that lead back to the first anchor.
    public class BezierPath
    {
        public enum ControlMode { Aligned, Mirrored, Free, Automatic }

        // Automatic control points lie this share of the neighbour distance from their anchor
        const float autoShare = 1f / 3f;

        readonly List<Vector3> points = new List<Vector3>();
        readonly List<float> angles = new List<float>(); // normal angle per anchor, degrees
        readonly bool isClosed;
        ControlMode mode = ControlMode.Automatic;

        // Raised after every change (PathCreator listens)
        internal event Action Modified;

        // The points are the anchors; control points are placed automatically (the callers make xyz paths only)
        public BezierPath(IEnumerable<Vector3> anchors, bool isClosed = false, PathSpace space = PathSpace.xyz)
        {
            this.isClosed = isClosed;
            foreach (Vector3 a in anchors)
            {
                if (points.Count > 0) { points.Add(Vector3.zero); points.Add(Vector3.zero); }
                points.Add(a);
                angles.Add(0f);
            }
            if (angles.Count < 2) throw new ArgumentException("A bezier path needs at least two anchors");
            if (isClosed) { points.Add(Vector3.zero); points.Add(Vector3.zero); }
            AutoSetControls();
        }

        // Anchors at the transforms' world positions
        public BezierPath(Transform[] transforms, bool isClosed = false, PathSpace space = PathSpace.xyz)
            : this(transforms.Select(t => t.position), isClosed, space)
        {
        }

        // Deep copy (a cloned PathCreator gets its own path)
        internal BezierPath(BezierPath other)
        {
            points.AddRange(other.points);
            angles.AddRange(other.angles);
            isClosed = other.isClosed;
            mode = other.mode;
        }

        // Setting Automatic places every control point from the neighbouring anchors; the others keep the points
        public ControlMode ControlPointMode
        {
            get { return mode; }
            set
            {
                if (value == mode) return;
                mode = value;
                if (mode == ControlMode.Automatic) AutoSetControls();
                OnModified();
            }
        }

        // Turns the anchor's normal about the tangent; interpolated along the segments
        public void SetAnchorNormalAngle(int anchorIndex, float angle)
        {
            angles[anchorIndex] = angle;
            OnModified();
        }

        // Inserts an anchor at anchorPos into the segment, its controls from splitting the curve at splitTime
        public void SplitSegment(Vector3 anchorPos, int segmentIndex, float splitTime)
        {
            Vector3[] s = GetSegment(segmentIndex);
            float t = splitTime;
            Vector3 p01 = Vector3.Lerp(s[0], s[1], t), p12 = Vector3.Lerp(s[1], s[2], t), p23 = Vector3.Lerp(s[2], s[3], t);
            Vector3 p012 = Vector3.Lerp(p01, p12, t), p123 = Vector3.Lerp(p12, p23, t);
            Vector3 offset = anchorPos - Vector3.Lerp(p012, p123, t);
            int i = segmentIndex * 3;
            points[i + 1] = p01;
            points[i + 2] = p23;
            points.InsertRange(i + 2, new[] { p012 + offset, anchorPos, p123 + offset });
            float a0 = angles[segmentIndex], a1 = angles[(segmentIndex + 1) % angles.Count];
            angles.Insert(segmentIndex + 1, a0 + (a1 - a0) * t);
            if (mode == ControlMode.Automatic) AutoSetControls();
            OnModified();
        }

        // An anchor carries its control points (the callers move anchors only)
        public void MovePoint(int i, Vector3 pos)
        {
            Vector3 delta = pos - points[i];
            points[i] = pos;
            if (mode == ControlMode.Automatic) AutoSetControls();
            else
            {
                if (Has(i - 1)) points[Wrap(i - 1)] += delta;
                if (Has(i + 1)) points[Wrap(i + 1)] += delta;
            }
            OnModified();
        }

        // For VertexPath
        internal int NumSegments => isClosed ? angles.Count : angles.Count - 1;
        internal bool IsClosed => isClosed;
        internal float GetAnchorNormalAngle(int anchorIndex) => angles[anchorIndex % angles.Count];

        // The four points of a segment
        internal Vector3[] GetSegment(int s)
        {
            int i = s * 3;
            return new[] { points[i], points[i + 1], points[i + 2], points[Wrap(i + 3)] };
        }

        void OnModified()
        {
            Modified?.Invoke();
        }

        // Each control point lies along the anchor's direction (the bisector of the directions from the
        // previous and to the next anchor); an end anchor's control points toward its neighbour's control.
        void AutoSetControls()
        {
            int n = angles.Count;
            for (int a = 0; a < n; a++)
            {
                if (!isClosed && (a == 0 || a == n - 1)) continue;
                Vector3 p = points[a * 3];
                Vector3 prev = points[Wrap(a * 3 - 3)];
                Vector3 next = points[Wrap(a * 3 + 3)];
                float dPrev = Vector3.Distance(p, prev), dNext = Vector3.Distance(p, next);
                Vector3 dir = (Unit(p - prev) + Unit(next - p)).normalized;
                if (dir.magnitude < 0.5f) dir = Unit(Vector3.Cross(Vector3.up, next - p)); // turning back
                points[Wrap(a * 3 - 1)] = p - dir * (dPrev * autoShare);
                points[a * 3 + 1] = p + dir * (dNext * autoShare);
            }
            if (isClosed) return;
            int last = points.Count - 1;
            Vector3 first = points[0], end = points[last];
            Vector3 towardFirst = n > 2 ? points[2] : points[last];
            Vector3 towardEnd = n > 2 ? points[last - 2] : points[0];
            points[1] = first + Unit(towardFirst - first) * (Vector3.Distance(first, points[3]) * autoShare);
            points[last - 1] = end + Unit(towardEnd - end) * (Vector3.Distance(end, points[last - 3]) * autoShare);
        }

        static Vector3 Unit(Vector3 v)
        {
            float m = v.magnitude;
            return m > 1e-6f ? v / m : Vector3.zero;
        }

        bool Has(int i) => isClosed || (i >= 0 && i < points.Count);

        int Wrap(int i) => (i % points.Count + points.Count) % points.Count;
    }
}
