/*
 * Builds a horse's look from a set of integer IDs: body and bridle meshes, mane and tail hair
 * prefabs, hair materials and eye material, each looked up in a serialized database. RandomizeIDs
 * fills _appearanceIDs with random indices, and SetAppearanceFromIDs applies them. The first time,
 * it instantiates the mane and tail under their attach points; on later calls it swaps them
 * through the per-part setters. Before cloning, each hair prefab is rebound to the skeleton of an
 * example hair, and its cloth capsule colliders are picked by body type. Hygiene values from the
 * two WashHair controllers are passed on to the hair, which darkens its color.
 */
using UnityEngine;

public class HorseAppearance : MonoBehaviour
{
    [SerializeField] private Transform       _tailPoint;
    /// <summary>
    /// Template tail already in the rig; its renderer gives the root bone and bone array, and it
    /// gives the brush collider, that each spawned tail reuses.
    /// </summary>
    [SerializeField] private HorseHair       _tailExample;
    [SerializeField] private Transform       _manePoint;
    /// <summary>
    /// Template mane; it plays the same role for the mane as _tailExample does for the tail.
    /// </summary>
    [SerializeField] private HorseHair       _maneExample;
    [SerializeField] private HorseAppearanceIDs _appearanceIDs;
    [SerializeField] private HorseHairMaterialsDatabase   _hairDatabase;
    [SerializeField] private HorseEyesMaterialsDatabase   _eyesDatabase;
    [SerializeField] private HorseManesDatabase           _manesDatabase;
    [SerializeField] private HorseTailsDatabase           _tailsDatabase;
    [SerializeField] private HorseBodyMeshesDatabase      _bodyDatabase;
    [SerializeField] private HorseBridleAndReinsDatabase  _bridleAndReinsDatabase;
    [SerializeField] private GameObject _body;
    [SerializeField] private GameObject _eyes;
    [SerializeField] private GameObject _bridle;
    /// <summary>
    /// Mane cloth colliders used only for the Heavy body type; every other body type uses the
    /// normal set below.
    /// </summary>
    [SerializeField] private CapsuleCollider[] _heavyBodyManeColliders;
    [SerializeField] private CapsuleCollider[] _normalBodyManeColliders;
    [SerializeField] private CapsuleCollider[] _tailColliders;

    private HorseBodyType _currentBodyType;
    /// <summary>
    /// Once true, InitializeAppearance and RandomizeAppearance do nothing, and SetAppearanceFromIDs
    /// swaps the existing hair instead of creating new hair.
    /// </summary>
    private bool _isAppearanceInitialized;
    public GameObject Bridle => _bridle;
    public HorseBridleAndReinsDatabase BridleAndReinsDatabase => _bridleAndReinsDatabase;
    [field: SerializeField] public HorseHair Mane { get; private set; }
    [field: SerializeField] public HorseHair Tail { get; private set; }
    [field: SerializeField] public WashHair  ManeHygieneController { get; private set; }
    [field: SerializeField] public WashHair  TailHygieneController { get; private set; }

    #region Setup
    private void Start()
    {
    }
    private void OnEnable()
    {
        // Subscribed on enable and removed on disable, so hygiene changes reach the hair only
        // while this component is active; both controllers must be assigned.
        ManeHygieneController.OnHygieneUpdate += SetManeHygiene;
        TailHygieneController.OnHygieneUpdate += SetTailHygiene;
    }
    private void OnDisable()
    {
        ManeHygieneController.OnHygieneUpdate -= SetManeHygiene;
        TailHygieneController.OnHygieneUpdate -= SetTailHygiene;
    }
    #endregion

    #region Appearance methods
    public void InitializeAppearance()
    {
        if (_isAppearanceInitialized)
            return;

        // The flag is set after this call because RandomizeAppearance returns early once it is
        // set.
        RandomizeAppearance();
        _isAppearanceInitialized = true;
    }
    public void RandomizeAppearance()
    {
        if (_isAppearanceInitialized)
            return;

        // IDs are drawn first, then applied in full; _appearanceIDs is passed as ids, so
        // SetAppearanceFromIDs reassigns it to itself.
        RandomizeIDs();
        SetAppearanceFromIDs(_appearanceIDs);
    }
    public void SetAppearanceFromIDs(HorseAppearanceIDs ids)
    {
        if (ids is null)
            return;

        // Kept by reference, so the per-part setters below write their IDs back into this same
        // object, which GetCurrentIDs returns.
        _appearanceIDs = ids;
        _currentBodyType = ids.BodyType;

        SetMesh(_body, _bodyDatabase.GetBodyMeshFromBodyType(ids.BodyType));
        SetMesh(_bridle, _bridleAndReinsDatabase.GetBridleAndReinsByBodyType(ids.BodyType, BridleType.Riding).BridleMesh);

        // The flag flips before the hair is first created; on later calls the else branch uses
        // setters that remove the current Mane and Tail first, so those must already exist.
        if (!_isAppearanceInitialized)
        {
            _isAppearanceInitialized = true;
            InitializeMane(ids);
            InitializeTail(ids);
        }
        else
        {
            SetManeMeshFromID(ids.ManeID);
            SetManeMaterialFromID(ids.ManeMaterialID);
            SetTailMeshFromID(ids.TailID);
            SetTailMaterialFromID(ids.TailMaterialID);
        }
      
        // SetMesh keeps the bridle's earlier material, so the bridle material for this body type
        // is applied here after the mesh swap.
        SetMaterial(_bridle, _bridleAndReinsDatabase.GetBridleAndReinsByBodyType(ids.BodyType, BridleType.Riding).BridleMaterial);
        SetMaterial(_eyes, _eyesDatabase.GetMaterialFromID(ids.EyesMaterialID));
    }
    public void SetHairHygiene(float maneHygiene, float tailHygiene)
    {
        SetManeHygiene(maneHygiene);
        SetTailHygiene(tailHygiene);
    }
    public void SetManeHygiene(float hygiene)
    {
        // Mane stays null when SetHair found no database hair or example, and then hygiene is
        // ignored.
        if (Mane != null)
            Mane.SetHygiene(hygiene);
    }
    public void SetTailHygiene(float hygiene)
    {
        if (Tail != null)
            Tail.SetHygiene(hygiene);
    }
    public void SetManeMeshFromID(int maneMeshID)
    {
        // Only the upper bound is checked; an ID at or past the database count leaves the current
        // mane unchanged.
        if (maneMeshID >= _manesDatabase.Hair.Count)
            return;

        // The old instance and its renderer material are destroyed; then a fresh mane is built
        // from the stored IDs, which also reapplies colliders and the stored material.
        Mane.Remove();
        _appearanceIDs.ManeID = maneMeshID;
        InitializeMane(_appearanceIDs);
    }
    public void SetTailMeshFromID(int tailMeshID)
    {
        if (tailMeshID >= _tailsDatabase.Hair.Count)
            return;

        Tail.Remove();
        _appearanceIDs.TailID = tailMeshID;
        InitializeTail(_appearanceIDs);
    }
    public void SetManeMaterialFromID(int maneMaterialID)
    {
        if (maneMaterialID >= _hairDatabase.Materials.Count)
            return;

        _appearanceIDs.ManeMaterialID = maneMaterialID;
        SetMaterial(Mane.Renderer, _hairDatabase.GetMaterialFromID(maneMaterialID));
        // Captures the new material's base HSV so later hygiene darkening starts from this color.
        Mane.SetupBaseHairColor();
    }
    public void SetTailMaterialFromID(int tailMaterialID)
    {
        if (tailMaterialID >= _hairDatabase.Materials.Count)
            return;

        _appearanceIDs.TailMaterialID = tailMaterialID;
        SetMaterial(Tail.Renderer, _hairDatabase.GetMaterialFromID(tailMaterialID));
        Tail.SetupBaseHairColor();
    }
    public HorseAppearanceIDs GetCurrentIDs()
    {
        return _appearanceIDs;
    }
    #endregion

    private void RandomizeIDs()
    {
        // Random.Range with ints excludes the max, so three body types give indices 0, 1 or 2 into
        // Enum.GetValues; every database index is drawn the same way, with the mane and tail
        // materials drawn independently.
        _appearanceIDs = new HorseAppearanceIDs(
            (HorseBodyType) System.Enum.GetValues(typeof(HorseBodyType)).GetValue(
                Random.Range(0, System.Enum.GetNames(typeof(HorseBodyType)).Length)),
            Random.Range(0, _manesDatabase.Hair.Count),
            Random.Range(0, _tailsDatabase.Hair.Count),
            Random.Range(0, _hairDatabase.Materials.Count),
            Random.Range(0, _hairDatabase.Materials.Count),
            Random.Range(0, _eyesDatabase.Materials.Count)
            );
    }
    private void InitializeMane(HorseAppearanceIDs ids)
    {
        // If SetHair returns null, nothing below runs and Mane stays null.
        Mane = SetHair(_manesDatabase.GetHairFromID(ids.ManeID), _manePoint, _maneExample);
        if (Mane != null)
        {
            Mane.InitializeHorseHair();
            // Colliders are set before the material; SetManeMaterialFromID also captures the base
            // color used for hygiene.
            SetManeColliders(ids.BodyType);
            SetManeMaterialFromID(ids.ManeMaterialID);
        }
    }
    private void InitializeTail(HorseAppearanceIDs ids)
    {
        Tail = SetHair(_tailsDatabase.GetHairFromID(ids.TailID), _tailPoint, _tailExample);
        if (Tail != null)
        {
            Tail.InitializeHorseHair();
            SetTailColliders();
            SetTailMaterialFromID(ids.TailMaterialID);
        }
    }
    private void SetManeColliders(HorseBodyType bodyType)
    {
        if (Mane == null)
            return;

        if (Mane.GetComponent<Cloth>() == null)
            return;

        // Heavy bodies get the heavy collider set; any other body type gets the normal set.
        if (bodyType == HorseBodyType.Heavy)
        {
            ActivateColliders(_heavyBodyManeColliders);
            Mane.GetComponent<Cloth>().capsuleColliders = _heavyBodyManeColliders;
        }
        else
        {
            ActivateColliders(_normalBodyManeColliders);
            Mane.GetComponent<Cloth>().capsuleColliders = _normalBodyManeColliders;
        }
    }
    private void ActivateColliders(CapsuleCollider[] colliders)
    {
        if (colliders == null || colliders.Length == 0)
            return;
        
        foreach (var collider in colliders)
            collider.gameObject.SetActive(true);
        // Besides each collider's own object, only the first collider's parent is activated.
        colliders[0].transform.parent.gameObject.SetActive(true);
    }
    private void SetTailColliders()
    {
        if (Tail == null)
            return;

        if (Tail.GetComponent<Cloth>() == null)
            return;

        Tail.GetComponent<Cloth>().capsuleColliders = _tailColliders;
        ActivateColliders(_tailColliders);
    }

    private void SetMesh(GameObject bodyPart, Mesh mesh)
    {
        if (null == bodyPart || null == mesh)
            return;

        SetMesh(bodyPart.GetComponent<SkinnedMeshRenderer>(), mesh);
    }
    private HorseHair SetHair(HorseHair hair, Transform hairPoint, HorseHair exampleHair)
    {
        if (null == hair)
            return null;

        if (null == exampleHair)
            return null;

        // tempHair is the database asset itself, so the bone, bounds and brush-collider changes
        // below are made on that asset, and the clone inherits them.
        var tempHair = hair;

        var exampleHairRenderer = exampleHair.GetComponent<SkinnedMeshRenderer>();
        var tempHairRenderer = tempHair.GetComponent<SkinnedMeshRenderer>();

        tempHairRenderer.rootBone = exampleHairRenderer.rootBone;
        tempHairRenderer.bones = exampleHairRenderer.bones;
        tempHairRenderer.ResetBounds();

        tempHair.SetBrushCollider(exampleHair.GetBrushCollider());

        // Spawned at the attach point's position with world identity rotation and parented to that
        // point.
        return Instantiate(tempHair, hairPoint.position, Quaternion.identity, hairPoint);
    }
    private void SetMesh(SkinnedMeshRenderer renderer, Mesh mesh)
    {
        if (null == renderer || null == mesh)
            return;

        // The material is read before the mesh swap and assigned back afterwards, so a new mesh
        // keeps the renderer's current material.
        var mat = renderer.sharedMaterial;
        renderer.sharedMesh = mesh;
        renderer.material = mat;
    }

    private void SetMaterial(GameObject bodyPart, Material material)
    {
        if (null == bodyPart || null == material)
            return;

        SetMaterial(bodyPart.GetComponent<SkinnedMeshRenderer>(), material);
    }
    private void SetMaterial(SkinnedMeshRenderer renderer, Material material)
    {
        if (null == renderer || null == material)
            return;

        // Assigned through .material; for hair, HorseHair.Remove later destroys Renderer.material.
        renderer.material = material;
    }

    /// <summary>
    /// Collects rootBone and its active descendants depth-first, each parent before its children.
    /// </summary>
    private Transform[] BuildBonesArray(Transform rootBone)
    {
        var bones = new System.Collections.Generic.List<Transform>();
        ExtractBones(rootBone, ref bones);

        return bones.ToArray();
    }
    private void ExtractBones(Transform bone, ref System.Collections.Generic.List<Transform> boneList)
    {
        boneList.Add(bone);
        for (var i = 0; i < bone.childCount; i++)
        {
            // An inactive child is skipped together with its whole subtree.
            if (bone.GetChild(i).gameObject.activeInHierarchy)
                ExtractBones(bone.GetChild(i), ref boneList);
        }
    }
}
