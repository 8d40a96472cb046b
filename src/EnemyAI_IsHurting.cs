/*
 * Condition that mirrors the enemy's isHurting flag: Success while it is set and Failure
 * otherwise, reading the Enemy component cached at start.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("EnemyAI")]
public class EnemyAI_IsHurting : Conditional
{
    Enemy enemy;

    public override void OnStart()
    {
        enemy = GetComponent<Enemy>();
    }

    public override TaskStatus OnUpdate()
    {
        if (enemy.isHurting)
        {
            return TaskStatus.Success;
        }
        else
        {
            return TaskStatus.Failure;
        }
    }

    public override void OnEnd()
    {
    }
}
