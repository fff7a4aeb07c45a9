/*
 * Generic save record for one item on the scene. It holds its type, id, DLC, equipment index and
 * placement, plus numbered int, string, array, vector and quaternion slots for additional data.
 */
using ExtraSaveType;
using System;

[Serializable]
public class ItemOnSceneSaveInfo
{
    public string TypeOfItem;

    public int Id;
    public int DLC;
    public int EQIndex;
    public bool InWarehouse;

    /// <summary>
    /// Additional Data
    /// </summary>
    public int Int_1;
    public int Int_2;

    public int Int_3;

    public string String_1;
    public string String_2;

    public SaveVector3[] Vector3Array_1;
    public SaveQuaternion[] QuaternionArray_1;
    public string[] StringArray_1;
    public string[] StringArray_2;

    public int[] IntArray_1;
    public int[] IntArray_2;

    /// <summary>
    /// Preallocated with six zeros, while the other arrays start null.
    /// </summary>
    public float[] FloatArray_1 = new float[6];

    public bool Held;

    public string BuildingKey;

    public int Disabled;

    /// <summary>
    /// Pos, Rot, Vector3_1 and Quaternion_1 start as new objects, so they are non-null on a fresh
    /// instance.
    /// </summary>
    public SaveVector3 Pos = new SaveVector3();
    public SaveQuaternion Rot = new SaveQuaternion();

    public SaveVector3 Vector3_1 = new SaveVector3();
    public SaveQuaternion Quaternion_1 = new SaveQuaternion();

    public ItemOnSceneSaveInfo() { }
}
