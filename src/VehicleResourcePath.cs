/*
 * Pairs an Android and an iOS resource path string in one serializable object.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;

[Serializable]
public class VehicleResourcePath
{
    public string androidResourcePath;
    public string iosResourcePath;
}
