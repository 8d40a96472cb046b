/// <summary>
/// Enums shared by the game scripts, and the notification callback.
/// </summary>
public enum kMoneyType
{
	coin,
	cube,
	diamond,
	heart
}

// Names are the folders under bundles/ that CommonUI loads prefabs from.
public enum kBundleType
{
	Effects,
	Gun,
	Others,
	Bullet,
	Character
}

public enum TemplateNodeType
{
	move,
	hurt,
	attack,
	die
}

// Names are the behaviour tree assets under Prefab/BehaviorTree/, values are the ids in AITask.csv.
public enum AITaskName
{
	MoveTowards = 101,
	Hurt = 201,
	MoveAfterHurt = 202,
	SpeedUpAfterHurt = 203,
	Attack = 301,
	Die = 401,
	CollectMoneyAfterDie = 402
}

public enum kModelId
{
	none = 0,
	bountyHunter_male,
	bountyHunter_female,
	soldier_male,
	soldier_female,
	ninja_male,
	ninja_female,
	mage_male,
	mage_female,
	angel_male,
	angel_female,
	rockStar_male,
	rockStar_female,
	knight_male,
	knight_female,
	dinosaur_male,
	dinosaur_female,
	succubus,
	werewolf
}

public delegate void NotifyEventHandler(Notification noti);
