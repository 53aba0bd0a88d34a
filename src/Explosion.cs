/*
 * Weapon whose attack is a growing sphere: it sits at zero scale while idle, then from a 0.01
 * radius its collider and scale both grow 20 units per second until the attack ends.
 */
using UnityEngine;

public class Explosion : Weapon
{
    protected override void UpdateIdle()
    {
        base.UpdateIdle();
        transform.localScale = Vector3.zero;
    }

    protected override void UpdateAttack()
    {
        SphereCollider sphere = GetComponent<SphereCollider>();
        sphere.radius += Time.deltaTime * 20f;
        transform.localScale += Vector3.one * Time.deltaTime * 20f; 
        base.UpdateAttack();
    }

    public override void Attack()
    {
        base.Attack();
        SphereCollider sphere = GetComponent<SphereCollider>();
        sphere.radius = 0.01f;
    }
}
