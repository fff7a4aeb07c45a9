// Stand-in for UnityEngine.AI.NavMesh and its query types (Unity engine): there is no baked mesh, so every point is on it and every path is found.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    [System.Serializable]
    public sealed class NavMeshPath
    {
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public struct NavMeshQueryFilter
    {
        private int? _areaMask;

        public int agentTypeID { get; set; }

        public int areaMask
        {
            get => _areaMask ?? NavMesh.AllAreas;
            set => _areaMask = value;
        }
    }

    public struct OffMeshLinkData
    {
        public bool activated { get; set; }
        public Vector3 startPos { get; set; }
        public Vector3 endPos { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // Unity's three built-in areas; the project's own areas get the next indices on first use.
        private static readonly List<string> s_areas = new List<string> { "Walkable", "Not Walkable", "Jump" };

        public static int GetAreaFromName(string areaName)
        {
            lock (s_areas)
            {
                int index = s_areas.IndexOf(areaName);
                if (index < 0 && !string.IsNullOrEmpty(areaName) && s_areas.Count < 32)
                {
                    s_areas.Add(areaName);
                    index = s_areas.Count - 1;
                }
                return index;
            }
        }

        /// <summary>Every point is on the mesh: the hit is the source position itself.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, NavMeshQueryFilter filter) =>
            SamplePosition(sourcePosition, out hit, maxDistance, filter.areaMask);
    }
}
