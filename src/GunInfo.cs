using System;
using System.Collections;

/// <summary>
/// A gun the player owns: id, unlock and upgrade levels are saved, the stats come from the Gun table.
/// </summary>
[Serializable]
public class GunInfo
{
	public enum kSpeciality
	{
		none = 0,
		instantKill = 1,
		icy = 2,
		burn = 3,
		explode = 4
	}

	public int gunId;
	public bool unlock;
	public int damageLv = 1;
	public int intervalLv = 1;
	public int shootPowerLv = 1;

	public GunInfo(int gunId)
	{
		this.gunId = gunId;
	}

	static GunManager manager {
		get { return GunManager.sharedManager(); }
	}

	public int bulletId { get { return manager.getBulletId(gunId); } }
	public int bulletGravity { get { return manager.getBulletGravity(gunId); } }
	public int bulletNumPerFire { get { return manager.getBulletNumPerFire(gunId); } }
	public int shootRange { get { return manager.getShootRange(gunId); } }
	public float aimingWide { get { return manager.getAimingWide(gunId); } }
	public float explodeRange { get { return manager.getExplodeRange(gunId); } }
	public kSpeciality speciality { get { return manager.getSpeciality(gunId); } }
	public float specialityChance { get { return manager.getSpecialityChance(gunId); } }
	public int damage { get { return manager.getDamage(gunId, damageLv); } }
	public float interval { get { return manager.getInterval(gunId, intervalLv); } }
	public int shootPower { get { return manager.getShootPower(gunId, shootPowerLv); } }

	// Flies under physics when set; otherwise it lands at once on the first ray hit.
	public bool ballistic {
		get {
			Hashtable row = manager.getGunInfo(gunId);
			return null != row && row.intForKey("ballistic", 1) != 0;
		}
	}

	public bool isExplosive()
	{
		return explodeRange > 0;
	}
}
