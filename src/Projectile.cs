/*
 * Thrown weapon that stays hidden and kinematic under its original parent while idle. Attack
 * unparents it above the holder, aims at the object tagged Player and fires a ballistic impulse.
 * The attack keeps gravity and trigger collisions on and lasts until the ball comes within 0.2
 * units of that aim point or falls below y = -1. Idle then returns it to the parent. The rigidbody
 * velocity is added to the recorded data.
 */
using UnityEngine;
using UnityEngine.PlayerLoop;

public class Projectile : Weapon
{
    private Renderer m_Renderer;

    private Vector2 m_Direction;

    private Transform m_Parent;

    private Rigidbody m_Rigidbody;

    // Speed of projectile
    [SerializeField]
    private float m_Speed = 2.0f;

    private Vector3 m_Target;

    private void Start()
    {
        base.Start();
        m_Renderer = GetComponent<Renderer>();
        m_Parent = transform.parent;
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.detectCollisions = false;
    }

    protected override void UpdateIdle()
    {
        base.UpdateIdle();
        m_Rigidbody.detectCollisions = false;
        m_Renderer.enabled = false;
        transform.parent = m_Parent;
        m_Rigidbody.isKinematic = true;
        m_Rigidbody.useGravity = false;
        m_Rigidbody.velocity = Vector3.zero;
    }

    protected override void UpdateAttack()
    {
        m_Rigidbody.detectCollisions = true;
        GetComponent<Collider>().isTrigger = true;
        m_Rigidbody.isKinematic = false;

        m_Rigidbody.useGravity = true;
        transform.parent = null;
        transform.rotation = Quaternion.identity;
        // Re-arming the countdown to 1 every frame stops the base from ending the attack; setting
        // 0 lets base.UpdateAttack drop below zero and switch to Idle.
        m_AttackTime = 1.0f;
        if(Mathf.Abs(Vector3.Distance(transform.position, m_Target)) < 0.2f || transform.position.y < -1f)
        {
            m_AttackTime = 0.0f;
        }
        base.UpdateAttack();
    }

    public override void Attack()
    {
        if (State == WeaponState.Idle)
        {
            base.Attack();
            // Set while still parented, so the ball starts one unit up in the parent's space and
            // keeps that world spot once unparented.
            transform.localPosition = Vector3.up;
            transform.parent = null;
            m_Rigidbody.detectCollisions = true;
            m_Rigidbody.isKinematic = false;
            m_Renderer.enabled = true;
            // Stored so UpdateAttack can test arrival against this fixed point.
            m_Target = GameObject.FindGameObjectWithTag("Player").transform.position;
            ThrowBallAtTargetLocation(m_Target, 10f);
        }
    }

    public void ThrowBallAtTargetLocation (Vector3 targetLocation, float initialVelocity)
    {
        Vector3 direction = (targetLocation - transform.position).normalized;
        float distance = Vector3.Distance(targetLocation, transform.position);
        // Speed is raised by half the distance first, for example 10 at 8 units becomes 14. The
        // firing angle and the impulse both use the raised speed, so the ball lands at the target.
        initialVelocity = initialVelocity + distance / 2f;
        // Rotating up about x tilts it by the angle from vertical, the steep complement of the low
        // solution, which covers the same flat range. With the 10 that Attack passes, the asin
        // argument peaks near 0.49 at 20 units, so it stays in range.
        Vector3 elevationOffset = Quaternion.AngleAxis(FiringElevationAngle(Physics.gravity.magnitude, distance, initialVelocity), Vector3.right) * Vector3.up;
        // Then turned about y by the signed heading from forward to the target.
        Vector3 velocity = Quaternion.AngleAxis(AngleBetweenAboutAxis(Vector3.forward, direction, Vector3.up), Vector3.up) * elevationOffset * initialVelocity;
        m_Rigidbody.AddForce( velocity, ForceMode.Impulse );
    }
 
    public static float AngleBetweenAboutAxis (Vector3 v1, Vector3 v2, Vector3 n)
    {
        // Signed angle from v1 to v2 about n in degrees; forward to right about up gives atan2(1,
        // 0) = 90.
        return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }
 
    // Projectile motion equation
    private float FiringElevationAngle(float gravity, float distance, float initialVelocity) 
    {
        // For example, 14 at 8 units gives half of asin(9.81·8/196), about 11.8 degrees, a flatter
        // arc for far targets.
        return 0.5f * Mathf.Asin( gravity * distance / ( initialVelocity * initialVelocity ) ) * Mathf.Rad2Deg;
    }
 
    public void SetDirection(Vector3 dir)
    {
        // Outside an attack the velocity is ignored, so a recorded velocity does nothing to an
        // idle projectile.
        if (State == WeaponState.Attack)
        {
            m_Rigidbody.velocity = dir;
            m_Renderer.enabled = true;
        }
    }

    public override RecordData GetRecordData(int step)
    {
        RecordData baseData = base.GetRecordData(step);
        baseData.Vector3Setter.Add(new ParameterSetter<Vector3>(SetDirection, m_Rigidbody.velocity));
        return baseData;
    }
}
