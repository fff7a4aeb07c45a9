/*
 * Serializable record of the body type and the mesh and material indices that define a horse's
 * look.
 */
using System;

[Serializable]
public class HorseAppearanceIDs
{
    public HorseBodyType BodyType;
    public int ManeID;
    public int TailID;
    public int TailMaterialID;
    public int ManeMaterialID;
    public int EyesMaterialID;


    /// <summary>
    /// The parameters put mane before tail for both meshes and materials, while the fields list
    /// TailMaterialID before ManeMaterialID, so callers must follow the parameter order.
    /// </summary>
    public HorseAppearanceIDs(HorseBodyType bodyType, int maneMeshID, int tailMeshID, int maneMaterialID, int tailMaterialID, int eyesMaterialID)
    {
        BodyType = bodyType;
        ManeID = maneMeshID;
        TailID = tailMeshID;
        ManeMaterialID = maneMaterialID;
        TailMaterialID = tailMaterialID;
        EyesMaterialID = eyesMaterialID;
    }
}
