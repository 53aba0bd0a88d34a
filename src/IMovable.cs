/*
 * Moves a Rigidbody on the ground plane: Move stores a snapped direction each frame, and
 * FixedUpdate turns it into a horizontal velocity at the current speed while keeping the vertical
 * velocity. Subclasses can change the speed for a while and reset it to the base captured in
 * Start.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class IMovable : MonoBehaviour
{
    [SerializeField]
    private float m_speed = 1f;
    protected bool m_hasMoved = false;
    protected float m_baseSpeed;

    private Vector3 lastPos;
    private Vector2 m_velocity;
    private int m_MoveFrame;

    private Rigidbody m_rigidbody;
    private Animator m_animator;

    private Vector2 m_Direction;

    protected void Start()
    {
        m_velocity = new Vector2(0, 0);
        m_rigidbody = GetComponent<Rigidbody>();
        lastPos = transform.position;
        m_baseSpeed = m_speed;
    }

    protected void FixedUpdate()
    {

        // m_hasMoved is true when the body moved at least 0.01 units since the last physics step.
        if ((lastPos - transform.position).magnitude < 0.01f)
        {
            m_hasMoved = false;
        }
        else
        {
            m_hasMoved = true;
        }

        // Input lasts for the physics steps of the frame after the Move that set it, so Move must be
        // called every frame or the mover stops.
        if (Time.frameCount - m_MoveFrame > 1)
            m_velocity = new Vector2(0, 0);

        // Normalizing stops diagonals from being faster: (1, 1) becomes about (0.71, 0.71) times
        // speed; input y drives world z.
        Vector2 velocity = m_velocity.normalized * m_speed;
        m_rigidbody.velocity = new Vector3(velocity.x, m_rigidbody.velocity.y, velocity.y);

        lastPos = transform.position;
    }

    public Vector2 GetDirection()
    {
        return m_Direction;
    }

    protected void ChangeSpeed(float speed)
    {
        m_speed = speed;
    }

    protected void ResetSpeed()
    {
        m_speed = m_baseSpeed;
    }

    public void Move(Vector2 direction)
    {
        // Each axis snaps to -1, 0 or 1 with a 0.1 dead zone, and m_Direction keeps the last
        // non-zero direction.
        m_velocity.x = (direction.x > 0.1f ? 1 : (direction.x < -0.1f ? -1 : 0));

        m_velocity.y = (direction.y > 0.1f ? 1 : (direction.y < -0.1f ? -1 : 0));
        m_MoveFrame = Time.frameCount;

        if (direction != Vector2.zero)
            m_Direction = direction.normalized;
    }

    
}
