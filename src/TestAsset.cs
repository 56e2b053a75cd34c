/*
 * A ScriptableObject holding one serialized string.
 */
using UnityEngine;

public class TestAsset : ScriptableObject
{
    public string SomeString;
}
