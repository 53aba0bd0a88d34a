using UnityEngine;

/// <summary>
/// Binds a setter to a value captured at record time, so replay can apply it later through Execute.
/// </summary>
public class ParameterSetter<T>
{
    public Void_D_T<T> deleg;
    public T parameter;

    public ParameterSetter(Void_D_T<T> del, T i)
    {
        this.deleg = del;
        this.parameter = i;
    }

    public void Execute()
    {
        deleg(parameter);
    }

}
