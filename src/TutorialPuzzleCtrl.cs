/*
 * Runs a tutorial sliding-block puzzle. LoadLevel builds one BlockBoxHandler per level entry, and
 * the static InputManager mouse events drive a grab on mouse down, a constrained drag and a snap
 * to the grid on release. Mouse down picks the block under the pointer and works out the free cell
 * range in its row and column. The drag clamps the block to that range and updates its cells, and
 * release starts MoveTo, which reports the move and, once the clear box reaches cell (1,0), plays
 * the exit tween and raises onPuzzleClear. In hint mode the step of levelData.solution at
 * hintIndex is shown with an animated arrow and a guide sprite while all other blocks lose their
 * colliders, and a release that lands the hint block on the step's target cell advances to the
 * next step. currentBlock, the permission range and the click offset are shared by the handlers
 * and are only meaningful between a mouse down and the release that follows it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using PriveLio.Diagnostics;

public class TutorialPuzzleCtrl : MonoBehaviour
{
	#region Class

	/// <summary>
	/// Snapshot taken on each mouse down that grabs a block: the block, its first cell and the hint
	/// index at that moment. MoveTo peeks at the newest entry to tell whether the block came back
	/// to the cell it started from.
	/// </summary>
	public class History
	{
		public enum eMoveType
		{
			UpDown,
			LeftRight
		}
		
		public BlockBoxHandler block;
		public Point point;
		public eMoveType moveType;
		public int hindex;

		public History()
		{
		}
	}

	#endregion

	#region Action

	/// <summary>
	/// Raised from CallOnClear once the clear box's exit tween completes.
	/// </summary>
	public System.Action onPuzzleClear = null;
	/// <summary>
	/// Raised by MoveTo with the released block's first cell (x, y), either when the puzzle is
	/// cleared or when the block ends on a different first cell than at mouse down.
	/// </summary>
	public System.Action<int, int> onChangeMove = null;

	#endregion

	#region Variables

	/// <summary>
	/// Camera used for hit tests and to turn pointer positions into world points; all input is
	/// ignored while it is null or disabled.
	/// </summary>
	public Camera viewCamera;

	/// <summary>
	/// Index of the current step in levelData.solution; MoveFinish advances it when the hint block
	/// reaches its target cell.
	/// </summary>
	private int hintIndex = 0;
	/// <summary>
	/// Set by OnMouseDrag when the clear box reaches cell (1,0); after that, mouse down and drag
	/// are ignored.
	/// </summary>
	public bool isClear      = false;

	public tk2dSprite hintGuide;
	
	/// <summary>
	/// Block grabbed by the current mouse down; MoveTo resets it to null when the release is
	/// processed.
	/// </summary>
	public BlockBoxHandler     currentBlock      = null;
	/// <summary>
	/// Block the current hint step asks the player to move; its moveType overrides the drag axis in
	/// hint mode.
	/// </summary>
	public BlockBoxHandler     hintBlock        = null;
	private Data.Level           levelData             = null;
	
	/// <summary>
	/// Block local position times this transform's scale, minus the pointer's world point at mouse
	/// down. Vector3.zero means no grab is in progress, and OnMouseDrag returns on it.
	/// </summary>
	private Vector3 currentClickPosition = Vector3.zero;
	/// <summary>
	/// Block position at mouse down, used to measure how far the drag has moved it.
	/// </summary>
	private Vector3 currentBlockStartPosition = Vector3.zero;
	/// <summary>
	/// True once the drag has locked onto one axis; the lock drops again when the block returns to
	/// within 0.02 of its start on both axes.
	/// </summary>
	private bool isMoveBlock = false;
	
	/// <summary>
	/// Inclusive cell range the grabbed block may occupy along its row (LR) and column (UD), set on
	/// mouse down. OnMouseDown uses 0 and width - 1 or height - 1 on any side where no other block
	/// limits it.
	/// </summary>
	private int firstPermissionPointLR = -1;
	private int firstPermissionPointUD = -1;
	private int secondPermissionPointLR = 999;
	private int secondPermissionPointUD = 999;

	/// <summary>
	/// InitData turns this off on every LoadLevel; UseHint turns it back on.
	/// </summary>
	public bool isHintMode = true;
	
	/// <summary>
	/// One handler per generated block, in level order, so index 0 holds the block from the first
	/// level entry, the clear box that OnClear animates.
	/// </summary>
	private List<BlockBoxHandler> blockWidgets = new List<BlockBoxHandler>();
	/// <summary>
	/// Grows by one on every grab; it is only read through Count and Peek, in MoveTo.
	/// </summary>
	private Stack<History> moveHistory = new Stack<History>();

	/// <summary>
	/// Looping arrow animation built by MoveDirection; MoveFinish clears it when a hint step is
	/// completed.
	/// </summary>
	private Holoville.HOTween.Sequence directionMoveObj;
	/// <summary>
	/// Grid-space position of the current step's target cell, compared with the hint block's cell
	/// in MoveFinish.
	/// </summary>
	private Vector3 hintPosition = Vector3.zero;

	#endregion



	#region Message

	/// <summary>
	/// Determines whether this instance is current block occupied.
	/// </summary>
	/// <returns><c>true</c> if this instance is current block occupied; otherwise, <c>false</c>.</returns>
	public bool isCurrentBlockOccupied()
	{
		return (currentBlock != null);
	}

	void Update()
	{
	}

	void OnEnable()
	{
		// The InputManager events are static, so the handlers are attached only while this
		// component is enabled and removed in OnDisable; a disabled or destroyed controller then
		// no longer reacts to input.
		InputManager.onMouseDown += OnMouseDown;
		InputManager.onMouseDrag += OnMouseDrag;
		InputManager.onMouseUp += OnMouseUp;
	}

	void OnDisable()
	{
		InputManager.onMouseDown -= OnMouseDown;
		InputManager.onMouseDrag -= OnMouseDrag;
		InputManager.onMouseUp -= OnMouseUp;
	}

	#endregion

	#region Puzzle
	/// <summary>
	/// Resets per-level state. LoadLevel calls this before GenerateBlock, so Coordinate already
	/// holds this level's width and height when cell indices are converted to points.
	/// </summary>
	private void InitData()
	{
		isClear   = false;

		isHintMode = false;

		hintGuide.gameObject.SetActive(false);
		Coordinate.width = levelData.width;
		Coordinate.height = levelData.height;
		
		hintIndex = 0;
	}

	public void LoadLevel(Data.Level _level)
	{
		Debugger.Assert(_level != null);

		levelData = _level;
		
		InitData();

		GenerateBlock();
	}

	private void GenerateBlock()
	{
		// Blocks from a previous level are destroyed first, so LoadLevel can be called repeatedly.
		foreach (BlockBoxHandler m in blockWidgets)
		{
			Destroy(m.gameObject);
		}
		blockWidgets.Clear();
		for (int i=0;i<levelData.level.Length;i++)
		{
			// Generation stops at the first null or empty entry; entries after it are not built.
			if (levelData.level[i] == null || levelData.level[i].Length <= 0) break;
			
			BlockBoxHandler b = Widget.Create<BlockBoxHandler>();

			b.transform.parent = gameObject.transform;

			// Each entry lists the block's cells as grid indices; they become Points, and the
			// first one fixes the block's position.
			Point[] p = new Point[levelData.level[i].Length];
			for (int j=0;j<levelData.level[i].Length;j++)
			{
				p[j] = Coordinate.IndexToPuzzle(levelData.level[i][j]);
			}

			Vector3 pos = Coordinate.PuzzleToWorld(p[0].x, p[0].y);
			// Blocks use z = -10 throughout; MoveTo and the clear snap restore the same depth.
			pos.z = -10;
			
			b.transform.localPosition = pos;
			b.transform.localScale = Vector3.one;
			// Names are unique per index; the hint code compares names to tell the hint block from
			// the others.
			b.name = "BlockBox" + i;

			// Only the first entry, or an entry equal to it under ==, becomes the clear box whose
			// arrival at cell (1,0) wins the puzzle.
			bool isClearBox = levelData.level[i] == levelData.level[0];
			
			b.SetData(viewCamera, p, isClearBox);
			blockWidgets.Add(b);
		}
	}
	
	/// <summary>
	/// Starts a grab: picks the block under the pointer, records the grab offset, computes the free
	/// cell range and pushes a History entry. Blocks whose colliders the hint code disabled cannot
	/// be picked.
	/// </summary>
	private void OnMouseDown(Vector3 mousePosition)
	{
		if (null == viewCamera || !viewCamera.enabled) return;
		if (Scene.IsCurtain()) return;
		if (Scene.IsBlocked) return;
		if (isClear) return;
		
		// The axis lock from any earlier drag is dropped.
		isMoveBlock = false;
		
		Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);
		
		// List.Find returns the first match in list order; collider.Raycast tests only that
		// block's collider, up to 1000 units.
		currentBlock = blockWidgets.Find((BlockBoxHandler param) =>
			{
				if (null == param.collider) return false;
				RaycastHit rayHit;
				return param.collider.Raycast(ray, out rayHit, 1000f);
			}
		);
		
		if (currentBlock == null) 
		{
			return;
		}
		
		currentBlockStartPosition = currentBlock.transform.localPosition;
		
		// OnMouseDrag adds this offset back to the pointer point and divides by the scale, so the
		// block keeps its grab point under the pointer.
		Vector3 point = viewCamera.ScreenToWorldPoint(mousePosition);
		currentClickPosition.x = ((currentBlock.transform.localPosition.x * transform.localScale.x) - point.x);
		currentClickPosition.y = ((currentBlock.transform.localPosition.y * transform.localScale.y) - point.y);
		
		// p1x/p1y track the largest blocking coordinate below the block and p2x/p2y the smallest
		// above it, over every row and column the block occupies; -1 and 999 mean nothing blocks
		// that side.
		int p1x = -1;
		int p2x = 999;
		int p1y = -1;
		int p2y = 999;
		
		// Example: the block covers (2,1) and (3,1), and other blocks have cells at (0,1) and
		// (5,1). Then p1x = 0 and p2x = 5, so the LR range becomes 1..4.
		for (int i = 0; i < blockWidgets.Count; i++)
		{
			for (int j = 0; j < blockWidgets[i].currentPoint.Length; j++)
			{
				if (currentBlock == blockWidgets[i]) continue;
				
				for (int k = 0; k < currentBlock.currentPoint.Length; k++)
				{
					if (currentBlock.currentPoint[k].y == blockWidgets[i].currentPoint[j].y)
					{
						if ((p1x < blockWidgets[i].currentPoint[j].x) && 
						    (blockWidgets[i].currentPoint[j].x < currentBlock.currentPoint[k].x))
						{
							p1x = blockWidgets[i].currentPoint[j].x;
						}
						if ((p2x > blockWidgets[i].currentPoint[j].x) && 
						    (blockWidgets[i].currentPoint[j].x > currentBlock.currentPoint[k].x))
						{
							p2x = blockWidgets[i].currentPoint[j].x;
						}
					}
					
					if (currentBlock.currentPoint[k].x == blockWidgets[i].currentPoint[j].x)
					{
						if ((p1y < blockWidgets[i].currentPoint[j].y) && 
						    (blockWidgets[i].currentPoint[j].y < currentBlock.currentPoint[k].y))
						{
							p1y = blockWidgets[i].currentPoint[j].y;
						}
						if ((p2y > blockWidgets[i].currentPoint[j].y) && 
						    (blockWidgets[i].currentPoint[j].y > currentBlock.currentPoint[k].y))
						{
							p2y = blockWidgets[i].currentPoint[j].y;
						}
					}
				}
			}
		}
		
		// Blockers become the inclusive free range next to them; an open side extends to the board
		// edge.
		firstPermissionPointLR = (p1x == -1)	? 0	: p1x + 1;
		secondPermissionPointLR = (p2x == 999)	? levelData.width - 1 : p2x - 1;
		
		firstPermissionPointUD = (p1y == -1)	? 0	: p1y + 1;
		secondPermissionPointUD = (p2y == 999)	? levelData.height - 1 : p2y - 1;
		
		// Pushed before any drag, so the entry holds the block's first cell at the moment of the
		// grab.
		History h = new History();
		h.block = currentBlock;
		h.point = currentBlock.currentPoint[0];
		h.hindex = hintIndex;
		moveHistory.Push(h);
	}
	
	/// <summary>
	/// Moves the grabbed block with the pointer: chooses or forces an axis, clamps the block to the
	/// free range from OnMouseDown, updates its cells and flags a clear when the clear box reaches
	/// cell (1,0).
	/// </summary>
	private void OnMouseDrag(Vector3 mousePosition)
	{
		if (null == viewCamera || !viewCamera.enabled) return;
		if (Scene.IsCurtain()) return;
		if (Scene.IsBlocked) return;
		if (isClear) return;
		
		if (currentBlock == null) 
		{
			return;
		}
		
		// In hint mode a drag does nothing until a hint block has been found.
		if (isHintMode)
		{
			if (hintBlock == null) return;
		}
		
		// Zero means MoveTo has already ended this grab.
		if (currentClickPosition == Vector3.zero) return;
		
		Vector3 _currentpos = currentBlock.transform.localPosition;
		// Distance the block has moved from its start position, per axis, in local units.
		float currentX = Mathf.Abs(_currentpos.x - currentBlockStartPosition.x);
		float currentY = Mathf.Abs(_currentpos.y - currentBlockStartPosition.y);
		Vector3 point = viewCamera.ScreenToWorldPoint(mousePosition);
		
		// Back within 0.02 on both axes, the axis lock is released, so the player can pick a new
		// direction after returning the block to its start.
		if (currentX <= 0.02 && currentY <= 0.02) isMoveBlock = false;
		
		if (isHintMode)
		{
			// In hint mode the axis is always the one of the current solution step, and
			// isMoveBlock stays false, so the rectangle clamp further down applies.
			currentBlock.moveType = hintBlock.moveType;
		}
		else
		{
			// The first frame past 0.02 on either axis locks the axis with the larger
			// displacement; moving 0.3 in x and 0.05 in y gives LeftRight.
			if (currentX > 0.02 || currentY > 0.02)
			{
				if (isMoveBlock == false)
				{
					isMoveBlock = true;
					if (currentX > currentY)
					{
						currentBlock.moveType = BlockBoxHandler.eMoveType.LeftRight;
					}
					else
					{
						currentBlock.moveType = BlockBoxHandler.eMoveType.UpDown;
					}
				}
			}
			
			// Until the axis is locked, it follows whichever displacement is larger on each frame.
			if (isMoveBlock == false)
			{
				if (currentX > currentY)
				{
					currentBlock.moveType = BlockBoxHandler.eMoveType.LeftRight;
				}
				else
				{
					currentBlock.moveType = BlockBoxHandler.eMoveType.UpDown;
				}
			}
		}
		
		point.z = -10;
		
		// Pointer world point plus grab offset, divided by this transform's scale, gives the
		// target local position. With a fixed axis the other coordinate stays at the block's
		// current position; without a lock both coordinates follow the pointer.
		if (isHintMode)
		{
			if (hintBlock.moveType == BlockBoxHandler.eMoveType.LeftRight)
			{
				point.x = (point.x + currentClickPosition.x) / gameObject.transform.localScale.x;
				point.y = currentBlock.transform.localPosition.y;
			}
			else
			{
				point.y = (point.y + currentClickPosition.y) / gameObject.transform.localScale.y;
				point.x = currentBlock.transform.localPosition.x;
			}
		}
		else if (isMoveBlock)
		{
			if (currentBlock.moveType == BlockBoxHandler.eMoveType.LeftRight)
			{
				point.x = (point.x + currentClickPosition.x) / gameObject.transform.localScale.x;
				point.y = currentBlock.transform.localPosition.y;
			}
			else
			{
				point.y = (point.y + currentClickPosition.y) / gameObject.transform.localScale.y;
				point.x = currentBlock.transform.localPosition.x;
			}
		}
		else
		{
			point.x = (point.x + currentClickPosition.x) / gameObject.transform.localScale.x;
			point.y = (point.y + currentClickPosition.y) / gameObject.transform.localScale.y;
		}

		// Block extent in cells, inferred from the cell count: 1 cell is 1x1, 4 cells are 2x2,
		// otherwise a line that is vertical when its first two cells share x. Example: cells
		// (2,1), (2,2), (2,3) give width 1 and height 3.
		int currentBlockWidth = 1;
		int currentBlockHeight = 1;
		
		if (currentBlock.currentPoint.Length == 1)
		{
			currentBlockWidth = currentBlock.currentPoint.Length;
			currentBlockHeight = currentBlock.currentPoint.Length;
		}
		else if (currentBlock.currentPoint.Length == 4)
		{
			currentBlockWidth = currentBlock.currentPoint.Length / 2;
			currentBlockHeight = currentBlock.currentPoint.Length / 2;
		}
		else if (currentBlock.currentPoint[0].x == currentBlock.currentPoint[1].x)
		{
			currentBlockWidth = 1;
			currentBlockHeight = currentBlock.currentPoint.Length;
		}
		else
		{
			currentBlockWidth = currentBlock.currentPoint.Length;
			currentBlockHeight = 1;
		}
		
		// The lower bound is the first free cell; the upper bound is the last free cell minus the
		// extent plus one, so the far edge stays inside the range. Example: LR range 1..4 with
		// width 2 clamps x between cells 1 and 3.
		if (isMoveBlock)
		{
			if (currentBlock.moveType == BlockBoxHandler.eMoveType.LeftRight)
			{
				// A locked axis also resets the cross coordinate to where the block started.
				point.y = currentBlockStartPosition.y;
				
				if (point.x < Coordinate.PuzzleToWorld(new Point(firstPermissionPointLR, 0)).x) 
				{
					point.x = Coordinate.PuzzleToWorld(new Point(firstPermissionPointLR, 0)).x;
				}
				if (point.x > Coordinate.PuzzleToWorld(new Point(secondPermissionPointLR - currentBlockWidth + 1, 0)).x)
				{
					point.x = Coordinate.PuzzleToWorld(new Point(secondPermissionPointLR - currentBlockWidth + 1, 0)).x;
				}
			}
			
			if (currentBlock.moveType == BlockBoxHandler.eMoveType.UpDown)
			{
				point.x = currentBlockStartPosition.x;
				
				if (point.y < Coordinate.PuzzleToWorld(new Point(0, firstPermissionPointUD)).y)
				{
					point.y = Coordinate.PuzzleToWorld(new Point(0, firstPermissionPointUD)).y;
				}
				
				if (point.y > Coordinate.PuzzleToWorld(new Point(0, secondPermissionPointUD - currentBlockHeight + 1)).y)
				{
					point.y = Coordinate.PuzzleToWorld(new Point(0, secondPermissionPointUD - currentBlockHeight + 1)).y;
				}
			}
		}
		else
		{
			// Without a lock both coordinates are clamped to the rectangle formed by the row and
			// column ranges.
			if (point.x < Coordinate.PuzzleToWorld(new Point(firstPermissionPointLR, 0)).x)
			{
				point.x = Coordinate.PuzzleToWorld(new Point(firstPermissionPointLR, 0)).x;
				
			}
			if (point.x > Coordinate.PuzzleToWorld(new Point(secondPermissionPointLR - currentBlockWidth +1, 0)).x)
			{
				point.x = Coordinate.PuzzleToWorld(new Point(secondPermissionPointLR - currentBlockWidth +1, 0)).x;
			}
			if (point.y < Coordinate.PuzzleToWorld(new Point(0, firstPermissionPointUD)).y)
			{
				point.y = Coordinate.PuzzleToWorld(new Point(0, firstPermissionPointUD)).y;
				
			}
			
			if (point.y > Coordinate.PuzzleToWorld(new Point(0, secondPermissionPointUD - currentBlockHeight + 1)).y)
			{
				point.y = Coordinate.PuzzleToWorld(new Point(0, secondPermissionPointUD - currentBlockHeight + 1)).y;
			}
		}
		
		// The cells follow the unsnapped drag position, and the block is drawn at that exact
		// point; MoveFinish snaps it to its first cell on release.
		currentBlock.SetCurrentPoint(Coordinate.WorldToPuzzle(point));
		currentBlock.transform.localPosition = point;
		
		// The winning condition is the clear box's first cell at (1,0). The block is snapped there
		// at once, and in hint mode the hint arrow is hidden.
		if (currentBlock.isClearBox && currentBlock.currentPoint[0].x == 1 && currentBlock.currentPoint[0].y == 0)
		{
			isClear = true;
			
			point = Coordinate.PuzzleToWorld(currentBlock.currentPoint[0]);
			point.z = -10;
			currentBlock.transform.localPosition = point;
			
			
			if (isHintMode)
			{
				hintBlock.direction.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Completes a release: puts the block at the snapped position, reports the move and ends the
	/// grab. StartCoroutine runs this body up to its yield before returning, so currentBlock is
	/// already null when MoveFinish continues.
	/// </summary>
	private IEnumerator MoveTo(GameObject go, Vector3 from, Vector3 to)
	{
		go.transform.localPosition = to;
		
		// On a clear, the move-out sound plays when sound effects are on, the final cell is
		// reported and OnClear starts the exit tween.
		if (isClear)
		{
			if (DataContainer<Data.Root>.Data.options.record.sfx)
			{
				Sound.Play("move_out");
			}
			if (onChangeMove != null) onChangeMove(currentBlock.currentPoint[0].x, currentBlock.currentPoint[0].y);
			OnClear();
		}
		else if (moveHistory.Count > 0 && currentBlock.currentPoint != null && currentBlock.currentPoint[0] == moveHistory.Peek().point)
		{
			
		}
		else
		{
			// Reached only when the first cell differs from the one recorded at mouse down; a
			// block dropped back on its start cell gets no sound and no onChangeMove.
			if (DataContainer<Data.Root>.Data.options.record.sfx)
			{
				Sound.Play("block_move");
			}
			if (onChangeMove != null) onChangeMove(currentBlock.currentPoint[0].x, currentBlock.currentPoint[0].y);
		}
		
		// Ends the grab; until the next mouse down, OnMouseDrag stops at the zero offset and
		// OnMouseUp at the null block.
		currentBlock = null;
		currentClickPosition = Vector3.zero;

		yield return null;
	}
	
	/// <summary>
	/// Unlike mouse down and drag, release does not check isClear, so the release after the winning
	/// drag still reaches MoveFinish and the clear sequence. In hint mode with no hint block, the
	/// release is ignored and currentBlock stays set.
	/// </summary>
	private void OnMouseUp(Vector3 mousePosition)
	{
		if (null == viewCamera || !viewCamera.enabled) return;
		if (Scene.IsCurtain()) return;
		if (Scene.IsBlocked) return;

		if (currentBlock == null) 
		{
			return;
		}
		
		if (isHintMode)
		{
			if (hintBlock == null) return;
		}

		MoveFinish ();
	}

	#endregion



	#region hint

	/// <summary>
	/// Turns on hint mode and shows the guide; Invoke calls NextHint by its name after 0.1 s, so
	/// renaming NextHint breaks this call.
	/// </summary>
	public void UseHint()
	{
		isHintMode = true;
		
		hintGuide.gameObject.SetActive(true);

		Invoke("NextHint", 0.1f);
	}

	/// <summary>
	/// Shows the current solution step for a block supplied by the caller instead of one found by
	/// raycast, then lays out the arrow, guide and colliders the way NextHint does.
	/// </summary>
	public void SetCurrentHintBlock(BlockBoxHandler _hintBlock)
	{
		// Nothing happens once hintIndex has passed the last solution step.
		if (levelData.solution.Length <= hintIndex) return;
		
		// All colliders are re-enabled and all arrows hidden before the new step is laid out.
		for (int j=0;j<blockWidgets.Count;j++)
		{
			blockWidgets[j].GetComponent<BoxCollider>().enabled = true;
			blockWidgets[j].direction.gameObject.SetActive(false);
		}
		
		// A step holds the block's cell (x, y) and a code whose first two decimal digits are the
		// direction (1..4) and the number of cells to move, so the code needs at least two digits.
		// Example: code 23 gives direction 2 and a move of 3.
		int cx = levelData.solution[hintIndex][0];
		int cy = levelData.solution[hintIndex][1];
		string dn = levelData.solution[hintIndex][2].ToString();
		int directionNumber = int.Parse(dn.Substring(0, 1));
		int moveNumber = int.Parse(dn.Substring(1, 1));
		
		Vector3 pos = Coordinate.PuzzleToWorld(cx, cy);
		Vector3 worldPoint = gameObject.transform.TransformPoint(pos);
		worldPoint += new Vector3(1.0f, 1.0f, -10);

		hintBlock = _hintBlock;
		
		hintBlock.direction.gameObject.SetActive(true);
		hintBlock.SetDirectionImage(directionNumber);
		
		// Guide sprite and arrow offset are chosen by the block's sprite name; a name outside the
		// four colours keeps the previous guide sprite and arrow position.
		string blockType = hintBlock.GetComponent<tk2dSprite>().spriteName;
		if (blockType.Equals("block_red"))
		{
			hintGuide.SetSprite("block_red_guide");
			
			if (directionNumber == 1)	hintBlock.direction.transform.localPosition = new Vector3(3.17f, 4.04f, -1);
			else if (directionNumber == 2)	hintBlock.direction.transform.localPosition = new Vector3(1.95f, 0.97f, -1);
			else if (directionNumber == 3)	hintBlock.direction.transform.localPosition = new Vector3(0.92f, 3.12f, -1);
			else if (directionNumber == 4)	hintBlock.direction.transform.localPosition = new Vector3(4.04f, 2.05f, -1);
		}
		else if (blockType.Equals("block_green"))
		{
			hintGuide.SetSprite("block_green_guide");
			
			if (directionNumber == 1)	hintBlock.direction.transform.localPosition = new Vector3(1.86f, 1.51f, -1);
			else if (directionNumber == 2)	hintBlock.direction.transform.localPosition = new Vector3(0.69f, 0.98f, -1);
			else if (directionNumber == 3)	hintBlock.direction.transform.localPosition = new Vector3(0.89f, 1.8f, -1);
			else if (directionNumber == 4)	hintBlock.direction.transform.localPosition = new Vector3(1.62f, 0.68f, -1);
		}
		else if (blockType.Equals("block_yellow"))
		{
			hintGuide.SetSprite("block_yellow_guide");
			
			if (directionNumber == 1)	hintBlock.direction.transform.localPosition = new Vector3(3.15f, 1.56f, -1);
			else if (directionNumber == 2)	hintBlock.direction.transform.localPosition = new Vector3(1.93f, 0.93f, -1);
			else if (directionNumber == 3)	hintBlock.direction.transform.localPosition = new Vector3(0.96f, 1.85f, -1);
			else if (directionNumber == 4)	hintBlock.direction.transform.localPosition = new Vector3(4.03f, 0.68f, -1);
		}
		else if (blockType.Equals("block_blue"))
		{
			hintGuide.SetSprite("block_blue_guide");

			if (directionNumber == 1)       hintBlock.direction.transform.localPosition = new Vector3(1.85f, 4.23f, -1);
			else if (directionNumber == 2)  hintBlock.direction.transform.localPosition = new Vector3(0.68f, 1.01f, -1);
			else if (directionNumber == 3)  hintBlock.direction.transform.localPosition = new Vector3(0.98f, 3.2f, -1);
			else if (directionNumber == 4)  hintBlock.direction.transform.localPosition = new Vector3(1.61f, 1.93f, -1);
		}
		
		// Directions 1 and 2 move along y (increasing and decreasing), 3 and 4 along x (decreasing
		// and increasing); the target cell is the step's cell shifted by the move count.
		int guideX = 0;
		int guideY = 0;
		int hintX = 0;
		int hintY = 0;
		
		if (directionNumber == 1)
		{
			hintBlock.moveType = BlockBoxHandler.eMoveType.UpDown;
			
			guideX = cx;
			
			// Red and blue blocks put the guide one row lower than green and yellow blocks.
			// Example: a red block at (2,3) with code 12 gives guideY = 3 + 2 - 1 = 4.
			if (blockType.Equals("block_red") || blockType.Equals("block_blue"))
			{
				guideY = cy + moveNumber - 1;
			}
			else
			{
				guideY = cy + moveNumber;
			}
			
			hintX = cx;
			hintY = guideY;
		}
		else if (directionNumber == 2)
		{
			hintBlock.moveType = BlockBoxHandler.eMoveType.UpDown;
			
			guideX = cx;

			// Example: a blue block at (2,5) with code 22 gives guideY = 5 - 2 - 1 = 2.
			if (blockType.Equals("block_red") || blockType.Equals("block_blue"))
			{
				guideY = cy - moveNumber - 1;
			}
			else
			{
				guideY = cy - moveNumber;
			}
			
			hintX = cx;
			hintY = guideY;
		}
		else if (directionNumber == 3)
		{
			hintBlock.moveType = BlockBoxHandler.eMoveType.LeftRight;
			
			guideX = cx - moveNumber;
			
			if (blockType.Equals("block_red") || blockType.Equals("block_blue"))
			{
				guideY = cy - 1;
			}
			else
			{
				guideY = cy;
			}
			
			hintX = cx - moveNumber;
			hintY = guideY;
		}
		else if (directionNumber == 4)
		{
			hintBlock.moveType = BlockBoxHandler.eMoveType.LeftRight;
			
			guideX = cx + moveNumber;

			if (blockType.Equals("block_red") || blockType.Equals("block_blue"))
			{
				guideY = cy - 1;
			}
			else
			{
				guideY = cy;
			}
			
			hintX = cx + moveNumber;
			hintY = guideY;
		}
		
		// Starts the looping arrow animation; the arrow position set above is its resting point.
		MoveDirection(directionNumber);
		
		// hintPosition is the cell MoveFinish waits for; the guide shows the same cell at z = -5.
		hintPosition = Coordinate.PuzzleToWorld(hintX, hintY);
		Vector3 guidePosition = Coordinate.PuzzleToWorld(guideX, guideY);
		guidePosition.z = -5;
		hintGuide.transform.localPosition = guidePosition;
		
		// Only the hint block keeps its collider, so OnMouseDown can grab nothing else.
		for (int i = 0; i < blockWidgets.Count; i++)
		{
			if (hintBlock.name.Equals(blockWidgets[i].name)) continue;
			
			blockWidgets[i].GetComponent<BoxCollider>().enabled = false;
		}
	}

	/// <summary>
	/// Shows the solution step at hintIndex: finds the block at the step's cell, points its arrow,
	/// places the guide and locks out every other block. UseHint and MoveFinish call it.
	/// </summary>
	public void NextHint()
	{
		if (levelData.solution.Length <= hintIndex) return;
		
		for (int j=0;j<blockWidgets.Count;j++)
		{
			blockWidgets[j].GetComponent<BoxCollider>().enabled = true;
			blockWidgets[j].direction.gameObject.SetActive(false);
		}
		
		int cx = levelData.solution[hintIndex][0];
		int cy = levelData.solution[hintIndex][1];
		string dn = levelData.solution[hintIndex][2].ToString();
		int directionNumber = int.Parse(dn.Substring(0, 1));
		int moveNumber = int.Parse(dn.Substring(1, 1));
		
		Vector3 pos = Coordinate.PuzzleToWorld(cx, cy);
		Vector3 worldPoint = gameObject.transform.TransformPoint(pos);
		worldPoint += new Vector3(1.3f, 1.0f, -10);
		// Finds the block to move by casting a ray into the grid from a point just inside the
		// step's cell. If nothing is hit, the previous hintBlock is kept; after a finished step MoveFinish
		// has cleared it, and no new hint is shown.
		Ray ray = new Ray(worldPoint, Vector3.forward);
		
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit))
		{
			hintBlock = hit.collider.GetComponent<BlockBoxHandler>();
		}
		// On this return all colliders stay enabled and all arrows hidden, as left by the loop
		// above.
		if (hintBlock == null) return;
		
		hintBlock.direction.gameObject.SetActive(true);
		hintBlock.SetDirectionImage(directionNumber);
		
		string blockType = hintBlock.GetComponent<tk2dSprite>().spriteName;
		if (blockType.Equals("block_red"))
		{
			hintGuide.SetSprite("block_red_guide");
			
			if (directionNumber == 1)	hintBlock.direction.transform.localPosition = new Vector3(3.17f, 4.04f, -1);
			else if (directionNumber == 2)	hintBlock.direction.transform.localPosition = new Vector3(1.95f, 0.97f, -1);
			else if (directionNumber == 3)	hintBlock.direction.transform.localPosition = new Vector3(0.92f, 3.12f, -1);
			else if (directionNumber == 4)	hintBlock.direction.transform.localPosition = new Vector3(4.04f, 2.05f, -1);
		}
		else if (blockType.Equals("block_green"))
		{
			hintGuide.SetSprite("block_green_guide");
			
			if (directionNumber == 1)	hintBlock.direction.transform.localPosition = new Vector3(1.86f, 1.51f, -1);
			else if (directionNumber == 2)	hintBlock.direction.transform.localPosition = new Vector3(0.69f, 0.98f, -1);
			else if (directionNumber == 3)	hintBlock.direction.transform.localPosition = new Vector3(0.89f, 1.8f, -1);
			else if (directionNumber == 4)	hintBlock.direction.transform.localPosition = new Vector3(1.62f, 0.68f, -1);
		}
		else if (blockType.Equals("block_yellow"))
		{
			hintGuide.SetSprite("block_yellow_guide");
			
			if (directionNumber == 1)	hintBlock.direction.transform.localPosition = new Vector3(3.15f, 1.56f, -1);
			else if (directionNumber == 2)	hintBlock.direction.transform.localPosition = new Vector3(1.93f, 0.93f, -1);
			else if (directionNumber == 3)	hintBlock.direction.transform.localPosition = new Vector3(0.96f, 1.85f, -1);
			else if (directionNumber == 4)	hintBlock.direction.transform.localPosition = new Vector3(4.03f, 0.68f, -1);
		}
		else if (blockType.Equals("block_blue"))
		{
			hintGuide.SetSprite("block_blue_guide");
			
			if (directionNumber == 1)       hintBlock.direction.transform.localPosition = new Vector3(1.85f, 4.23f, -1);
			else if (directionNumber == 2)  hintBlock.direction.transform.localPosition = new Vector3(0.68f, 1.01f, -1);
			else if (directionNumber == 3)  hintBlock.direction.transform.localPosition = new Vector3(0.98f, 3.2f, -1);
			else if (directionNumber == 4)  hintBlock.direction.transform.localPosition = new Vector3(1.61f, 1.93f, -1);
		}
		
		// Example: a green block at (2,3) with code 42 moves LeftRight, and its guide and target
		// cell are (4,3); a red or blue block would get (4,2).
		int guideX = 0;
		int guideY = 0;
		int hintX = 0;
		int hintY = 0;
		
		if (directionNumber == 1)
		{
			hintBlock.moveType = BlockBoxHandler.eMoveType.UpDown;
			
			guideX = cx;
			
			if (blockType.Equals("block_red") || blockType.Equals("block_blue"))
			{
				guideY = cy + moveNumber - 1;
			}
			else
			{
				guideY = cy + moveNumber;
			}
			
			hintX = cx;
			hintY = guideY;
		}
		else if (directionNumber == 2)
		{
			hintBlock.moveType = BlockBoxHandler.eMoveType.UpDown;
			
			guideX = cx;
			
			if (blockType.Equals("block_red") || blockType.Equals("block_blue"))
			{
				guideY = cy - moveNumber - 1;
			}
			else
			{
				guideY = cy - moveNumber;
			}
			
			hintX = cx;
			hintY = guideY;
		}
		else if (directionNumber == 3)
		{
			hintBlock.moveType = BlockBoxHandler.eMoveType.LeftRight;
			
			guideX = cx - moveNumber;
			
			if (blockType.Equals("block_red") || blockType.Equals("block_blue"))
			{
				guideY = cy - 1;
			}
			else
			{
				guideY = cy;
			}
			
			hintX = cx - moveNumber;
			hintY = guideY;
		}
		else if (directionNumber == 4)
		{
			hintBlock.moveType = BlockBoxHandler.eMoveType.LeftRight;
			
			guideX = cx + moveNumber;
			
			if (blockType.Equals("block_red") || blockType.Equals("block_blue"))
			{
				guideY = cy - 1;
			}
			else
			{
				guideY = cy;
			}
			
			hintX = cx + moveNumber;
			hintY = guideY;
		}
		
		MoveDirection(directionNumber);
		
		hintPosition = Coordinate.PuzzleToWorld(hintX, hintY);
		Vector3 guidePosition = Coordinate.PuzzleToWorld(guideX, guideY);
		guidePosition.z = -5;
		hintGuide.transform.localPosition = guidePosition;
		
		for (int i = 0; i < blockWidgets.Count; i++)
		{
			if (hintBlock.name.Equals(blockWidgets[i].name)) continue;
			
			blockWidgets[i].GetComponent<BoxCollider>().enabled = false;
		}
	}

	/// <summary>
	/// Called on release: snaps the grabbed block to its first cell via MoveTo and, in hint mode,
	/// checks whether the hint block now sits on the step's target cell.
	/// </summary>
	private void MoveFinish()
	{
		Vector3 point = Coordinate.PuzzleToWorld(currentBlock.currentPoint[0]);
		
		point.z = -10;
		StartCoroutine(MoveTo(
							  currentBlock.gameObject,
							  currentBlock.gameObject.transform.localPosition,
							  point
							  ));
		
		if (isHintMode)
		{
			// MoveTo has already set the block's snapped position, so its local position maps to
			// the cell it was dropped on; a match completes the step.
			Point hp = Coordinate.WorldToPuzzle(hintPosition);
			Point cp = Coordinate.WorldToPuzzle(hintBlock.gameObject.transform.localPosition);
			
			if (cp == hp)
			{
				// The finished step's arrow animation is cleared and hintBlock dropped, so
				// NextHint has to find the next block by raycast.
				directionMoveObj.Clear();
				
				hintBlock = null;
				
				hintIndex++;
				
				NextHint();
			}
		}
	}
	
	/// <summary>
	/// Builds an endless HOTween sequence that slides the arrow 0.5 units along x for directions 3
	/// and 4, or along y for 1 and 2, over 0.7 s and back over 0.7 s. Each cycle takes 1.4 s and
	/// starts from the arrow's current local position.
	/// </summary>
	private void MoveDirection(int _directionNumber)
	{
		Vector3 direction = hintBlock.direction.gameObject.transform.localPosition;
		
		directionMoveObj = new Sequence(new SequenceParms().
		                                Id ("MoveObject").
		                                Loops (-1));
		
		if (_directionNumber == 3 || _directionNumber == 4)
		{
			direction.x += 0.5f;
			directionMoveObj.Append(Holoville.HOTween.HOTween.To(hintBlock.direction.gameObject.transform, 0.7f, new TweenParms().Prop("localPosition", direction).Ease (EaseType.Linear)));
			direction.x -= 0.5f;
			directionMoveObj.Append(Holoville.HOTween.HOTween.To(hintBlock.direction.gameObject.transform, 0.7f, new TweenParms().Prop("localPosition", direction).Ease (EaseType.Linear)));
		}
		else
		{
			direction.y += 0.5f;
			directionMoveObj.Append(Holoville.HOTween.HOTween.To(hintBlock.direction.gameObject.transform, 0.7f, new TweenParms().Prop("localPosition", direction).Ease (EaseType.Linear)));
			direction.y -= 0.5f;
			directionMoveObj.Append(Holoville.HOTween.HOTween.To(hintBlock.direction.gameObject.transform, 0.7f, new TweenParms().Prop("localPosition", direction).Ease (EaseType.Linear)));
		}
		
		directionMoveObj.Play();

	}

	#endregion



	#region Clear

	/// <summary>
	/// Hides the guide and tweens blockWidgets[0], the clear box, to 5 units below its cell in y
	/// over 0.2 s; the tween's completion calls CallOnClear.
	/// </summary>
	private void OnClear()
	{
		hintGuide.gameObject.SetActive(false);
		
		Vector3 point = Coordinate.PuzzleToWorld(blockWidgets[0].currentPoint[0]);
		TweenParms parms = new TweenParms().Prop("localPosition", point + (Vector3.down * 5)).OnComplete(CallOnClear);
		
		Holoville.HOTween.HOTween.To(blockWidgets[0].transform, 0.2f, parms);
	}

	private void CallOnClear()
	{
		if (onPuzzleClear != null)
		{
			onPuzzleClear();
		}
	}

	#endregion
}
