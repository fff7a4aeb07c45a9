/*
 * Serializable pair of an animal breed and its collar object.
 */
using System;
using UnityEngine;

[Serializable]
public class Collar
{
    public AnimalsBreed Breed;
    public GameObject CollarObject;
}
