/*
 * Editor-run component that collects every transform under a bones root into a flat array. It also
 * records the transforms whose names match CharacteristicBoneName values. Ticking the refresh flag
 * in the inspector triggers OnValidate, which rebuilds both lists depth-first and logs whether at
 * least 12 characteristic bones were found. At runtime the lists serve lookups: the nearest bone
 * to a point, the nearest bone allowed a bubble, characteristic bones by name, and a random bone.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class BonesListAnimal : MonoBehaviour
{
    [SerializeField] private Transform _bonesParent;
    /// <summary>
    /// Works as an inspector button: setting it to true triggers one rebuild, and the flag then
    /// clears itself.
    /// </summary>
    [SerializeField] private bool _refreshList;
    [SerializeField] private Bone[] _bones;
    [SerializeField] private List<CharacteristicBone> _characteristicBones;

    private int _characteristicLeft;
    private int _currSkinPoint = 1;
    private int _currBreakPoint = 1;

    public Transform BonesParent => _bonesParent;

    private void OnValidate()
    {
        if (_refreshList)
        {
            // Cleared before rebuilding, so each tick causes exactly one rebuild.
            _refreshList = false;
            RefreshList();
        }
    }

    private void RefreshList()
    {
        _currSkinPoint = 1;
        _currBreakPoint = 1;
        List<Bone> bones = new List<Bone>();

        // Cleared first, so a rebuild replaces the earlier matches instead of appending to them.
        _characteristicBones.Clear();
        AddBoneAndSearchForAnother(bones, _bonesParent);

        _bones = bones.ToArray();

        if (_characteristicBones.Count < 12)
        {
            Debug.LogError("Bone number not correct!");
        }
        else
        {
            Debug.Log("Bone number ok.");
        }
    }

    private void AddBoneAndSearchForAnother(List<Bone> bones, Transform bone)
    {
        // Depth-first pre-order walk: each child is added before its own children, and the root
        // itself is never added.
        for (int i = 0; i < bone.childCount; i++)
        {
            Transform boneTrans = bone.GetChild(i);
            bones.Add(new Bone(boneTrans.transform));

            AddIfCharacteristic(boneTrans.transform);
            AddBoneAndSearchForAnother(bones, boneTrans.transform);
        }
    }

    public Transform GetNearestBone(Vector3 pos)
    {
        float dist = float.PositiveInfinity;
        int idx = 0;

        // Expects a non-empty _bones. Because the comparison uses ">=", a tie goes to the later
        // bone in the array.
        for (int i = 0; i < _bones.Length; i++)
        {
            float activeDist = Vector3.SqrMagnitude(_bones[i].Transform.position - pos);

            if (dist >= activeDist)
            {
                dist = activeDist;

                idx = i;
            }
        }

        return _bones[idx].Transform;
    }

    public Transform GetCharacteristicBoneTransform(CharacteristicBoneName name)
    {
        for (int i = 0; i < _characteristicBones.Count; i++)
        {
            // Returns the first match, skipping entries whose transform is missing; returns null
            // with an error log when nothing matches.
            if (_characteristicBones[i].BoneName == name && _characteristicBones[i].Transform != null)
            {
                return _characteristicBones[i].Transform;
            }
        }

        Debug.LogError("There is no bone for: " + name + " in: " + name);

        return null;
    }

    public List<Transform> GetCharacteristicBonesTransform(CharacteristicBoneName name)
    {
        List<Transform> transforms = new List<Transform>();
        
        // Collects every match and returns an empty list when there are none.
        for (int i = 0; i < _characteristicBones.Count; i++)
        {
            if (_characteristicBones[i].BoneName == name && _characteristicBones[i].Transform != null)
            {
                transforms.Add(_characteristicBones[i].Transform);
            }
        }

        return transforms;
    }

    public Transform GetNearestBoneForBubble(Vector3 pos)
    {
        float dist = float.PositiveInfinity;
        int idx = 0;

        for (int i = 0; i < _bones.Length; i++)
        {
            float activeDist = Vector3.SqrMagnitude(_bones[i].Transform.position - pos);

            if (dist >= activeDist)
            {
                dist = activeDist;

                // If the nearest bone so far is not bubbleable, idx becomes -1, and only a
                // strictly closer or equal bone can change it. So the method returns null whenever
                // the overall closest bone is not bubbleable, even if other bubbleable bones
                // exist.
                idx = _bones[i].Bubbleable ? i : -1;
            }
        }

        if (idx == -1) return null;

        return _bones[idx].Transform;
    }

    public void AddIfCharacteristic(Transform boneTransform)
    {
        // Compares the bone's name with each enum value by ordinal. For ordinals 8 and 9 the
        // name's last character is dropped first, so names that differ only in a trailing
        // character, such as an index digit, all match those two entries.
        for (int i = 0; i < System.Enum.GetValues(typeof(CharacteristicBoneName)).Length; i++)
        {
            string boneName = boneTransform.name;

            if (i == 8)
            {
                boneName = boneName.Remove(boneName.Length - 1);
            }
            
            if (i == 9)
            {
                boneName = boneName.Remove(boneName.Length - 1);
            }

            if (((CharacteristicBoneName) i).ToString() == boneName)
            {
                _characteristicBones.Add(new CharacteristicBone((CharacteristicBoneName) i, boneTransform));

                _characteristicLeft--;

                if (i == 8)
                {
                    // Counts matches for ordinal 8, starting again from 1 on each refresh.
                    _currSkinPoint++;
                }
                    
                if (i == 9)
                {
                    _currBreakPoint++;
                }
            }
        }
    }

    public Transform GetRandomBone()
    {
        // The integer overload of Random.Range excludes the maximum, so any index in the array can
        // be picked.
        return _bones[Random.Range(0, _bones.Length)].Transform;
    }
}
