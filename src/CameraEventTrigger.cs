using UnityEngine;
using Cinemachine;

/// <summary>
/// Raises its virtual camera above the others while the player is inside the zone.
/// </summary>
public class CameraEventTrigger : EventTrigger
{
    private CinemachineVirtualCamera m_VirtualCamera;

    // Start is called before the first frame update
    void Start()
    {
        m_VirtualCamera = GetComponentInChildren<CinemachineVirtualCamera>();
        // Priority 0 keeps this camera inactive until the player enters.
        m_VirtualCamera.Priority = 0;

        // Set follow & look at player by default
        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        m_VirtualCamera.Follow = player;
        m_VirtualCamera.LookAt = player;

    }

    protected override void OnEventTriggerEnter()
    {
        // 100 is meant to outrank every other virtual camera in the scene.
        m_VirtualCamera.Priority = 100;
    }

    protected override void OnEventTriggerExit()
    {
        m_VirtualCamera.Priority = 0;
    }
}
