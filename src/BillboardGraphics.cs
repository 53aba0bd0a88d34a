using UnityEngine;

/// <summary>
/// Keeps a sprite turned toward the camera. With a target, it is turned as the target would be, so a
/// held weapon faces the camera like its holder.
/// </summary>
public class BillboardGraphics : MonoBehaviour
{
    private Transform m_Target;

    public void SetTarget(Transform target)
    {
        m_Target = target;
    }

    private void LateUpdate()
    {
        Camera cam = Camera.main;
        if (cam == null)
            return;

        Vector3 from = m_Target != null ? m_Target.position : transform.position;
        transform.rotation = Quaternion.LookRotation(from - cam.transform.position);
    }
}
