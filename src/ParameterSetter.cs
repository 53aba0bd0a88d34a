using UnityEngine;
/// <summary>
/// Tuple pour récupérer la variable de type <typeparamref name="T"/>
/// et la fonction associée
/// </summary>
public partial class ParameterSetter<T>
{
    #region Attributes

    /// <summary>
    /// Value captured at record time and passed back to function on reset.
    /// </summary>
    private Void_D_T<T> function;
    private T param;

    #endregion

    #region Builders

    /// <summary>
    /// func must not be null, because ResetDataParameter calls it directly.
    /// </summary>
    public ParameterSetter(Void_D_T<T> func, T param)
    {
        this.function = func;
        this.param = param;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Exécute la fonction de reset associée au paramètre
    /// </summary>
    public void ResetDataParameter()
    {
        function(param);
    }

    #endregion

}
