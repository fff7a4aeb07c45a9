/*
 * Serializable reputation value for one named shelter.
 */
using System;

[Serializable]
public class ReputationSaveInfo
{
    public float Reputation;
    public ShelterName ShelterName;
}
