// Stand-in for UnityEngine.AI.NavMesh and its query types (Unity engine): there is no baked mesh, so every point is on it and every path is a straight line.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance = 0,
        LowQualityObstacleAvoidance = 1,
        MedQualityObstacleAvoidance = 2,
        GoodQualityObstacleAvoidance = 3,
        HighQualityObstacleAvoidance = 4
    }

    public enum OffMeshLinkType
    {
        LinkTypeManual = 0,
        LinkTypeDropDown = 1,
        LinkTypeJumpAcross = 2
    }

    public enum NavMeshObstacleShape
    {
        Capsule = 0,
        Box = 1
    }

    [System.Serializable]
    public sealed class NavMeshPath
    {
        private Vector3[] _corners = new Vector3[0];

        public NavMeshPath()
        {
        }

        public Vector3[] corners => (Vector3[])_corners.Clone();

        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

        public int GetCornersNonAlloc(Vector3[] results)
        {
            int count = System.Math.Min(results.Length, _corners.Length);
            System.Array.Copy(_corners, results, count);
            return count;
        }

        public void ClearCorners()
        {
            _corners = new Vector3[0];
            status = NavMeshPathStatus.PathInvalid;
        }

        internal void SetStraight(Vector3 from, Vector3 to)
        {
            _corners = new[] { from, to };
            status = NavMeshPathStatus.PathComplete;
        }

        internal NavMeshPath Copy()
        {
            var copy = new NavMeshPath { _corners = (Vector3[])_corners.Clone() };
            copy.status = status;
            return copy;
        }

        internal float Length()
        {
            float length = 0f;
            for (int i = 1; i < _corners.Length; i++)
            {
                length += Vector3.Distance(_corners[i - 1], _corners[i]);
            }
            return length;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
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

        public float GetAreaCost(int areaIndex) => NavMesh.GetAreaCost(areaIndex);

        public void SetAreaCost(int areaIndex, float cost)
        {
        }
    }

    public struct OffMeshLinkData
    {
        public bool valid { get; set; }
        public bool activated { get; set; }
        public Vector3 startPos { get; set; }
        public Vector3 endPos { get; set; }
        public OffMeshLinkType linkType { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // Unity's three built-in areas; the project's own areas get the next indices on first use.
        private static readonly List<string> s_areas = new List<string> { "Walkable", "Not Walkable", "Jump" };
        private static readonly Dictionary<int, float> s_costs = new Dictionary<int, float>();

        public static float avoidancePredictionTime { get; set; } = 2f;
        public static int pathfindingIterationsPerFrame { get; set; } = 100;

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

        public static float GetAreaCost(int areaIndex) => s_costs.TryGetValue(areaIndex, out var cost) ? cost : (areaIndex == 2 ? 2f : 1f);

        public static void SetAreaCost(int areaIndex, float cost) => s_costs[areaIndex] = cost;

        /// <summary>Every point is on the mesh: the hit is the source position itself.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = 1, hit = true };
            return true;
        }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, NavMeshQueryFilter filter) =>
            SamplePosition(sourcePosition, out hit, maxDistance, filter.areaMask);

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.SetStraight(sourcePosition, targetPosition);
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, NavMeshQueryFilter filter, NavMeshPath path) =>
            CalculatePath(sourcePosition, targetPosition, filter.areaMask, path);

        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = targetPosition, normal = Vector3.up, distance = Vector3.Distance(sourcePosition, targetPosition), mask = 1, hit = false };
            return false;
        }

        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, mask = 1, hit = false };
            return false;
        }

        public static void RemoveAllNavMeshData()
        {
        }
    }
}
