using System;
using UnityEngine;
using PriveLio;

/// <summary>
/// Plays the current level, counts the moves and records the result when it is cleared.
/// </summary>
public class PlaySceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	public TutorialPuzzleCtrl puzzle;
	public tk2dTextMesh moveCount;

	private int moves;

	public void DoDataExchange()
	{
	}

	public void OnEnterScene(object param)
	{
		InputManager.onEscape += OnMsgEscape;
		puzzle.onChangeMove = OnChangeMove;
		puzzle.onPuzzleClear = OnPuzzleClear;
		StartLevel();
	}

	public void OnLeaveScene()
	{
		InputManager.onEscape -= OnMsgEscape;
	}

	private void StartLevel()
	{
		moves = 0;
		ShowMoves();
		puzzle.LoadLevel(DataContainer<Data.Root>.Data.currentLevel);
	}

	private void OnChangeMove(int x, int y)
	{
		moves++;
		ShowMoves();
	}

	private void ShowMoves()
	{
		moveCount.text = moves.ToString();
		moveCount.Commit();
	}

	/// <summary>
	/// The last level of a package whose next package is still locked returns with "UnlockPackage".
	/// </summary>
	private void OnPuzzleClear()
	{
		Data.Root data = DataContainer<Data.Root>.Data;
		Record(data.currentLevel);
		FacebookSync.SavePackageLevelClearInfo(data.currentPackage);

		int levelIndex = Array.IndexOf(data.currentPackage.levels, data.currentLevel);
		int packageIndex = Array.IndexOf(data.currentPackageset.packages, data.currentPackage);
		bool unlockNext = levelIndex == data.currentPackage.levels.Length - 1 &&
			packageIndex + 1 < data.currentPackageset.packages.Length &&
			!data.currentPackageset.packages[packageIndex + 1].record.isUnlockedPackage;

		Scene.ChangeTo("LevelScene", unlockNext ? "UnlockPackage" : null);
	}

	/// <summary>
	/// Keeps the least moves; the stars and the crown follow from it against the solution's steps.
	/// </summary>
	private void Record(Data.Level level)
	{
		int steps = level.solution.Length;
		level.record.bestmove = Mathf.Min(level.record.bestmove, moves);
		level.record.crown = level.record.bestmove <= steps;
		if (level.record.bestmove <= steps) level.record.star = 3;
		else if (level.record.bestmove <= 2 * steps) level.record.star = 2;
		else level.record.star = 1;
		level.SaveContext();
	}

	/// <summary>
	/// The first time explains hints; then a hint restarts the level with the guide, if one is left.
	/// </summary>
	public void OnClick_hint()
	{
		if (PlayerPrefs.GetInt("HintTutorialView", 0) == 0)
		{
			Scene.ShowPopup("HintTutorialPopup");
		}
		else if (Wallet.Use("hint"))
		{
			StartLevel();
			puzzle.UseHint();
		}
		else
		{
			Scene.ShowPopup("HintPopup", "ViewVideoAd");
		}
	}

	private void OnClick_Menu()
	{
		if (DataContainer<Data.Root>.Data.options.record.sfx)
		{
			Sound.Play("button_2");
		}

		Scene.ShowPopup("MenuPopup");
	}

	private void OnMsgEscape()
	{
		if (Scene.IsPopupOpen())
		{
			Scene.ClosePopup();
		}
		else
		{
			Scene.ShowPopup("MenuPopup");
		}
	}
}
