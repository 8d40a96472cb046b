/*
 * Models one projectile fired by a Gun. It loads its visual model from an asset bundle keyed by
 * the gun's bullet id. It then launches either as a physics body or as an instant raycast hit, and
 * settles every impact in hitObj. Damage, range, spread and specialities are read from
 * gun.gunInfo, so gun must be set before initModel or shoot runs. Flight can end in hitObj, on a
 * raycast miss or in doFlyTask's range check, and each of these hands the bullet back through
 * gun.recycleBullet. Area lookups scan the Enemy components under
 * MainSceneController.current.enemyNode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour {

    /// <summary>
    /// Owning gun, assigned by Gun.preloadBullets; initModel, shoot, hitObj, doFlyTask and the
    /// speciality casts all read its gunInfo.
    /// </summary>
    public Gun gun;
    /// <summary>
    /// Instantiated child that carries the collider whose isTrigger flag shoot switches; initModel
    /// replaces it.
    /// </summary>
    public GameObject model;
    /// <summary>
    /// When set, the bullet homes on this transform and its collider acts as a trigger rather than
    /// a solid body.
    /// </summary>
    public Transform pursueTarget;

    protected virtual void Start()
    {
    }
        
    protected virtual void Update()
    {
    }

    public void initModel()
    {
        // The old model is destroyed first so repeated calls do not stack two models under the
        // bullet; if the prefab cannot be loaded, no new model is created.
        if (model != null)
            Destroy(model);
        GameObject prefab = CommonUI.loadPrefabFromAssetBundle("Bullet", gun.gunInfo.bulletId.ToString ());
        if (null == prefab)
            return;
        model = Instantiate(prefab) as GameObject;
        CommonUI.addChild(gameObject, model);
    }

    public void shoot()
    {
        // Homing bullets are kinematic triggers, so forces do not push them off course and their
        // hits arrive through OnTriggerEnter. Other bullets are dynamic and report through
        // OnCollisionEnter.
        if (pursueTarget != null) {
            GetComponent<Rigidbody> ().isKinematic = true;
            model.GetComponent<Collider> ().isTrigger = true;
        }
        else {
            GetComponent<Rigidbody> ().isKinematic = false;
            model.GetComponent<Collider> ().isTrigger = false;
        }

        // Ballistic bullets get one impulse and then fly under physics; non-ballistic ones are
        // placed at once on the first raycast hit and take it there, or are pooled again on a miss.
        if (gun.gunInfo.ballistic) {
            Rigidbody rigidBody = GetComponent<Rigidbody>();
            FirstPersonCamera gameCamera = MainSceneController.current.gameCamera;
            // Impulse of shootPower along forward. With aimingWide above zero, two extra impulses,
            // each uniform in [-wide, wide], go on the right and up axes to scatter shots; wide 2
            // can add up to 2 units of sideways push either way.
            Vector3 force = transform.forward * gun.gunInfo.shootPower;
            rigidBody.AddForce(force, ForceMode.Impulse);
            float wide = gun.gunInfo.aimingWide;
            if (wide > 0) {
                Vector3 rdmForce1 = transform.right * UnityEngine.Random.Range(-wide, wide);
                rigidBody.AddForce(rdmForce1, ForceMode.Impulse);
                Vector3 rdmForce2 = transform.up * UnityEngine.Random.Range(-wide, wide);
                rigidBody.AddForce(rdmForce2, ForceMode.Impulse);
            }

            // Homing bullets move by translation in doPersueTask; the rest are steered and
            // range-checked in doFlyTask.
            if (pursueTarget != null)
                StartCoroutine(doPersueTask());
            else
                StartCoroutine(doFlyTask());
        }
        else {
            // Unlimited-range ray from the bullet's own position along the forward direction that
            // Gun.fireOnce set before calling shoot.
            Ray ray = new Ray(transform.position, transform.forward);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity)) {
                print("hit obj = " + hit.collider.name);
                Debug.DrawLine(ray.origin, hit.point, Color.red);
                transform.position = hit.point;
                hitObj(hit.collider.gameObject);
            }
            else
                gun.recycleBullet(this);
        }
    }

    protected void OnCollisionEnter(Collision collisionInfo)
    {
        // Both collision callbacks lead into hitObj, so solid and trigger bullets settle hits the
        // same way.
        hitObj (collisionInfo.gameObject);
    }

    protected void OnTriggerEnter(Collider other)
    {
        hitObj(other.gameObject);
    }

    /// <summary>
    /// Settles an impact in three exclusive branches. Explosive guns damage every enemy in
    /// explodeRange, whatever was struck. Objects on the Player layer with an Enemy parent take
    /// direct damage and speciality effects. Anything else plays the obstacle effect. Each branch
    /// ends by recycling the bullet.
    /// </summary>
    private void hitObj(GameObject obj)
    {
        if (gun.gunInfo.isExplosive ()) {
            playExplodeEffect ();
            // Every enemy in range takes the gun's full damage, and skill charge rises by 0.01 per
            // enemy, so catching 3 enemies adds 0.03.
            List<Enemy> nearEnemies = findNearEnemies (gun.gunInfo.explodeRange);
            if (nearEnemies.Count > 0) {
                MainSceneController.current.showAimStartHit ();
                foreach (Enemy item in nearEnemies) {
                    item.hurtOnce (gun.gunInfo.damage, false, false); 
                    MainSceneController.current.chargeSkill(0.01f);
                }
            }
            gun.recycleBullet (this);
        }
        else if (LayerMask.NameToLayer("Player") == obj.layer) {
            Enemy enemy = obj.GetComponentInParent<Enemy> ();
            if (enemy != null) {
                playHitEnemyEffect ();
                MainSceneController.current.showAimStartHit ();
                // A child named Head doubles the damage (40 becomes 80), sets the second hurtOnce
                // flag and charges twice the skill of a body shot.
                if (obj.name.Equals ("Head")) {
                    enemy.hurtOnce (gun.gunInfo.damage*2, true, false);
                    MainSceneController.current.chargeSkill(0.01f);
                    AudioPlayer.current.playSound("HeadShot", 1f);
                }
                else {
                    enemy.hurtOnce (gun.gunInfo.damage, false, false);
                    MainSceneController.current.chargeSkill(0.005f);
                    AudioPlayer.current.playSound("HitEnemy", 1f);
                }
                // The speciality runs after the base damage, each kind with its own chance roll;
                // kinds other than these four add nothing.
                switch (gun.gunInfo.speciality) {
                case GunInfo.kSpeciality.instantKill:
                    castSpeciality_instantKill (enemy);
                    break;
                case GunInfo.kSpeciality.icy:
                    castSpeciality_icy (enemy);
                    break;
                case GunInfo.kSpeciality.burn:
                    castSpeciality_burn (enemy);
                    break;
                case GunInfo.kSpeciality.explode:
                    castSpeciality_explode (enemy);
                    break;
                }
            }
            // Recycled even when a Player-layer object has no Enemy above it.
            gun.recycleBullet(this);
        }
        else {
            playHitObstacleEffect ();
            gun.recycleBullet (this);
        }
    }

    /// <summary>
    /// Collects enemies whose vertical extent lies within range of the bullet. Clamping the
    /// bullet's height into [enemy y, enemy y + height] gives the nearest point on that upright
    /// segment: a bullet at y 5 and an enemy at y 0 with height 2 is measured from y 2.
    /// </summary>
    private List<Enemy> findNearEnemies(float range)
    {
        List<Enemy> lstNearEnemy = new List<Enemy>();
        Enemy[] enemys = MainSceneController.current.enemyNode.GetComponentsInChildren<Enemy>();
        if (enemys != null) {
            for (int index = 0; index < enemys.Length; index++) {
                Enemy enemy = enemys[index];
                Vector3 enemyCenter = enemy.transform.position;
                enemyCenter.y = Mathf.Clamp(transform.position.y, enemyCenter.y, enemyCenter.y + enemy.height);
                float distance = Vector3.Distance(transform.position, enemyCenter);
                if (distance <= range) {
                    lstNearEnemy.Add(enemy);
                }
            }
        }
        return lstNearEnemy;
    }

    /// <summary>
    /// Runs each frame while the bullet is active. With positive bulletGravity it adds a constant
    /// downward force and turns the bullet to face its velocity, so it points along its arc;
    /// otherwise it adds no force. Past shootRange from bulletOrigin the bullet is recycled, and
    /// the deactivation that follows ends this loop.
    /// </summary>
    private IEnumerator doFlyTask()
    {
        Rigidbody rigidbody = GetComponent<Rigidbody>();
        float gravity = gun.gunInfo.bulletGravity;
        Vector3 force = -Vector3.up * gravity;
        while (gameObject.activeSelf)
        {
            if (gravity > 0f) {
                rigidbody.AddForce(force, ForceMode.Force);
                if (rigidbody.velocity.magnitude > 0)
                    transform.forward = rigidbody.velocity.normalized;
            }
            float distance = Vector3.Distance(transform.position, MainSceneController.current.bulletOrigin.position);
            if (distance > gun.gunInfo.shootRange)
                gun.recycleBullet (this);
            yield return 0;
        }
    }

    /// <summary>
    /// Moves 0.5 units per frame, not per second, along local forward and re-aims at the target
    /// each frame; if the target is gone it keeps flying straight. The loop ends when the bullet is
    /// deactivated, as recycleBullet does after a hit.
    /// </summary>
    private IEnumerator doPersueTask()
    {
        float speed = 0.5f;
        while (gameObject.activeSelf)
        {
            if (pursueTarget != null) {
                transform.LookAt(pursueTarget.position);
            }
            transform.Translate(0,0,speed);
            yield return 0;
        }
    }

    private void playHitEnemyEffect()
    {
        GameObject prefab = CommonUI.loadPrefabFromAssetBundle("Effects", "HitEnemyEffect");
        if (prefab != null) {
            GameObject obj = (Instantiate(prefab) as GameObject);
            // The effect is parented to the bullet to take its position, then detached so it stays
            // where it spawned when the bullet is pooled, and it is destroyed after one second.
            CommonUI.addChild(gameObject, obj);
			obj.transform.parent = null;
			Destroy(obj, 1f);
        }
    }

    private void playHitObstacleEffect()
    {
        GameObject prefab = CommonUI.loadPrefabFromAssetBundle("Effects", "HitObstacleEffect");
        if (prefab != null) {
            // Same spawn-then-detach pattern as the enemy hit effect, with a one-second lifetime.
            GameObject obj = (Instantiate(prefab) as GameObject);
            CommonUI.addChild(gameObject, obj);
			obj.transform.parent = null;
			Destroy(obj, 1f);
        }
    }

    private void playExplodeEffect()
    {
        GameObject prefab = CommonUI.loadPrefabFromAssetBundle("Effects", "RocketExplodeEffect");
        if (prefab != null) {
            // Same spawn-then-detach pattern with a two-second lifetime, followed by a half-volume
            // explosion sound.
            GameObject obj = (Instantiate(prefab) as GameObject);
            CommonUI.addChild(gameObject, obj);
			obj.transform.parent = null;
			Destroy(obj, 2f);
        }
        AudioPlayer.current.playSound("Explode", 0.5f);
    }

    private void castSpeciality_instantKill(Enemy enemy)
    {
        // With probability specialityChance, deals damage equal to the enemy's hpMax with the
        // third flag set; a chance of 0.1 fires on about one hit in ten.
        if (UnityEngine.Random.value < gun.gunInfo.specialityChance) {
            enemy.hurtOnce (enemy.hpMax, false, true);
        }
    }

    private void castSpeciality_icy(Enemy enemy)
    {
        if (UnityEngine.Random.value < gun.gunInfo.specialityChance) {
            // Any existing debuff slowing by more than 0.5 blocks this one, so Frozen's slow of 1
            // prevents Icy, while an earlier Icy at exactly 0.5 does not and a second one stacks.
            foreach (var debuff in enemy.debuffList) {
                if (debuff.moveSlow > 0.5f)
                    return;
            }
            GameObject obj = new GameObject("Debuff");
            Transform enemyBody = enemy.findEnemyBody();
            obj.transform.position = enemyBody.position;
            obj.transform.parent = enemyBody;
            Debuff newDebuff = obj.AddComponent<Debuff>();
            newDebuff.debuffName = "Icy";
            newDebuff.effectName = "FrozenEffect";
            newDebuff.target = enemy;
            newDebuff.moveSlow = 0.5f;
            newDebuff.totalTime = 3;
        }
    }


    /// <summary>
    /// Each proc adds a separate 3-second Burn debuff with no stacking check. Tick damage is a
    /// third of gun damage rounded down, so damage 10 gives 3 per one-second cycle.
    /// </summary>
    private void castSpeciality_burn(Enemy enemy)
    {
        if (UnityEngine.Random.value < gun.gunInfo.specialityChance) {
            GameObject obj = new GameObject("Debuff");
            Transform enemyBody = enemy.findEnemyBody();
            obj.transform.position = enemyBody.position;
            obj.transform.parent = enemyBody;
            Debuff newDebuff = obj.AddComponent<Debuff>();
            newDebuff.debuffName = "Burn";
            newDebuff.effectName = "BurnEffect";
            newDebuff.target = enemy;
            newDebuff.dotDamage = Mathf.FloorToInt(gun.gunInfo.damage * 0.33f);
            newDebuff.dotCycle = 1;
            newDebuff.totalTime = 3;
        }
    }

    /// <summary>
    /// On a chance roll, deals full gun damage to every other enemy within 8 units of the struck
    /// one; the struck enemy is left out, having already taken the direct hit.
    /// </summary>
    private void castSpeciality_explode(Enemy enemy)
    {
        if (UnityEngine.Random.value < gun.gunInfo.specialityChance) {
            playExplodeEffect ();
            List<Enemy> nearEnemies = findEnemiesNearTarget (enemy, 8f);
            if (nearEnemies.Count > 0) {
                foreach (Enemy item in nearEnemies) {
                    item.hurtOnce (Mathf.FloorToInt(gun.gunInfo.damage*1), false, false); 
                    MainSceneController.current.chargeSkill(0.01f);
                }
            }
        }
    }

    /// <summary>
    /// Unlike findNearEnemies, this measures pivot to pivot from the target's position, height
    /// included.
    /// </summary>
    private List<Enemy> findEnemiesNearTarget(Enemy target, float range)
    {
        List<Enemy> lstResult = new List<Enemy>();
        Vector3 targetPos = target.transform.position;
        Enemy[] enemys = MainSceneController.current.enemyNode.GetComponentsInChildren<Enemy>();
        if (enemys != null) {
            for (int index = 0; index < enemys.Length; index++) {
                Enemy enemy = enemys[index];
                if (enemy.Equals (target))
                    continue;
                Vector3 enemyPos = enemy.transform.position;
                float distance = Vector3.Distance(targetPos, enemyPos);
                if (distance <= range)
                    lstResult.Add (enemy);
            }
        }
        return lstResult;
    }
}
