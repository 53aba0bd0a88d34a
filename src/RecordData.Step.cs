using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One object's snapshot at one record step. Step lets the rewind pop all entries of a step
/// together.
/// </summary>
public partial class RecordData
{
    public int Step { get { return currentStep; } }


}
