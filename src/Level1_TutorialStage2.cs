/*
 * Second step of the level 1 tutorial. Blocks touching and leaving the base feed two timed wait
 * lists keyed by Block.Index. Each EndTrigger call counts those timers down by the frame time and
 * moves the arrow to blocks whose contact has lasted, or stopped, for a full wait period. The step
 * finishes when a block touching the base has a neighbour at least as high as itself. Clicking the
 * message closes it early, but EndTrigger still returns true only when that stacking test passes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Level1_TutorialStage2 : MonoBehaviour, ITutorialItem {
	/// <summary>
	/// One pending timer for a block. Key repeats the block's Index so expired entries can be
	/// removed from the dictionary after the loop.
	/// </summary>
	private class BlockWait {

		public BlockWait(Block waitBlock, float restTime, int key) {
			this.WaitBlock = waitBlock;
			this.RestTime = restTime;
			this.Key = key;
		}

		public Block WaitBlock {
			get;
			set;			
		}

		public float RestTime {
			get;
			set;			
		}

		public int Key {
			get;
			set;
		}
	}

	private Level1_TutorialBase tut;

	/// <summary>
	/// Both waits are subtracted in Time.deltaTime units, so a value of 1 means one second of
	/// steady contact or separation.
	/// </summary>
	private const float BLOCK_ENTER_WAIT_TIME = 1; //sn
	private const float BLOCK_EXIT_WAIT_TIME = 1; //sn
	
	/// <summary>
	/// Set by a click on the message, so the stacking check later skips a second Close.
	/// </summary>
	private bool forceClose;

	/// <summary>
	/// Blocks that touched the base and are waiting to be pointed at; the other dictionary holds
	/// blocks that left and are waiting to be dropped.
	/// </summary>
	private Dictionary<int, BlockWait> blockWaitEaseDictionary = new Dictionary<int, BlockWait>();
	private Dictionary<int, BlockWait> blockDeleteWaitDictionary = new Dictionary<int, BlockWait>();

	public void Init() {
		this.tut = this.transform.parent.GetComponent<Level1_TutorialBase>();

		this.tut.BaseScript.OnCollisionEnterEvent += baseScript_OnCollisionEnterEvent;
		this.tut.BaseScript.OnCollisionExitEvent += baseScript_OnCollisionExitEvent;
	}

	void baseScript_OnCollisionEnterEvent (Collision2D obj) {
		this.addToWaitEnterList(obj.gameObject.GetComponent<Block>());
	}

	void baseScript_OnCollisionExitEvent (Collision2D obj) {
		this.addToWaitExitList(obj.gameObject.GetComponent<Block>());
	}

	public string GetName () {
		return "stage2";
	}

	public bool BeginTrigger () {
		// Relies on stage1 having ended, which it only does with a non-null BlockObject; the cast
		// assumes the item named "stage1" is that class.
		GameObject block = ((Level1_TutorialStage1)this.tut.GetItem("stage1")).BlockObject;
		this.tut.Arrow.Hook(block.transform, new Vector2(-0.5f, 0.5f), -45, Vector2.zero);
		
		this.tut.Message.Show(Localization.getInstance().Strings["TutorialLevel1Stage2Text"]);
		this.tut.Message.OnCloseEvent += Message_OnCloseEvent;
		this.tut.Message.OnClickEvent += Message_OnClickEvent;
		
		this.tut.MessageRectTransform.anchoredPosition = new Vector2(0f, 300f);

		return true;
	}

	void Message_OnClickEvent () {
		this.forceClose = true;

		this.tut.Message.OnClickEvent -= Message_OnClickEvent;

		// Close also unsubscribes the collision handlers, so the wait lists stop changing after a
		// click.
		this.Close();
	}

	void Message_OnCloseEvent () {
		this.tut.Arrow.Unhook();
	}

	public bool EndTrigger () {
		List<BlockWait> enterWaitList = new List<BlockWait>();
		// Expired entries are only collected here; removing them inside the foreach would
		// invalidate the enumeration.
		foreach (KeyValuePair<int, BlockWait> waitPair in this.blockWaitEaseDictionary) {
			if (waitPair.Value == null || waitPair.Value.WaitBlock == null) {
				continue;
			}

			waitPair.Value.RestTime -= Time.deltaTime;

			if (waitPair.Value.RestTime <= 0f) {
				enterWaitList.Add(waitPair.Value);
			}
		}

		if (enterWaitList.Count > 0) {
			// Sorts by RestTime in ascending order, so Last() is the entry closest to zero, which
			// is the one that expired most recently. For example, times of -0.3 and -0.01 put the
			// -0.01 block last, and the arrow points at it.
			enterWaitList.Sort(delegate(BlockWait blockWait1, BlockWait blockWait2) {
				return blockWait1.RestTime.CompareTo(blockWait2.RestTime);
			});

			this.tut.Arrow.Hook(enterWaitList.Last().WaitBlock.transform, new Vector2(-0.5f, 0.5f), -45, new Vector2(0f, 0f));

			// Reopens the hint without new text only when exactly one block expired this call and
			// the message is hidden.
			if (enterWaitList.Count == 1 && !this.tut.Message.gameObject.activeSelf) {
				this.tut.Message.Show();
			}
			
			foreach (BlockWait wait in enterWaitList) {
				this.blockWaitEaseDictionary.Remove(wait.Key);
			}
		}

		List<BlockWait> exitWaitList = new List<BlockWait>();
		foreach (KeyValuePair<int, BlockWait> waitPair in this.blockDeleteWaitDictionary) {
			if (waitPair.Value == null || waitPair.Value.WaitBlock == null) {
				continue;
			}

			waitPair.Value.RestTime -= Time.deltaTime;

			if (waitPair.Value.RestTime <= 0f) {
				exitWaitList.Add(waitPair.Value);
			}
		}

		if (exitWaitList.Count > 0) {
			foreach (BlockWait wait in exitWaitList) {
				this.blockDeleteWaitDictionary.Remove(wait.Key);
			}
			
			// If blocks still touch the base, the arrow moves to the last stored collision;
			// otherwise nothing is left to point at and the hint closes.
			if (this.tut.BaseScript.CountCollisions() > 0) {
				Block lastBlock = this.tut.BaseScript.GetLastValue().gameObject.GetComponent<Block>();
				this.tut.Arrow.Hook(lastBlock.transform, new Vector2(-0.5f, 0.5f), -45, new Vector2(0f, 0f));
			} else {
				this.tut.Message.Close();
			}
		}

		// Walks from each block touching the base to the blocks touching that block. Keys in known
		// skip blocks already used as the lower block, but the second-level keys are not added.
		HashSet<int> known = new HashSet<int>();
		if (this.tut.BaseScript.CountCollisions() > 0) {
			foreach (KeyValuePair<int, Block.MyCollision> myColl in this.tut.BaseScript) {
				if (known.Contains(myColl.Key)) {
					continue;
				}
				
				known.Add(myColl.Key);
				
				GameObject block = myColl.Value.Collision.gameObject;
				Block blockScript = block.GetComponent<Block>();
				if (blockScript == null || blockScript.collisions.Count == 0) {
					continue;
				}

				foreach (KeyValuePair<int, Block.MyCollision> myCollPair in blockScript.collisions) {
					if (known.Contains(myCollPair.Key)) {
						continue;
					}

					Bounds top = block.transform.GetComponent<Renderer>().bounds;
					Bounds bottom = myCollPair.Value.Collision.gameObject.transform.GetComponent<Renderer>().bounds;

					// The test passes when the neighbour's top and bottom are both at or above
					// those of the block on the base. For example, a lower block spanning y 0 to 1
					// and a neighbour spanning y 1 to 2 give 1<=2 and 0<=1.
					if (top.max.y <= bottom.max.y && top.min.y <= bottom.min.y) {
						if (!this.forceClose) {
							this.Close();
						}

						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Removes every handler this stage added; Message_OnClickEvent may already be removed, and
	/// removing it twice has no effect on a C# event.
	/// </summary>
	private void Close() {
		this.tut.Message.Close();

		this.tut.BaseScript.OnCollisionEnterEvent -= baseScript_OnCollisionEnterEvent;
		this.tut.BaseScript.OnCollisionExitEvent -= baseScript_OnCollisionExitEvent;
		this.tut.Message.OnCloseEvent -= Message_OnCloseEvent;
		this.tut.Message.OnClickEvent -= Message_OnClickEvent;
	}

	public string GetNextStage () {
		return "stage3";
	}

	void addToWaitEnterList(Block block) {
		// A repeated contact restarts the full wait instead of adding a second entry.
		if (blockWaitEaseDictionary.ContainsKey(block.Index)) {
			this.blockWaitEaseDictionary[block.Index].RestTime = BLOCK_ENTER_WAIT_TIME;
		} else {
			this.blockWaitEaseDictionary.Add(block.Index, new BlockWait(block, BLOCK_ENTER_WAIT_TIME, block.Index));
		}
		
		// A block is pending in only one direction: touching again cancels a pending exit, and the
		// method below does the reverse.
		if (blockDeleteWaitDictionary.ContainsKey(block.Index)) {
			blockDeleteWaitDictionary.Remove(block.Index);
		}
	}
	
	void addToWaitExitList(Block block) {
		if (blockDeleteWaitDictionary.ContainsKey(block.Index)) {
			this.blockDeleteWaitDictionary[block.Index].RestTime = BLOCK_EXIT_WAIT_TIME;
		} else {
			this.blockDeleteWaitDictionary.Add(block.Index, new BlockWait(block, BLOCK_EXIT_WAIT_TIME, block.Index));
		}
		
		if (blockWaitEaseDictionary.ContainsKey(block.Index)) {
			blockWaitEaseDictionary.Remove(block.Index);
		}
	}
}
