using System;

/// <summary>
/// A stage in the player's profile; only the id and unlock state are saved.
/// </summary>
[Serializable]
public class StageInfo
{
	public int stageId;
	public bool unlock;

	public StageInfo(int stageId)
	{
		this.stageId = stageId;
	}
}
