// A small replacement for the bezier path library, written from its callers: the path component.
using System;
using UnityEngine;

namespace PathCreation
{
    // Holds a bezier path and its sampled VertexPath, rebuilt after every change
    public class PathCreator : MonoBehaviour, ICloneHook
    {
        BezierPath bezier;
        VertexPath vertexPath; // null until asked for after a change

        // Raised after every change of the bezier path
        public event Action pathUpdated;

        // A new creator holds a short straight path along +z
        public PathCreator()
        {
            Attach(new BezierPath(new[] { Vector3.zero, new Vector3(0f, 0f, 10f), new Vector3(0f, 0f, 20f) }));
        }

        public BezierPath bezierPath
        {
            get { return bezier; }
            set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                Attach(value);
                OnPathModified();
            }
        }

        public VertexPath path
        {
            get { return vertexPath ??= new VertexPath(bezier, transform); }
        }

        // Instantiate copies public fields only: a clone takes its own copy of the original's path
        public void OnCloned(Component original)
        {
            Attach(new BezierPath(((PathCreator)original).bezier));
        }

        void Attach(BezierPath value)
        {
            if (bezier != null) bezier.Modified -= OnPathModified;
            bezier = value;
            bezier.Modified += OnPathModified;
            vertexPath = null;
        }

        void OnPathModified()
        {
            vertexPath = null;
            pathUpdated?.Invoke();
        }
    }
}
