using UnityEngine;

/// <summary>
/// Binds a setter to a value captured at record time, so replay can apply it later through Execute.
/// </summary>
public partial class ParameterSetter<T>
{
    public void Execute()
    {
        ResetDataParameter();
    }

}
