/*
 * Wraps one spawned mane or tail: it caches its SkinnedMeshRenderer and Cloth, stores the
 * material's base color as HSV, and darkens the value part in proportion to hygiene.
 * SetupHorseHair runs on Awake and again on InitializeHorseHair, and marks the hair set up only
 * when both components were found. SetHygiene does nothing until then. SetupBaseHairColor has to
 * run after the material is assigned, or hygiene recolors from the old base.
 */
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Cloth))]
public class HorseHair : MonoBehaviour
{
    [SerializeField] private Collider _coll;
    public Cloth Cloth { get; private set; }
    public SkinnedMeshRenderer Renderer { get; private set; }
    private bool  _isSetUp;
    private float _hue;
    private float _saturation;
    private float _value;

    private void Awake()
    {
        // The brush collider starts disabled; ToggleBrushCollider switches it.
        _coll.enabled = false;
        SetupHorseHair();
    }

    public void InitializeHorseHair()
    {
        _isSetUp = false;
        SetupHorseHair();
    }

    private void SetupHorseHair()
    {
        if (_isSetUp)
            return;

        if (TryGetComponent(out SkinnedMeshRenderer renderer))
            Renderer = renderer;
        else
            Debug.LogWarning("There is no SkinnedMeshRenderer attached to object \"" + name + "\"!");

        if (TryGetComponent(out Cloth cloth))
            Cloth = cloth;
        else
            Debug.LogWarning("There is no Cloth attached to object \"" + name + "\"!");

        // A Unity object converts to true only when it is non-null and not destroyed.
        _isSetUp = Cloth && Renderer;
    }
    public void SetupBaseHairColor()
    {
        if (Renderer == null)
        {
            Debug.LogWarning("There is no SkinnedMeshRenderer attached to object \"" + name + "\"!");
            return;
        }

        Color.RGBToHSV(Renderer.sharedMaterial.color, out _hue, out _saturation, out _value);
    }
    public void SetHygiene(float hygiene)
    {
        if (!_isSetUp)
            return;

        RefreshColor(hygiene);
    }
    public void ToggleBrushCollider(bool enable)
    {
        _coll.enabled = enable;
    }

    private void RefreshColor(float hygiene)
    {
        // Hygiene is a 0–100 percentage of the base value, not clamped here: a base of 0.8 at
        // hygiene 50 gives 0.4, while hue and saturation stay fixed.
        float value = _value * (hygiene / 100.0f);
        Renderer.material.color = Color.HSVToRGB(_hue, _saturation, value);
    }

    public void AddCollider(CapsuleCollider coll)
    {
        // The collider array is copied to a list and assigned back whole; Add allows duplicates,
        // and Remove drops only the first match.
        var collidersList = Cloth.capsuleColliders.ToList();
        collidersList.Add(coll);

        Cloth.capsuleColliders = collidersList.ToArray();
    }
    public void RemoveCollider(CapsuleCollider coll)
    {
        var collidersList = Cloth.capsuleColliders.ToList();
        collidersList.Remove(coll);

        Cloth.capsuleColliders = collidersList.ToArray();
    }
    public void Remove()
    {
        // Destroys the renderer's material as well as the game object.
        if (Renderer != null)
            Destroy(Renderer.material);
        Destroy(gameObject);
    }

    public void SetBrushCollider(Collider collider) { _coll = collider; }

    public Collider GetBrushCollider() { return _coll; }
}
