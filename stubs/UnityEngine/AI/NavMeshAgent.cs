// Stand-in for UnityEngine.AI.NavMeshAgent and NavMeshObstacle (Unity engine): the agent walks straight toward its destination at its speed each frame.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private Vector3 _destination;
        private Vector3 _velocity;
        private Vector3 _nextPosition;
        private bool _hasPath;
        private bool _isStopped;
        private bool _positionKnown;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        /// <summary>
        /// Ignored here: the agent moves at full speed at once, where Unity accelerates toward
        /// speed.
        /// </summary>
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        private bool _updatePosition = true;

        /// <summary>When turned back on, the transform snaps to nextPosition, as in Unity.</summary>
        public bool updatePosition
        {
            get => _updatePosition;
            set
            {
                if (value && !_updatePosition && _positionKnown)
                {
                    transform.position = _nextPosition;
                }
                _updatePosition = value;
            }
        }
        public bool updateRotation { get; set; } = true;
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public int agentTypeID { get; set; }
        public float baseOffset { get; set; }
        public float radius { get; set; } = 0.5f;

        /// <summary>
        /// Always false here, because paths are set at once; in Unity a path can take several
        /// frames to compute.
        /// </summary>
        public bool pathPending => false;
        /// <summary>
        /// True whenever the agent is enabled and active, since this stub has no mesh; Unity also
        /// requires the agent to be placed on one.
        /// </summary>
        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;
        public bool isOnOffMeshLink => false;
        public OffMeshLinkData currentOffMeshLinkData => default;

        public bool isStopped
        {
            get => _isStopped;
            set
            {
                _isStopped = value;
                if (value)
                {
                    _velocity = Vector3.zero;
                }
            }
        }

        public Vector3 velocity
        {
            get => _velocity;
            set => _velocity = value;
        }

        public Vector3 destination
        {
            get => _hasPath ? _destination : (_positionKnown ? _destination : Position);
            set => SetDestination(value);
        }

        /// <summary>The simulated position; the transform follows it when updatePosition is on.</summary>
        public Vector3 nextPosition
        {
            get => Position;
            set
            {
                _nextPosition = value;
                _positionKnown = true;
                if (updatePosition)
                {
                    transform.position = value;
                }
            }
        }

        /// <summary>
        /// This is the straight-line distance to the destination, where Unity measures along the
        /// path's corners.
        /// </summary>
        public float remainingDistance => _hasPath ? Vector3.Distance(Position, _destination) : 0f;

        private Vector3 Position
        {
            get
            {
                if (updatePosition || !_positionKnown)
                {
                    _nextPosition = transform.position;
                    _positionKnown = true;
                }
                return _nextPosition;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasPath = true;
            return true;
        }

        /// <summary>
        /// The target is ignored and the path is always complete; Unity can report a partial or
        /// invalid path, or return false.
        /// </summary>
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        private void ResetPath()
        {
            _hasPath = false;
            _velocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            ResetPath();
            _nextPosition = newPosition;
            _positionKnown = true;
            transform.position = newPosition;
            return true;
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            if (!_hasPath || _isStopped || dt <= 0f)
            {
                if (!_hasPath || _isStopped)
                {
                    _velocity = Vector3.zero;
                }
                return;
            }

            Vector3 position = Position;
            Vector3 toTarget = _destination - position;
            float distance = toTarget.magnitude;
            float stopAt = Mathf.Max(stoppingDistance, 0f);
            if (distance <= stopAt || distance < 1e-4f)
            {
                _velocity = Vector3.zero;
                return;
            }

            Vector3 direction = toTarget / distance;
            // Stops just inside the stopping distance, so that remainingDistance <= stoppingDistance holds.
            float step = Mathf.Min(speed * dt, distance - stopAt * 0.99f);
            if (step < 0f)
            {
                step = 0f;
            }
            _velocity = direction * (step / dt);

            Vector3 next = position + direction * step;
            _nextPosition = next;
            _positionKnown = true;
            if (updatePosition)
            {
                transform.position = next;
            }

            if (updateRotation)
            {
                Vector3 flat = new Vector3(direction.x, 0f, direction.z);
                if (flat.sqrMagnitude > 1e-8f)
                {
                    Quaternion look = Quaternion.LookRotation(flat);
                    transform.rotation = angularSpeed > 0f
                        ? Quaternion.RotateTowards(transform.rotation, look, angularSpeed * dt)
                        : look;
                }
            }
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public bool carving { get; set; }
    }
}
