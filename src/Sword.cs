/*
 * Sword that bobs beside its owner while idle and sweeps a 90-degree arc when attacking. Attack
 * reads the owner's facing direction, turns a left-to-right pair of offsets and angles by it, and
 * plays a random hit clip. UpdateAttack eases toward the start pose during the extra 0.1 s the
 * base countdown adds. It then lerps from start to end over AttackDuration.
 */
using UnityEngine;

public class Sword : Weapon
{
    private Vector3 m_StartingPos;
    private Vector3 m_EndingPos;

    private Vector3 m_StartingAngle;
    private Vector3 m_EndingAngle;

    private TrailRenderer m_Trail;

    [Header("SOUNDS")]
    [SerializeField]
    private AudioClip[] m_soundHits;

    private void Start()
    {
        base.Start();
        m_Trail = GetComponent<TrailRenderer>();
    }

    protected override void UpdateIdle()
    {
        base.UpdateIdle();
        // The trail shows only during attacks.
        m_Trail.enabled = false;
        Vector2 dir = m_Movable.GetDirection();
        // The idle target sits 0.3 units opposite the facing on x and z and bobs between -0.12 and
        // 0.12 on y as |cos(time)| varies.
        transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(-dir.x * 0.3f, Mathf.Lerp(-0.12f, 0.12f, Mathf.Abs( Mathf.Cos(Time.time))), -dir.y * 0.3f), Time.deltaTime * 20f);
    }

    protected override void UpdateAttack()
    {
        m_Trail.enabled = true;
        if (m_AttackTime > 0)
        {
            if (m_AttackTime > AttackDuration)
            {
                transform.localPosition = Vector3.Lerp(transform.localPosition, m_StartingPos, Time.deltaTime * 20f);
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(m_StartingAngle), Time.deltaTime * 20f);
            }
            else
            {
                // Progress runs 0 to 1 as m_AttackTime falls from AttackDuration to 0; duration
                // 0.6 with 0.15 left gives 0.75.
                transform.localPosition = Vector3.Lerp(m_StartingPos, m_EndingPos, (AttackDuration - m_AttackTime) / AttackDuration);
                transform.eulerAngles = Vector3.Lerp(m_StartingAngle, m_EndingAngle, (AttackDuration - m_AttackTime) / AttackDuration);
            }
        }
        base.UpdateAttack();
    }

    public override void Attack()
    {
        if (State == WeaponState.Idle)
        {
            base.Attack();
            Vector2 dir = m_Movable.GetDirection();

            // Vector2.Angle is unsigned, so negating it for negative x gives a signed heading, for
            // example (-1, 0) gives -90.
            float angle = Vector2.Angle(Vector2.up, dir);

            if (dir.x < 0)
            {
                angle *= -1.0f;
            }

            Matrix4x4 m = Matrix4x4.Rotate(Quaternion.AngleAxis(angle, Vector3.up));

            // The z angle runs from 45 above to 45 below -angle, a 90-degree sweep.
            m_StartingAngle = new Vector3(70f, 0, -angle + 45f);
            m_EndingAngle = new Vector3(70f, 0, -angle - 45f);
            m_StartingPos = m.MultiplyVector(new Vector3(-0.8f, 0f, 0.8f));
            m_EndingPos = m.MultiplyVector(new Vector3(0.8f, 0f, 0.8f));

            if(m_soundHits != null && m_soundHits.Length > 0)
            {
                SoundController.Instance.PlaySound(m_soundHits[UnityEngine.Random.Range(0, m_soundHits.Length)], gameObject);
            }
        }
    }
}
