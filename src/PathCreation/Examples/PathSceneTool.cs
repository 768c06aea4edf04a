/*
 * Abstract base for scene tools that react to a PathCreator's path. Subclasses implement
 * PathUpdated, which outside code runs through TriggerUpdate. Listeners subscribed to onDestroyed
 * are told when the component goes away, and the tool runs in edit mode as well.
 */
using System;
using UnityEngine;

namespace PathCreation.Examples
{
    // The PathSceneTool shows how to create a simple tool in the scene view.
    [ExecuteInEditMode]
    public abstract class PathSceneTool : MonoBehaviour
    {
        /// <summary>
        /// Raised from OnDestroy, and null while nobody has subscribed.
        /// </summary>
        public event Action onDestroyed;

        // autoUpdate keeps track of whether the Update function should run, and can be toggled on/off via the
        // editor UI so the user can disable auto updating if it's causing performance issues (e.g. if the path is complex)
        public bool autoUpdate = true;

        // Reference to the current path.
        public PathCreator pathCreator;

        /// <summary>
        /// Reads through pathCreator on every access, so pathCreator must be assigned before a
        /// subclass uses this.
        /// </summary>
        protected VertexPath path
        {
            get
            {
                return pathCreator.path;
            }
        }

        public void TriggerUpdate()
        {
            PathUpdated();
        }

        protected abstract void PathUpdated();

        /// <summary>
        /// Overrides must call the base method or onDestroyed stops being raised.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (onDestroyed != null)
            {
                onDestroyed();
            }
        }
    }
}
