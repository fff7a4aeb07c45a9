/*
 * Serializable holder that exposes three inspector-assigned compute shaders through read-only
 * properties, for drawing to the world, drawing to a texture and counting.
 */
using System;
using UnityEngine;

[Serializable]
public class ComputeShaders
{
    [SerializeField] private ComputeShader _drawToWorldComputeShader;
    [SerializeField] private ComputeShader _drawToTextureComputeShader;
    [SerializeField] private ComputeShader _countingComputeShader;

    public ComputeShader DrawToWorldComputeShader => _drawToWorldComputeShader;
    public ComputeShader DrawToTextureComputeShader => _drawToTextureComputeShader;
    public ComputeShader CountingComputeShader => _countingComputeShader;
}
