/*
 * Fires pooled Bullet objects from MainSceneController's bulletOrigin while firing is true, and
 * holds the skill casts. reload looks up the GunInfo for an id, builds the model and refills a
 * pool of 50 bullets under bulletCacheNode. A coroutine started in Start polls firing each frame
 * and calls fireOnce at most once per gunInfo.interval seconds, using cding as the cooldown flag.
 * Each shot takes bullets from the pool and aims them at whatever the camera centre points at, and
 * Bullet returns them through recycleBullet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gun : MonoBehaviour {

	public bool firing;
    public bool cding;
    public int gunId;
    public GunInfo gunInfo;
    public GameObject model;
    private GameObject fireEffect;
    private Animator animator;
    private const string keyActIdle = "Idle";
    private const string keyActFire = "Fire";

	/// <summary>
	/// Bullets ready to fire: getBulletFromCache removes one from the list and recycleBullet adds
	/// it back.
	/// </summary>
	[SerializeField]
	private List<Bullet> bulletCache = new List<Bullet>();

	// Use this for initialization
	void Start () {
        StartCoroutine (doFireTask ());
    }
    
    // Update is called once per frame
    void Update () {
        
    }

    public void reload(int gunId)
    {
        this.gunId = gunId;
        // Searches the player's owned gun list; an unknown id leaves gunInfo null and skips model
        // and pool setup.
        gunInfo = UserData.current.gunList.Find ((GunInfo info)=> {
            return info.gunId == gunId;
        });
        if (gunInfo != null) {
            initModel ();
            preloadBullets ();
        }
    }

    private void initModel()
    {
        if (model != null)
            Destroy(model);
        GameObject prefab = CommonUI.loadPrefabFromAssetBundle("Gun", gunId.ToString ());
        if (null == prefab)
            return;
        model = Instantiate(prefab) as GameObject;
        CommonUI.addChild(gameObject, model);
        // The model's first child, if any, becomes the muzzle effect that playFireEffect restarts.
        if (model.transform.childCount > 0) {
            fireEffect = model.transform.GetChild (0).gameObject;
        }
        animator = model.GetComponent<Animator>();
    }

	private void fireOnce()
	{
        MainSceneController sceneController = MainSceneController.current;
        // Fires bulletNumPerFire bullets per trigger, each aimed separately; an empty pool just
        // skips bullets, and the effects, animation and sound still play.
        for (int index = 0; index < gunInfo.bulletNumPerFire; index++) {   
            Bullet bullet = getBulletFromCache ();
            if (bullet != null) {
                bullet.gameObject.SetActive(true);
                // Detached from the pool node so it moves in world space.
                bullet.transform.parent = null;
                bullet.transform.position = sceneController.bulletOrigin.position;
                FirstPersonCamera camera = sceneController.gameCamera;
                Ray ray = new Ray (camera.transform.position, camera.transform.forward);
                RaycastHit hit;
                // Aim ray from the camera centre hitting only the Player and Environment layers.
                // Bullets start at bulletOrigin, not the camera, so they point from there to the
                // hit point, or to the point shootRange ahead on a miss, and meet at the crosshair
                // target.
                int layerMask = 1<<LayerMask.NameToLayer("Player") | 1<<LayerMask.NameToLayer("Environment");
                if (Physics.Raycast(ray, out hit, gunInfo.shootRange, layerMask)) {
                    Vector3 dir = hit.point - sceneController.bulletOrigin.transform.position;
                    bullet.transform.forward = dir.normalized;
                }
                else {
                    Vector3 farPos = camera.transform.position + camera.transform.forward * gunInfo.shootRange;
                    Vector3 dir = farPos - sceneController.bulletOrigin.transform.position;
                    bullet.transform.forward = dir.normalized;
                }
                bullet.shoot();
            }
        }
        playFireEffect ();
        playFireAct ();
        playFireSound ();
	}

	public void startFire()
	{
		firing = true;
	}
    
	public void stopFire()
	{
		firing = false;
	}

	/// <summary>
	/// Each shot sets cding, fires and waits interval before clearing it, so holding fire gives one
	/// shot per interval (0.2 gives five a second). The outer loop yields one frame at a time while
	/// not firing.
	/// </summary>
	private IEnumerator doFireTask()
	{
        while (true) {
            while (firing && !cding) {
                cding = true;
                fireOnce ();
                float interval = gunInfo.interval;
                yield return new WaitForSeconds (interval);
                cding = false;
            }
            yield return null;
        }
	}

    private void playFireEffect()
    {
        if (null == fireEffect)
            return;
        // Switching off and back on restarts the effect object, so a new flash shows even if the
        // last one is still active.
        fireEffect.SetActive (false);
        fireEffect.SetActive (true);
    }

    private void playFireAct()
    {
        if (animator != null) {
            animator.Play (keyActFire);
        }
    }

    private void playFireSound()
    {
        // Sound chosen by gun id: gunId 3 plays GunShoot_3.
        string assetName = string.Format ("GunShoot_{0}", gunId);
        AudioPlayer.current.playSound (assetName, 0.5f);
    }

    /* 预加载弹头 
    */
    private void preloadBullets()
    {
        GameObject node = MainSceneController.current.bulletCacheNode;
        // Bullets still in flight are pooled first, then all old bullets are destroyed and the list
        // cleared, so bullets of a previous gun never come back into this pool.
        foreach (Bullet bullet in FindObjectsOfType<Bullet>())
            recycleBullet(bullet);
        NGUITools.DestroyChildren(node.transform);
        bulletCache.Clear();
        // Fixed pool of 50; each bullet gets this gun and loads its model from gunInfo.bulletId,
        // so gunInfo must be set before this runs.
        for (int index = 0; index < 50; index++)
        {
            GameObject obj = GameObject.Instantiate (MainSceneController.current.bulletPrefab);
            obj.SetActive (false);
            CommonUI.addChild (node, obj);
            Bullet bullet = obj.GetComponent<Bullet> ();
            bullet.gun = this;
            bullet.initModel ();
            bulletCache.Add (bullet);
        }
    }

    /* 从预加载的弹头中获取可用弹头
	*/
    private Bullet getBulletFromCache()
    {
        if (bulletCache.Count > 0) {
            // Takes the front of the list; returns null when the list is empty.
            Bullet bullet = bulletCache [0];
            bulletCache.Remove (bullet);
            return bullet;
        }
        return null;
    }

    /* 用完的弹头会放回cache
	*/
    public void recycleBullet(Bullet bullet)
    {
        // The Contains check stops a bullet that hits twice before it is pooled from entering the
        // list twice. Velocities are zeroed so a reused bullet starts at rest before shoot adds
        // its impulse.
        if (!bulletCache.Contains(bullet))
        {
            bullet.GetComponent<Rigidbody>().velocity = Vector3.zero;
            bullet.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            bulletCache.Add(bullet);
            CommonUI.addChild (MainSceneController.current.bulletCacheNode, bullet.gameObject);
            bullet.gameObject.SetActive (false);
        }
    }

    /* 寻找最近敌人
    */
    private Transform findPersueTarget()
    {
        // Picks the nearest enemy with hp above zero, in view and within shootRange of
        // bulletOrigin; with <=, an equal distance later in the array replaces the earlier one.
        // Returns that enemy's head transform, or null.
        Enemy target = null;
        float bestDistance = gunInfo.shootRange;
        MainSceneController sceneController = MainSceneController.current;
        Enemy[] enemys = sceneController.enemyNode.GetComponentsInChildren<Enemy>();
        if (enemys != null) {
            for (int index = 0; index < enemys.Length; index++) {
                Enemy enemy = enemys[index];
                float distance = Vector3.Distance(sceneController.bulletOrigin.transform.position, enemy.transform.position);
                if (enemy.hp > 0 && CommonUI.isObjectInView(enemy.gameObject) && distance <= bestDistance) {
                    target = enemy;
                    bestDistance = distance;
                }
            }
        }
        if (target != null)
            return target.findEnemyHead ();
        return null;
    }

    /* 释放技能
    */
    public void castSkill()
    {
        // Casts the explosive circle skill at the player's base.
        castSkill_explosive ();
    }

    /** 龙箭技能
    */
    private void castSkill_dragonArrow()
    {
        // Line skill sent from bulletOrigin along the camera's forward direction.
        Skill_Line skill = Skill_Line.create ();
        if (skill != null) {
            skill.transform.position = MainSceneController.current.bulletOrigin.position;
            skill.transform.forward = MainSceneController.current.gameCamera.transform.forward;
            skill.damagePerFrame = 100;
            skill.range = 200;
            skill.speed = 0.2f;
            skill.cast ();
        }
    }

    /** 强袭弹幕技能  
    */
    private void castSkill_explosive()
    {
        // Circle skill centred on myBase with damage 10000 and range 30.
        Skill_Circle skill = Skill_Circle.create ();
        if (skill != null) {
            skill.transform.position = MainSceneController.current.myBase.transform.position;
            skill.damage = 10000;
            skill.range = 30;
            skill.cast ();
        }
    }

    /** 彩虹雨技能
    */
    private void castSkill_arrowRain()
    {
        // Fifty waves, 0.3 seconds apart, centred on myBase.
        Skill_Rain skill = Skill_Rain.create ();
        if (skill != null) {
            skill.transform.position = MainSceneController.current.myBase.transform.position;
            skill.damagePerWave = 1000;
            skill.range = 8;
            skill.far = 30;
            skill.waveNum = 50;
            skill.waveInterval = 0.3f;
            skill.cast ();
        }
    }

    /** 猎杀技能
    */
    private void castSkill_pursue()
    {
        // Adds a 15-second Buff with pursue set, as a child of this gun's object.
        GameObject obj = new GameObject("Buff");
        CommonUI.addChild(gameObject, obj);
        Buff buff = obj.AddComponent<Buff>();
        buff.buffName = "Persue";
        buff.pursue = true;
        buff.totalTime = 15;
        AudioPlayer.current.playSound("UltimateAutoAim", 0.5f);
    }

    /** 冻结全部敌人
    */
    private void castSkill_frozen()
    {
        GameObject prefab = CommonUI.loadPrefabFromAssetBundle("Effects", "UltimateFrozenEffect");
        if (prefab != null) {
            GameObject effect = Instantiate (prefab) as GameObject;
            Vector3 pos = MainSceneController.current.gameCamera.transform.position;
            // The effect sits under the camera at ground height, y set to 0.
            pos.y = 0;
            effect.transform.position = pos;
            Destroy (effect, 2);
        }
        AudioPlayer.current.playSound("UltimateFrozen", 0.5f);
        Enemy[] enemys = MainSceneController.current.enemyNode.GetComponentsInChildren<Enemy>();
        if (enemys != null) {
            for (int index = 0; index < enemys.Length; index++) {
                Enemy enemy = enemys [index];
                // Every enemy gets its own Frozen debuff with full slow and coma for 15 seconds;
                // while it lasts, its moveSlow of 1 also blocks Bullet's icy speciality.
                GameObject obj = new GameObject("Debuff");
                Transform enemyBody = enemy.findEnemyBody();
                obj.transform.position = enemyBody.position;
                obj.transform.parent = enemyBody;
                Debuff debuff = obj.AddComponent<Debuff>();
                debuff.debuffName = "Frozen";
                debuff.effectName = "FrozenEffect";
                debuff.target = enemy;
                debuff.moveSlow = 1;
                debuff.coma = true;
                debuff.totalTime = 15;
            }
        }
    }

    /** 恢复防御塔血量
    */
    private void castSkill_heal()
    {
        MainSceneController.current.myBase.heal (0.4f);
    }

    private void castSkill_LightingBolt()
    {
        Skill_Bolt skill = Skill_Bolt.create ();
        if (skill != null) {
            skill.transform.position = MainSceneController.current.myBase.transform.position;
            skill.damage = 10000;
            // The bolt's first range reuses the gun's shootRange, and later jumps reach 15 units.
            skill.firstRange = gunInfo.shootRange;
            skill.jumpRange = 15;
            skill.cast ();
        }
    }
}
