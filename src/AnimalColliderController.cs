/*
 * Switches an animal between a general collider, a mesh collider built from a baked skinned mesh,
 * and no collider. Initialize takes the lowest-detail LOD renderer and creates the one Mesh that
 * every bake reuses. In continuous mode, RefreshMesh reschedules itself every _refreshFrequency
 * seconds and rebakes only while the player is within 4 units and passes the sight check.
 * Switching to the general collider or turning colliders off cancels that loop. Animals that are
 * not on a station start with the general collider.
 */
using UnityEngine;
using Zenject;

public class AnimalColliderController : MonoBehaviour, IInitializable
{
    [SerializeField] private float _refreshFrequency = 0.3f;
    [SerializeField] private Collider _generalCollider;
    [SerializeField] private MeshCollider _meshCollider;
    [Inject] private readonly PlayerHandle _player;
    [Inject] private readonly AnimalInfo _animal;
    private SkinnedMeshRenderer _skinnedMesh;
    private Mesh _mesh;
    private bool _keepRefreshing;
    private bool _debugs;

    private void Awake()
    {
    }

    public void Initialize()
    {
        _skinnedMesh = _animal.LODController.GetLowestDetailLODRenderer();
        _meshCollider.gameObject.transform.localScale = Vector3.one;
        _mesh = new();
    }

    private void Start()
    {
        if (_animal.Interaction.IsOnSomeStation == false)
        {
            ChangeToGeneralCollider();
        }
    }

    public void ChangeToMeshCollider(bool justOnce)
    {
        if (_debugs)
            print("Mesh coll");

        if (_meshCollider == null) return;
        if (_generalCollider == null) return;

        // justOnce bakes a single time; otherwise RefreshMesh keeps re-invoking itself until
        // CancelInvoke stops it.
        _keepRefreshing = !justOnce;

        _meshCollider.sharedMesh = _mesh;
        _meshCollider.enabled = true;
        _generalCollider.enabled = false;
        RefreshMesh();
    }

    public void TurnOffCollider()
    {
        if (_debugs)
            print("Off coll");

        if (_meshCollider == null) return;
        if (_generalCollider == null) return;

        CancelInvoke("RefreshMesh");
        _keepRefreshing = false;
        _meshCollider.enabled = false;
        _generalCollider.enabled = false;
    }

    public void ChangeToGeneralCollider()
    {
        if (_debugs)
            print("General coll");

        if (_meshCollider == null) return;
        if (_generalCollider == null) return;

        CancelInvoke("RefreshMesh");
        _keepRefreshing = false;
        _meshCollider.enabled = false;
        _generalCollider.enabled = true;
    }

    private void RefreshMesh()
    {
        if (_debugs)
            print("Refreshin mesh coll");

        if (_meshCollider == null) return;
        if (_generalCollider == null) return;
        // Skips the bake while a ChangeToMeshCollider call is still scheduled through Invoke.
        if (IsInvoking("ChangeToMeshCollider")) return;

        if (_keepRefreshing)
        {
            // Rescheduled before the sight and distance checks, so the loop keeps running even
            // when this tick's bake is skipped.
            Invoke("RefreshMesh", _refreshFrequency);

            bool seeThePoint = InSightChecker.SeeThePoint(_player.transform, transform.position, 90, 1.4f);
            if (!seeThePoint)
                return;

            bool isInDist = InSightChecker.IsInDist(_player.transform.position, transform.position, 4);
            if (!isInDist)
                return;
        }

        // BakeMesh overwrites the shared _mesh in place, and reassigning sharedMesh makes the
        // collider take up the new shape.
        _skinnedMesh.BakeMesh(_mesh);
        _meshCollider.sharedMesh = _mesh;
    }
}
