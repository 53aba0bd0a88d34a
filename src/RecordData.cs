using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Fonction abstraite permettant d'agir sur un paramètre et remonter le temps
/// </summary>
/// <typeparam name="T"></typeparam>
/// <param name="item"></param>
public delegate void Void_D_T<T>(T item);

/// <summary>
/// Données de la position d'un objet
/// </summary>
public partial class RecordData
{
    #region Attributes

    // Tous les floats que l'on va récupérer, ainsi que leur fonction associée
    public List<ParameterSetter<float>> floatSetter;

    // Tous les Vector2 que l'on va récupérer, ainsi que leur fonction associée
    public List<ParameterSetter<Vector2>> Vector2Setter;

    // Tous les Vector3 que l'on va récupérer, ainsi que leur fonction associée
    public List<ParameterSetter<Vector3>> Vector3Setter;

    // Tous les booleans que l'on va récupérer, ainsi que leur fonction associée
    public List<ParameterSetter<bool>> boolSetter;

    // Tous les entiers que l'on va récupérer, ainsi que leur fonction associée
    public List<ParameterSetter<int>> intSetter;

    // Destructions de parents
    public bool isDestroy = false;
    /// <summary>
    /// Step at which this snapshot was taken.
    /// </summary>
    public int currentStep;

    public Vector3 position;

    public GameObject gameObject;

    #endregion

    #region Builders

    /// <summary>
    /// Initialise les données à 0
    /// </summary>
    /// <param name="current"></param>
    public RecordData(int current)
    {
        // All lists start empty and never null, so callers can Add without checks.
        floatSetter = new List<ParameterSetter<float>>();
        Vector2Setter = new List<ParameterSetter<Vector2>>();
        Vector3Setter = new List<ParameterSetter<Vector3>>();
        intSetter = new List<ParameterSetter<int>>();
        boolSetter = new List<ParameterSetter<bool>>();

        // Weapons overwrite this with transform.localPosition, so it can be a local position.
        position = Vector3.zero;

        currentStep = current;
    }

    /// <summary>
    /// Initialise avec une position
    /// </summary>
    /// <param name="current"></param>
    /// <param name="pos"></param>
    public RecordData(int current, Vector3 pos) : this(current)
    {
        position = pos;
    }

    #endregion
}
