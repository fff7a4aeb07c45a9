/*
 * A general save record of numbered slots, where each saver chooses which slots it fills; Hay and
 * HorsePoopBag both put their counts in Int_1. The defaults keep every field non-null, and
 * FloatArray_1 starts with one element.
 */
using System;
using StorageSystem;
using UnityEngine;

public class SaveLoadInfo
{
    #region PROPERTIES

    public string String_1 = "";
    public string String_2 = "";
    public int Int_1;
    public int Int_2;
    public int Int_3;
    public int Disabled;
    public Vector3 Vector3_1 = Vector3.zero;
    public Quaternion Quaternion_1 = Quaternion.Euler(Vector3.zero);
    public float[] FloatArray_1 = new float[1];
    public Vector3[] Vector3Array_1 = Array.Empty<Vector3>();
    public Quaternion[] QuaternionArray_1 = Array.Empty<Quaternion>();
    public string[] StringArray_1 = Array.Empty<string>();
    public string[] StringArray_2 = Array.Empty<string>();
    public int[] IntArray_1 = Array.Empty<int>();
    public int[] IntArray_2 = Array.Empty<int>();

    #endregion
}
