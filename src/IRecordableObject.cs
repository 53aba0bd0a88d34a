using UnityEngine;

/// <summary>
/// Interface d'un objet dont on peut revenir en arrière
/// </summary>
public interface IRecordableObject
{
    /// <summary>
    /// Returns a snapshot of this object tagged with currentStep, used when rewinding.
    /// </summary>
    RecordData GetRecordData(int currentStep);

    void SmoothMove(Vector3 position);

    GameObject GetGameObject();
}
