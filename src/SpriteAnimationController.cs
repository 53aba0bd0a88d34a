/*
 * Drives a sprite's Animator and texture from its configured kind. A chest starts on "chestClose"
 * and a shop on "walkFront". Each frame a mob picks a walk clip from its parent's movement
 * direction and mirrors the sprite for sideways motion. Unless m_MoveOnIdle is set, it also
 * freezes the animation while the parent's body is nearly still. ChangeSprite swaps textures by
 * index and TriggerAnimation plays a named clip.
 */
using UnityEngine;

public enum AnimObjectType
{
    MOB, COFFRE, SHOP
}

// This component can be set on an object in the scene to allow an animation
[RequireComponent(typeof(Renderer))]
public class SpriteAnimationController : MonoBehaviour
{
    [SerializeField]
    string m_TexturePropertyName = "_BaseMap";
    private Renderer m_Renderer;

    private Animator m_Animator;

    private IMovable m_Movable;

    [SerializeField]
    Texture2D[] m_TextureList = null;

    private Rigidbody m_Rigidbody;

    private Vector3 m_BaseScale;

    [SerializeField]
    AnimObjectType m_Type;

    [SerializeField]
    bool m_MoveOnIdle;

    void Start()
    {
        m_Renderer = GetComponent<Renderer>();
        // A mob needs both of these in a parent, since UpdateMob reads them every frame.
        m_Rigidbody = GetComponentInParent<Rigidbody>();
        m_Animator = GetComponent<Animator>();
        m_Movable = GetComponentInParent<IMovable>();
        m_BaseScale = transform.localScale;

        if (this.m_Type == AnimObjectType.COFFRE)
        {
            m_Animator.Play("chestClose");
        }

        if (this.m_Type == AnimObjectType.SHOP)
        {
            m_Animator.Play("walkFront");
        }
    }

    public void ChangeSprite(int value)
    {
        // An index at or past the list length is ignored, leaving the current texture.
        if(value>=m_TextureList.Length)
        {
            return;
        }
        // Renderer.material gives this renderer its own material instance, so other objects
        // sharing the material keep their texture.
        m_Renderer.material.SetTexture(m_TexturePropertyName, m_TextureList[value]);
    }

    private void Update()
    {
        switch(m_Type)
        {
            case AnimObjectType.MOB:
                UpdateMob();
                break;

            case AnimObjectType.COFFRE:
            case AnimObjectType.SHOP:
                UpdateCoffre();
                break;
        }
    }

    public void TriggerAnimation(string animName)
    {
        m_Animator.Play(animName);
    }

    private void UpdateCoffre()
    {
    }

    /// <summary>
    /// Mise a jour de l'animation d'un ennemi
    /// </summary>
    void UpdateMob()
    {
        Vector2 dir = m_Movable.GetDirection();
        // The 0.8 thresholds let a diagonal such as (0.6, 0.6) match no branch, so the previous
        // clip keeps playing.
        if (Mathf.Abs(dir.x) > 0.8f)
        {
            m_Animator.Play("walkSide");
            // Positive x makes the x scale negative, for example base 1 becomes -1, mirroring the
            // side clip.
            transform.localScale = new Vector3(dir.x > 0 ? -m_BaseScale.x : m_BaseScale.x, m_BaseScale.y, m_BaseScale.z);
        }
        else if (dir.y > 0.8f)
        {
            m_Animator.Play("walkBack");
        }
        else if (dir.y < -0.8f)
        {
            m_Animator.Play("walkFront");
        }

        if (!m_MoveOnIdle)
        {
            if (Mathf.Abs(m_Rigidbody.velocity.magnitude) > 0.1f)
            {
                // Restores normal speed after a freeze below.
                m_Animator.speed = 1.0f;
            }
            else
            {
                // Toggling the Animator off and on resets its state before speed 0 holds it still.
                m_Animator.enabled = false;
                m_Animator.enabled = true;
                m_Animator.speed = 0f;
            }
        }
    }
}
