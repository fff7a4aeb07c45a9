/*
 * Turns a horse's appearance IDs into plain serializable ints so a save can hold them, and turns
 * them back; the body type is stored as its enum's int value.
 */
using System;

namespace ExtraSaveType
{
    /// <summary>
    /// Save form of a horse's looks: the body type and the mesh and material IDs.
    /// </summary>
    [Serializable]
    public class SaveHorseAppearance
    {
        public int BodyType;
        public int ManeID;
        public int TailID;
        public int ManeMaterialID;
        public int TailMaterialID;
        public int EyesMaterialID;

        /// <summary>
        /// The parameterless constructor leaves every ID at zero.
        /// </summary>
        public SaveHorseAppearance()
        {
        }

        public SaveHorseAppearance(HorseAppearanceIDs ids)
        {
            BodyType = (int)ids.BodyType;
            ManeID = ids.ManeID;
            TailID = ids.TailID;
            ManeMaterialID = ids.ManeMaterialID;
            TailMaterialID = ids.TailMaterialID;
            EyesMaterialID = ids.EyesMaterialID;
        }

        /// <summary>
        /// Builds a new HorseAppearanceIDs on every read and casts BodyType back to HorseBodyType;
        /// an int outside the enum is kept as it is.
        /// </summary>
        public HorseAppearanceIDs ToHorseAppearanceIDs => new HorseAppearanceIDs((HorseBodyType)BodyType,
            maneMeshID: ManeID, tailMeshID: TailID, maneMaterialID: ManeMaterialID,
            tailMaterialID: TailMaterialID, eyesMaterialID: EyesMaterialID);
    }
}
