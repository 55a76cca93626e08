using UnityEngine;

/// <summary>
/// The first level of the first set, played with the hint guide.
/// </summary>
public class TutorialSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	public TutorialPuzzleCtrl puzzle;

	public void DoDataExchange()
	{
	}

	public void OnEnterScene(object param)
	{
		puzzle.onPuzzleClear = OnPuzzleClear;
		puzzle.LoadLevel(DataContainer<Data.Root>.Data.packagesets[0].packages[0].levels[0]);
		puzzle.UseHint();
	}

	public void OnLeaveScene()
	{
	}

	/// <summary>
	/// Clearing the tutorial opens the first package and its first level.
	/// </summary>
	private void OnPuzzleClear()
	{
		Data.Package package = DataContainer<Data.Root>.Data.packagesets[0].packages[0];
		package.record.isUnlockedPackage = true;
		package.SaveContext();
		package.levels[0].record.unlock = true;
		package.levels[0].SaveContext();

		Scene.ChangeTo("LevelScene");
	}
}
