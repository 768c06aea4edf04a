// A small replacement for the bezier path library, written from its callers: the sampled path.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathCreation
{
    // The bezier curve sampled into points spaced evenly along its length, in the creator's local
    // space; queries answer in world space through the creator's transform (position and rotation).
    public class VertexPath
    {
        readonly Transform transform;
        public readonly Vector3[] localPoints;
        readonly Vector3[] localTangents;
        readonly Vector3[] localNormals; // right of travel, turned by the anchors' normal angles
        readonly float[] cumulativeLengthAtEachVertex;
        public readonly float length;
        readonly float spacing;

        internal VertexPath(BezierPath bezier, Transform transform, float maxSpacing = 0.1f)
        {
            this.transform = transform;
            // Fine polyline of the curve, with the bezier parameter (segment + t) of each point
            var dense = new List<Vector3>();
            var param = new List<float>();
            int segments = bezier.NumSegments;
            for (int s = 0; s < segments; s++)
            {
                Vector3[] p = bezier.GetSegment(s);
                float rough = Vector3.Distance(p[0], p[1]) + Vector3.Distance(p[1], p[2]) + Vector3.Distance(p[2], p[3]);
                int steps = Math.Max(16, (int)Math.Ceiling(rough / maxSpacing * 2f));
                for (int k = s == 0 ? 0 : 1; k <= steps; k++)
                {
                    float t = (float)k / steps;
                    dense.Add(Cubic(p, t));
                    param.Add(s + t);
                }
            }
            var denseDist = new float[dense.Count];
            for (int i = 1; i < dense.Count; i++) denseDist[i] = denseDist[i - 1] + Vector3.Distance(dense[i - 1], dense[i]);
            length = denseDist[dense.Count - 1];

            // Even samples along the polyline
            int count = Math.Max(2, (int)Math.Ceiling(length / maxSpacing) + 1);
            spacing = length / (count - 1);
            localPoints = new Vector3[count];
            cumulativeLengthAtEachVertex = new float[count];
            var angle = new float[count];
            int j = 0;
            for (int i = 0; i < count; i++)
            {
                float d = i == count - 1 ? length : i * spacing;
                while (j < dense.Count - 2 && denseDist[j + 1] < d) j++;
                float span = denseDist[j + 1] - denseDist[j];
                float f = span > 0f ? Math.Clamp((d - denseDist[j]) / span, 0f, 1f) : 0f;
                localPoints[i] = dense[j] + (dense[j + 1] - dense[j]) * f;
                cumulativeLengthAtEachVertex[i] = d;
                float u = param[j] + (param[j + 1] - param[j]) * f;
                int seg = Math.Min((int)u, segments - 1);
                float a0 = bezier.GetAnchorNormalAngle(seg), a1 = bezier.GetAnchorNormalAngle(seg + 1);
                angle[i] = a0 + (a1 - a0) * (u - seg);
            }

            // Tangents by central differences; normals to the right of travel (Cross(up, tangent)),
            // turned about the tangent by the normal angle
            localTangents = new Vector3[count];
            localNormals = new Vector3[count];
            bool closed = bezier.IsClosed;
            Vector3 lastTangent = Vector3.forward, lastRight = Vector3.right;
            for (int i = 0; i < count; i++)
            {
                Vector3 a = i > 0 ? localPoints[i - 1] : closed ? localPoints[count - 2] : localPoints[i];
                Vector3 b = i < count - 1 ? localPoints[i + 1] : closed ? localPoints[1] : localPoints[i];
                Vector3 tangent = (b - a).normalized;
                if (tangent.magnitude < 0.5f) tangent = lastTangent;
                Vector3 right = Vector3.Cross(Vector3.up, tangent).normalized;
                if (right.magnitude < 0.5f) right = lastRight; // going straight up or down
                localTangents[i] = lastTangent = tangent;
                lastRight = right;
                localNormals[i] = (Quaternion.AngleAxis(angle[i], tangent) * right).normalized;
            }
        }

        public Vector3 GetPointAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            int i = Locate(dst, endOfPathInstruction, out float f);
            return transform.rotation * (localPoints[i] + (localPoints[i + 1] - localPoints[i]) * f) + transform.position;
        }

        public Vector3 GetPointAtTime(float t, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            return GetPointAtDistance(t * length, endOfPathInstruction);
        }

        // LookRotation(tangent, normal): forward along the path, up toward the normal
        public Quaternion GetRotationAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            int i = Locate(dst, endOfPathInstruction, out float f);
            Vector3 tangent = (localTangents[i] + (localTangents[i + 1] - localTangents[i]) * f).normalized;
            Vector3 normal = (localNormals[i] + (localNormals[i + 1] - localNormals[i]) * f).normalized;
            if (tangent.magnitude < 0.5f) tangent = localTangents[i];
            if (normal.magnitude < 0.5f) normal = localNormals[i];
            return transform.rotation * Quaternion.LookRotation(tangent, normal);
        }

        public float GetClosestDistanceAlongPath(Vector3 worldPoint)
        {
            Vector3 localPoint = Quaternion.Inverse(transform.rotation) * (worldPoint - transform.position);
            float best = float.MaxValue, bestDist = 0f;
            for (int i = 0; i < localPoints.Length - 1; i++)
            {
                Vector3 a = localPoints[i], ab = localPoints[i + 1] - a;
                float abab = Vector3.Dot(ab, ab);
                float f = abab > 0f ? Math.Clamp(Vector3.Dot(localPoint - a, ab) / abab, 0f, 1f) : 0f;
                Vector3 off = localPoint - (a + ab * f);
                float sq = Vector3.Dot(off, off);
                if (sq < best)
                {
                    best = sq;
                    bestDist = cumulativeLengthAtEachVertex[i] + (cumulativeLengthAtEachVertex[i + 1] - cumulativeLengthAtEachVertex[i]) * f;
                }
            }
            return bestDist;
        }

        public float GetClosestTimeOnPath(Vector3 worldPoint)
        {
            return length > 0f ? GetClosestDistanceAlongPath(worldPoint) / length : 0f;
        }

        // Index of the sample before the distance and the share toward the next one
        int Locate(float dst, EndOfPathInstruction eop, out float f)
        {
            float d = Map(dst, eop);
            int last = localPoints.Length - 1;
            float x = spacing > 0f ? d / spacing : 0f;
            int i = Math.Clamp((int)Math.Floor(x), 0, last - 1);
            f = Math.Clamp(x - i, 0f, 1f);
            return i;
        }

        // Loop wraps, Reverse ping-pongs, Stop clamps
        float Map(float d, EndOfPathInstruction eop)
        {
            if (length <= 0f || float.IsNaN(d)) return 0f;
            switch (eop)
            {
                case EndOfPathInstruction.Loop:
                    d %= length;
                    return d < 0f ? d + length : d;
                case EndOfPathInstruction.Reverse:
                    d %= 2f * length;
                    if (d < 0f) d += 2f * length;
                    return d > length ? 2f * length - d : d;
                default:
                    return Math.Clamp(d, 0f, length);
            }
        }

        static Vector3 Cubic(Vector3[] p, float t)
        {
            float u = 1f - t;
            return p[0] * (u * u * u) + p[1] * (3f * u * u * t) + p[2] * (3f * u * t * t) + p[3] * (t * t * t);
        }
    }
}
