/*
 * Maps a behavior-tree phase and a tree name to a resource path under Prefab/BehaviorTree/, with
 * one subfolder per phase. The four folder paths are composed once per instance, and one shared
 * instance is exposed.
 */
using UnityEngine;
using System;

public class ExternalBehaviorTreePathBuilder
{
	private const string externalBehaviorTreeBasePath = "Prefab/BehaviorTree/";
	private const string moveRelativePath = "Move/";
	private const string hurtRelativePath = "Hurt/";
	private const string attackRelativePath = "Attack/";
	private const string dieRelativePath = "Die/";
	
	private string movePath = string.Format ("{0}{1}", externalBehaviorTreeBasePath, moveRelativePath);
	private string hurtPath = string.Format ("{0}{1}", externalBehaviorTreeBasePath, hurtRelativePath);
	private string attackPath = string.Format ("{0}{1}", externalBehaviorTreeBasePath, attackRelativePath);
	private string diePath = string.Format ("{0}{1}", externalBehaviorTreeBasePath, dieRelativePath);
	
	private static ExternalBehaviorTreePathBuilder _singleton = new ExternalBehaviorTreePathBuilder ();
	
	public string buildPath (TemplateNodeType nodeType, string externalBehaviorTreeName)
	{
		string path = string.Empty;
		switch (nodeType) {
		case TemplateNodeType.move:
			{
				path = movePath;
				break;
			}
		case TemplateNodeType.hurt:
			{
				path = hurtPath;
				break;
			}
		case TemplateNodeType.attack:
			{
				path = attackPath;
				break;
			}
		case TemplateNodeType.die:
			{
				path = diePath;
				break;
			}
		default:
			break;
		}
		
		// Any other node type leaves path empty, logs an error and returns an empty string.
		if (string.IsNullOrEmpty (path)) {
			Debug.LogError ("Not supported Template Node Type");
			return string.Empty;
		}
		
		// Attack with the name "Fast" yields "Prefab/BehaviorTree/Attack/Fast".
		return string.Format ("{0}{1}", path, externalBehaviorTreeName);
	}
	
	public static ExternalBehaviorTreePathBuilder SharedEBTPathBuilder ()
	{
		return _singleton;
	}
}
