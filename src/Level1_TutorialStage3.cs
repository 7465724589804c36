/*
 * Third step of the level 1 tutorial. It shows a hint with a UI arrow pointing at a minimum height
 * marker. It then checks the collision graph for a three-level stack: a block on the base, a block
 * fully above it, and another block fully above that one. Clicking the message closes it early,
 * but the stage still ends only when the stack test passes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level1_TutorialStage3 : MonoBehaviour, ITutorialItem {
	private Level1_TutorialBase tut;

	public RectTransform minHeightRectTransform;
	
	private bool forceClose;

	public void Init() {
		this.tut = this.transform.parent.GetComponent<Level1_TutorialBase>();
	}
	
	public string GetName () {
		return "stage3";
	}
	
	public bool BeginTrigger () {
		this.tut.Message.Show(Localization.getInstance().Strings["TutorialLevel1Stage3Text"]);
		this.tut.Message.OnCloseEvent += Message_OnCloseEvent;
		this.tut.Message.OnClickEvent += Message_OnClickEvent;
		
		this.tut.MessageRectTransform.anchoredPosition = new Vector2(0f, 300f);

		// Uses the UI arrow rather than the world arrow because the target is a RectTransform.
		this.tut.ArrowUI.Hook(this.minHeightRectTransform, new Vector2(-0.5f, -0.5f), 45, Vector2.zero);
		
		return true;
	}

	void Message_OnClickEvent () {
		// Makes EndTrigger skip Close later, since the click already closed the message and
		// unsubscribed its handlers.
		this.forceClose = true;
		
		this.tut.Message.OnClickEvent -= Message_OnClickEvent;
		
		this.Close();
	}
	
	void Message_OnCloseEvent () {
		this.tut.ArrowUI.Unhook();
	}
	
	public bool EndTrigger () {
		// Holds the keys of blocks already used as the first or second level of a stack, so each
		// pair is tested once per call.
		HashSet<int> known = new HashSet<int>();
		if (this.tut.BaseScript.CountCollisions() > 0) {
			foreach (KeyValuePair<int, Block.MyCollision> myColl in this.tut.BaseScript) {
				if (known.Contains(myColl.Key)) {
					continue;
				}
				
				known.Add(myColl.Key);
				
				GameObject block = myColl.Value.Collision.gameObject;
				Block blockScript = block.GetComponent<Block>();

				// Assumes each body touching the base has a Block component; there is no null
				// check here, unlike stage 2.
				foreach (KeyValuePair<int, Block.MyCollision> myCollPair in blockScript.collisions) {
					if (known.Contains(myCollPair.Key)) {
						continue;
					}

					known.Add(myCollPair.Key);
					
					Bounds top = block.transform.GetComponent<Renderer>().bounds;
					Bounds bottom = myCollPair.Value.Collision.gameObject.transform.GetComponent<Renderer>().bounds;
					
					// The second block must sit entirely above the first: the first block's top is
					// at or below the second block's bottom. For example, tops at 1 and bottoms at
					// 1 pass.
					if (top.max.y <= bottom.min.y) {
						foreach (KeyValuePair<int, Block.MyCollision> forGround in myCollPair.Value.Collision.gameObject.GetComponent<Block>().collisions) {
							if (known.Contains(forGround.Key)) {
								continue;
							}
							
							Bounds topBlock = myCollPair.Value.Collision.gameObject.transform.GetComponent<Renderer>().bounds;
							Bounds bottomForGround = forGround.Value.Collision.gameObject.transform.GetComponent<Renderer>().bounds;
							// Repeats the same strictly-above test one level higher, so a match
							// means three blocks are stacked on the base.
							if (topBlock.max.y <= bottomForGround.min.y) {
								if (!this.forceClose) {
									this.Close();
								}
								
								return true;
							}
						}
					}
				}
			}
		}
		
		return false;
	}
	
	private void Close() {
		// Only the message handlers are removed, because this stage never subscribed to collision
		// events.
		this.tut.Message.Close();

		this.tut.Message.OnCloseEvent -= Message_OnCloseEvent;
		this.tut.Message.OnClickEvent -= Message_OnClickEvent;
	}
	
	public string GetNextStage () {
		return "stage4";
	}
}
