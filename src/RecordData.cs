using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One object's snapshot at one record step. Step lets the rewind pop all entries of a step
/// together.
/// </summary>
public class RecordData
{
    private int step;
    public int Step { get { return step; } }


    public GameObject gameObject;
    public Vector3 position;

    public List<ParameterSetter<int>> intSetter = new List<ParameterSetter<int>>();
    public List<ParameterSetter<float>> floatSetter = new List<ParameterSetter<float>>();
    public List<ParameterSetter<Vector2>> Vector2Setter = new List<ParameterSetter<Vector2>>();

    public RecordData(int s)
    {
        step = s;
    }


}
