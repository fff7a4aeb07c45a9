/*
 * Builds per-animal coat textures from breed data set in the inspector. RandomizeLerpingIDs picks
 * a breed variant and random indices into its texture lists. BlendMasks turns those indices into a
 * RenderTexture by copying the chosen main texture and, when a mask and mask texture exist,
 * blending them in through the compute shader in Lerp. Variants tied to a DLC are picked only when
 * the DLC manager reports that DLC available, and a DLC not yet used is preferred once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.Rendering;
using Zenject;

/// <summary>
/// Indices stored per animal. Variation -1 means no variant has been chosen yet; the other IDs
/// index the chosen variant's MainTextures, Masks and MaskTextures.
/// </summary>
[Serializable]
public class LerpingIDs
{
    public int BreedID;
    public int Variation = -1;
    public int MainTextureID;
    public int MasksID;
    public int MaskTextureID;
    public int DLC;

}

[Serializable]
public class TextureDatabase
{
    [SerializeField] private List<BreedInfo> _breeds = new List<BreedInfo>();
    [SerializeField] private ComputeShader _lerpingComputeShader;
    [Inject] private readonly DLCManager _dlcManager;

    /// <summary>
    /// Set for the duration of Lerp; a call made while it is set returns without touching the
    /// texture.
    /// </summary>
    private bool _busy;

    public Texture2D GetDirtableMask(AnimalsBreed breed)
    {
        BreedInfo breedInfo = GetBreedInfo(breed);
        return breedInfo.CountableMask;
    }

    /// <summary>
    /// Falls back to the breed's CountableMask when the variant has no masks; otherwise a mask is
    /// picked at random on every call.
    /// </summary>
    public Texture2D GetDirtableRandomMask(LerpingIDs Ids)
    {
        BreedInfo breedInfo = GetBreedInfo((AnimalsBreed)Ids.BreedID);
        BreedVariant breedVariant = GetBreedVariant(breedInfo, Ids.Variation);
        if (breedVariant.Masks.Count == 0)
            return breedInfo.CountableMask;

        return breedVariant.Masks[UnityEngine.Random.Range(0, breedVariant.Masks.Count)];
    }

    public Material GetMaterialOfBreedsVariation(AnimalsBreed breed)
    {         
        BreedInfo breedInfo = GetBreedInfo(breed);
        return breedInfo.MaterialPref;
    }


    /// <summary>
    /// A new LerpingIDs always starts at -1, so the variation is always assigned: the given one, or
    /// one from GetProperVariantID when -1 is passed. Integer Random.Range excludes its upper bound
    /// and returns 0 for an empty list, so an ID of 0 can point into an empty list; BlendMasks
    /// checks for that.
    /// </summary>
    public LerpingIDs RandomizeLerpingIDs(AnimalsBreed breed, int variation = -1)
    {
        LerpingIDs lerpingIDs = new LerpingIDs();
        BreedInfo breedInfo = GetBreedInfo(breed);
        if (lerpingIDs.Variation == -1)
            lerpingIDs.Variation = variation == -1 ? GetProperVariantID(breedInfo) : variation;

        BreedVariant breedVariant = GetBreedVariant(breedInfo, lerpingIDs.Variation);
        
        lerpingIDs.BreedID = (int)breed;
        lerpingIDs.MainTextureID = UnityEngine.Random.Range(0, breedVariant.MainTextures.Count);
        lerpingIDs.MasksID = UnityEngine.Random.Range(0, breedVariant.Masks.Count);
        lerpingIDs.MaskTextureID = UnityEngine.Random.Range(0, breedVariant.MaskTextures.Count);

        return lerpingIDs;
    }

    /// <summary>
    /// Returns null when the variant has no main textures or the main ID is out of range. Otherwise
    /// it copies the main texture into a new random-write RenderTexture, which is not released
    /// here. That copy is returned unblended when masks or mask textures are missing or their IDs
    /// are out of range.
    /// </summary>
    public RenderTexture BlendMasks(LerpingIDs ids)
    {
        bool IsOutOfRange(string variableName, List<Texture2D> variable, int id)
        {
            if (variable.Count <= id || id < 0)
            {
                Debug.LogError($"ID: '{id}' in list: '{variableName}' is out of range for: \nBreed: {(AnimalsBreed)ids.BreedID} \nVariation: {ids.Variation} \n");
                return true;
            }
            return false;
        }

        var breedInfo = GetBreedInfo((AnimalsBreed)ids.BreedID);
        var breedVariant = GetBreedVariant(breedInfo, ids.Variation);
        
        if (breedVariant.MainTextures.Count == 0)          
            return null;

        if (IsOutOfRange("MainTextures", breedVariant.MainTextures, ids.MainTextureID))
            return null;
        var maintexture = breedVariant.MainTextures[ids.MainTextureID];


        RenderTexture finalTexture = new RenderTexture(maintexture.width, maintexture.height, 24);
        finalTexture.enableRandomWrite = true;
        Graphics.Blit(maintexture, finalTexture);
        finalTexture.Create();

        if (breedVariant.Masks.Count == 0)
            return finalTexture;

        if (breedVariant.MaskTextures.Count == 0)
            return finalTexture;

        if (IsOutOfRange("Masks", breedVariant.Masks, ids.MasksID))
            return finalTexture;

        if (IsOutOfRange("MaskTextures", breedVariant.MaskTextures, ids.MaskTextureID))
            return finalTexture;

        Lerp(ref finalTexture, breedVariant.Masks[ids.MasksID], breedVariant.MaskTextures[ids.MaskTextureID]);

        return finalTexture;
    }

    /// <summary>
    /// Copies main, mask and mask texture into three temporary random-write RenderTextures of
    /// main's size; the kernel gets the copies as inputs and main as Result. Each channel flag is 1
    /// for Every or for its own channel, so Red leaves the green, blue and alpha flags at 0.
    /// Dispatch uses one group per 8 pixels on each axis (512 by 512 gives 64 by 64), and the
    /// temporaries are released afterwards.
    /// </summary>
    public void Lerp(ref RenderTexture main, Texture2D mask, Texture2D maskTexture, float coverPercent = 1f, ColorChannel channel = ColorChannel.Every)
    {
        if (_busy)
            return;
        _busy = true;

        RenderTexture.active = null;
        RenderTexture mainTex = new RenderTexture(main.width, main.height, 24);
        mainTex.enableRandomWrite = true;
        Graphics.Blit(main, mainTex);
        mainTex.Create();

        RenderTexture.active = null;
        RenderTexture maskTex = new RenderTexture(main.width, main.height, 24);
        maskTex.enableRandomWrite = true;
        Graphics.Blit(mask, maskTex);
        maskTex.Create();

        RenderTexture.active = null;
        RenderTexture maskTextureTex = new RenderTexture(main.width, main.height, 24);
        maskTextureTex.enableRandomWrite = true;
        Graphics.Blit(maskTexture, maskTextureTex);
        maskTextureTex.Create();

        _lerpingComputeShader.SetTexture(0, "Result", main);
        _lerpingComputeShader.SetTexture(0, "MainTexture", mainTex);
        _lerpingComputeShader.SetTexture(0, "Mask", maskTex);
        _lerpingComputeShader.SetTexture(0, "MaskTexture", maskTextureTex);
        _lerpingComputeShader.SetInt("UseRed", channel == ColorChannel.Every || channel == ColorChannel.Red ? 1 : 0);
        _lerpingComputeShader.SetInt("UseGreen", channel == ColorChannel.Every || channel == ColorChannel.Green ? 1 : 0);
        _lerpingComputeShader.SetInt("UseBlue", channel == ColorChannel.Every || channel == ColorChannel.Blue ? 1 : 0);
        _lerpingComputeShader.SetInt("UseTransparency", channel == ColorChannel.Every || channel == ColorChannel.Alpha ? 1 : 0);
        _lerpingComputeShader.SetFloat("CoverPercent", coverPercent);
        _lerpingComputeShader.Dispatch(0, main.width / 8, main.height / 8, 1);


        RenderTexture.active = null;

        mainTex.Release();
        maskTex.Release();
        maskTextureTex.Release();

        _busy = false;
    }

    private BreedInfo GetBreedInfo(AnimalsBreed breed)
    {
        BreedInfo breedInfo = _breeds.Find(breedInfo => breedInfo.Breed == breed);
        if (breedInfo == null)
            Debug.LogError($"There is no breed informations about: {breed}");

        return breedInfo;
    }

    /// <summary>
    /// A variant index outside the list is logged and replaced by 0; a breed with no variants gives
    /// null.
    /// </summary>
    private BreedVariant GetBreedVariant(BreedInfo info, int variant)
    {
        if (info.Textures.Count == 0)           
            return null;

        if (variant < 0 || variant >= info.Textures.Count)
        {
            Debug.LogError("Variant is out of range, clamping the value");
            variant = 0;
        }

        return info.Textures[variant];
    }

    /// <summary>
    /// Walks the variants in order: the first whose DLC is available and still unused is marked
    /// used and returned at once. Otherwise an available variant is picked at random, or 0 is
    /// returned when none is available or the breed is null.
    /// </summary>
    private int GetProperVariantID(BreedInfo breedInfo)
    {
        if (breedInfo == null)
            return 0;

        List<int> allAvailableVariants = new List<int>();
        for (int i = 0; i < breedInfo.Textures.Count; i++)
        {
            DLC dlc = _dlcManager.GetDLC(breedInfo.Textures[i].DLC);
            if (_dlcManager.IsDLCAvailable(breedInfo.Textures[i].DLC))
            {                 
                if (dlc.UnusedYet)
                {
                    dlc.AlreadyUsed();
                    return i;
                }
                else
                    allAvailableVariants.Add(i);                 
            }
        }
        if (allAvailableVariants.Count == 0)
        {
            Debug.LogError("There is no available textures in database");
            return 0;
        }

        return allAvailableVariants[UnityEngine.Random.Range(0, allAvailableVariants.Count)];
    }


    [Serializable]
    private class BreedInfo
    {
        public AnimalsBreed Breed;
        public Texture2D CountableMask;
        public Material MaterialPref;
        public List<BreedVariant> Textures;
    }

    [Serializable]
    private class BreedVariant
    {
        public DLCName DLC;
        public List<Texture2D> MainTextures;
        public List<Texture2D> Masks = new List<Texture2D>();
        public List<Texture2D> MaskTextures;
    }
}
