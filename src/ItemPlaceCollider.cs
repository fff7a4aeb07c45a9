using UnityEngine;

//Umożliwia wykrycie czy w dany miejscu znajduje się jakiś pochłaniający promienie przedmiot
public class ItemPlaceCollider : MonoBehaviour {

    public Interactable _target;
    [SerializeField] private LayerMask _collidingLayers = -1;
    [SerializeField] private HologramSystem _hologram;
    [SerializeField] private Collider _colliderToIgnore;
    
    private BoxCollider _collider;
    
    private bool _colliding = false;
    private Camera _mainCamera;

    public LayerMask CollidingLayers => _collidingLayers;

    private void Awake()
    {
        if (!_colliderToIgnore) return;
        
        Physics.IgnoreCollision(
            gameObject.GetComponent<Collider>(), 
            _colliderToIgnore, true
        );
    }

    private void OnEnable()
    {
        _mainCamera = Camera.main;
    }

    private void LateUpdate()
    {
        if (!_target || !_hologram)
            return;

        _colliding = CheckColliding();
        // The hologram flag is refreshed every LateUpdate, after other movement for the frame has
        // run.
        _hologram.CantPlace = GetCantDrop();
    }

    //Główny warunek sprawdzający czy dany obiekt można postawić, w polu "_colliding" warunek 
    //sprawdzający czy obiekt znajduje się kolicję na "_collidingLayers", w osi y sprawdza
    //czy obiekt jest za wysoko (Po to żeby nie można było wystawiać obiektów w niebo kiedy patrzy sie w górę)
    private bool GetCantDrop()
    {

        // Blocks placing more than 0.3 units above the camera, so items can't be set down in the
        // sky while looking up; items that rotate to the surface normal are exempt.
        if (transform.position.y > (_mainCamera.transform.position.y + 0.3f) && !_target.RotateToNormal)
            return true;

        if (_colliding)
            return true;

        return false;
    }

    //Sprawdza czy obiekt znajduje się na jakiejś nie pustej warstwie ("_collidingLayers")
    private bool CheckColliding()
    {

        // Caches the target's PlaceCollider; with none, the item never counts as colliding.
        if (!(_collider = _target.PlaceCollider))
            return false;
        
        // Rotates the collider's local centre into world space so the box sits where the collider
        // really is.
        var _localOffset = Quaternion.Euler(transform.eulerAngles) * _collider.center;
        
        // Dividing the size by 2.05 rather than 2 gives a half-extent just under half, so surfaces
        // that only touch the box don't count as overlaps.
        var colls = Physics.OverlapBox(
            transform.position + _localOffset, 
            _collider.size / 2.05f, 
            transform.rotation, 
            _collidingLayers, 
            QueryTriggerInteraction.Ignore
        );
        return colls.Length != 0;
    }

    /// <summary>
    /// With excludePlayer set, the Player layer is added to the mask and then every hit on it is
    /// skipped, so the player never blocks placement. The collider itself is always skipped.
    /// </summary>
    public bool IsColliding(Transform target, BoxCollider coll, bool excludePlayer = true)
    {
        var mask = _collidingLayers;

        if (excludePlayer)
            mask |= LayerMask.GetMask("Player");
        
        var _localOffset = Quaternion.Euler(target.eulerAngles) * coll.center;
        Collider[] colls = Physics.OverlapBox(
            target.position + _localOffset, coll.size / 2.05f,
            target.rotation, mask,
            QueryTriggerInteraction.Ignore);

        for(int i = 0; i < colls.Length; i++)
        {
            if (coll == colls[i]) continue;
            if (excludePlayer && colls[i].gameObject.layer == LayerMask.NameToLayer("Player")) continue;

            return true;
        }

        return false;
    }
}
