/*
 * Fills an enemy's behavior tree with move, hurt, attack and die subtrees. For each phase, the
 * enemy type is mapped through a task-manager lookup to a value, and that value is turned into an
 * AITaskName member name. A resource path is built from the phase and that name, the external tree
 * is loaded from it, and the tree is assigned into the reference task named by that phase's
 * template constant. One shared instance is exposed through SharedEnemyAIManager.
 */
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class EnemyAIManager
{
	private const string moveTemplate = "MoveTemplate";
	private const string hurtTemplate = "HurtTemplate";
	private const string attackTemplate = "AttackTemplate";
	private const string dieTemplate = "DieTemplate";
	
	//ebt means externalBehaviorTree
	ExternalBehaviorTreePathBuilder ebtPathBuilder = ExternalBehaviorTreePathBuilder.SharedEBTPathBuilder ();
	AITaskManager aiTaskManager = AITaskManager.sharedManager ();
	
	private static EnemyAIManager _singleton = new EnemyAIManager ();
	
	public void buildEnemyAI (Enemy enemy)
	{
		if (null == enemy) {
			Debug.LogError ("Enemy Reference is NULL when building Enemy AI");
			return;
		}
		
		// Enemies without a BehaviorTree component are skipped without logging.
		BehaviorTree bTree = enemy.GetComponent<BehaviorTree> ();
		if (bTree != null) {
			//build  moving ai
			buildMoveAI (enemy.enemyType, bTree);
			//build  hurt ai
			buildHurtAI (enemy.enemyType, bTree);
			//build  attack ai
			buildAttackAI (enemy.enemyType, bTree);
			//build  die ai
			buildDieAI (enemy.enemyType, bTree);
		}
	}
	
	private void buildHurtAI (int enemyType, BehaviorTree behaviorTree)
	{
		string nodeTaskName = parseAIEnemyType (enemyType, aiTaskManager.getHurt);
		loadEnemyAITask (nodeTaskName, behaviorTree, TemplateNodeType.hurt, hurtTemplate);
	}
	
	private void buildMoveAI (int enemyType, BehaviorTree behaviorTree)
	{
		string nodeTaskName = parseAIEnemyType (enemyType, aiTaskManager.getMove);
		loadEnemyAITask (nodeTaskName, behaviorTree, TemplateNodeType.move, moveTemplate);
	}
	
	private void buildAttackAI (int enemyType, BehaviorTree behaviorTree)
	{
		string nodeTaskName = parseAIEnemyType (enemyType, aiTaskManager.getAttack);
		loadEnemyAITask (nodeTaskName, behaviorTree, TemplateNodeType.attack, attackTemplate);
	}
	
	private void buildDieAI (int enemyType, BehaviorTree behaviorTree)
	{
		string nodeTaskName = parseAIEnemyType (enemyType, aiTaskManager.getDie);
		loadEnemyAITask (nodeTaskName, behaviorTree, TemplateNodeType.die, dieTemplate);
	}
	
	private void loadEnemyAITask (string taskName, BehaviorTree behaviorTree, TemplateNodeType nodeType, string templateTaskStr)
	{
		string path = ebtPathBuilder.buildPath (nodeType, taskName);
		ExternalBehaviorTree newExternalBehaviorTree = Resources.Load (path) as ExternalBehaviorTree;	
		// The tree must contain a task with this template name that is a BehaviorTreeReference;
		// the loaded tree replaces slot 0 of its external behaviors.
		BehaviorTreeReference behaviorTreeReference = behaviorTree.FindTaskWithName (templateTaskStr) as BehaviorTreeReference;
		behaviorTreeReference.externalBehaviors.SetValue (newExternalBehaviorTree, 0);
	}
	
	private string parseAIEnemyType (int enemyType, Func<int,int> enemyTypeToTaskValueFunc)
	{
		int taskValue = enemyTypeToTaskValueFunc (enemyType);
		return getAITaskName (taskValue);
	}
	
	private string getAITaskName (int taskValue)
	{
		// Returns the enum member name whose value equals taskValue, or null when no member
		// matches.
		return Enum.GetName (typeof(AITaskName), taskValue);
	}
	
	public static EnemyAIManager SharedEnemyAIManager ()
	{
		return _singleton;
	}
}
