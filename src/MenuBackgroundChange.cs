/*
 * Cycles the menu backdrop through matching foreground, middleground and background layers,
 * showing one set for showTime seconds and then cross-fading to the next over animationTime
 * seconds. Start pairs the i-th child of each container into a BackgroundSet, so all three
 * containers must hold the same number of children in the same order. Update alternates between a
 * waiting phase and a fading phase. The fade drives the outgoing set's alpha down, the incoming
 * set's alpha up and the main camera's background color between the two sets' colors. When the
 * fade ends, the index advances and the timers reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuBackgroundChange : MonoBehaviour
{
	public Transform foregroundsContainer;
	public Transform middlegroundsContainer;
	public Transform backgroundsContainer;
	/// <summary>
	/// Seconds a set stays fully shown before the fade begins.
	/// </summary>
	public float showTime = 5;
	/// <summary>
	/// Seconds a cross-fade lasts; it is also the divisor for fade progress in Update.
	/// </summary>
	public float animationTime = 1;

	private int foregroundsLength;
	private int middlegroundsLength;
	private int backgroundsLength;

	private BackgroundSet[] backgroundsSet;

	private int currentIndex;
	/// <summary>
	/// Always kept one step after currentIndex, wrapping to 0 past the last set, by
	/// SetCurrentIndex.
	/// </summary>
	private int nextIndex = 1;
	private BackgroundSet currentSet;
	private BackgroundSet nextSet;
	
	private float showTimeLeft;
	private float animationTimeLeft;
	private bool isAnimation;

	// Use this for initialization
	void Start () 
	{
		foregroundsLength = foregroundsContainer.childCount;
		middlegroundsLength = middlegroundsContainer.childCount;
		backgroundsLength = backgroundsContainer.childCount;
		// A count mismatch stops setup here, before any set is built or shown.
		if (foregroundsLength != middlegroundsLength || middlegroundsLength != backgroundsLength)
		{
			Debug.LogError("Background arrays are not equal");
			return;
		}
		
		backgroundsSet = new BackgroundSet[foregroundsLength];
		
		for(int i = 0; i < foregroundsLength; i++)
		{
			backgroundsSet[i] = new BackgroundSet(foregroundsContainer.GetChild(i).gameObject,
			                                      middlegroundsContainer.GetChild(i).gameObject,
			                                      backgroundsContainer.GetChild(i).gameObject);
		}

		// Random.Range with int arguments excludes the upper bound, so the start index falls in
		// 0..length-1.
		SetCurrentIndex(Random.Range(0, foregroundsLength));
		currentSet.Show ();
		TimeReset();
	}

	private void SetCurrentIndex(int index) 
	{
		// An index at or past the end wraps to 0. With 3 sets, advancing from 2 passes 3, which
		// becomes 0, and nextIndex becomes 1.
		currentIndex = index < foregroundsLength ? index : 0;
		nextIndex = currentIndex + 1;
		if (nextIndex >= foregroundsLength)
			nextIndex = 0; 
		currentSet = backgroundsSet[currentIndex];
		nextSet = backgroundsSet[nextIndex];
	}

	/// <summary>
	/// Starts a new show phase. animationTimeLeft is refilled here so the next fade runs its full
	/// length.
	/// </summary>
	private void TimeReset() 
	{
		showTimeLeft = showTime;
		animationTimeLeft = animationTime;
		isAnimation = false;
	}

	// Update is called once per frame
	void Update () 
	{
		if (isAnimation)
		{
			if (animationTimeLeft > 0)
			{
				animationTimeLeft -= Time.deltaTime;
				// Fade progress is the remaining fraction, clamped at 0. With animationTime 1 and
				// 0.25 left, the outgoing set gets alpha 0.25, the incoming one 0.75, and the
				// camera color is 75% of the way to the next set's color.
				float curr = Mathf.Max(animationTimeLeft/animationTime,0);
				float next = 1f-curr;
				currentSet.SetOpacity(curr);
				nextSet.SetOpacity(next);
				
				Camera.main.backgroundColor = Color.Lerp(currentSet.cameraColor, nextSet.cameraColor, next);
			}
			else 
			{
				// The frame after the countdown passes zero finishes the swap: the old set is
				// turned off, the camera takes the new color exactly, and the new set's z goes
				// back to its default.
				currentSet.Hide();
				Camera.main.backgroundColor = nextSet.cameraColor;
				nextSet.SetZindex(0);
				// Passing currentIndex + 1 lets SetCurrentIndex do the wrap-around, which also
				// re-points nextSet at the set after the new current one.
				SetCurrentIndex(currentIndex + 1);
				isAnimation = false;
				TimeReset();
			}
		}
		else 
		{
			if (showTimeLeft > 0)
			{
				showTimeLeft -= Time.deltaTime;
			}
			else 
			{
				isAnimation = true;
				// The incoming set is shifted one unit in z from its default for the fade, then
				// activated at alpha 0 so it does not flash at full opacity on the first frame.
				nextSet.SetZindex(1);
				nextSet.SetActive(true);
				nextSet.SetOpacity(0);
			}
		}

	}

	/// <summary>
	/// Groups the three layer objects of one backdrop with every SpriteRenderer under them. It also
	/// stores each layer's original local z so it can shift and restore them.
	/// </summary>
	private class BackgroundSet
	{
		public List<SpriteRenderer> foregroundImageSet;
		public List<SpriteRenderer> middlegroundImageSet;
		public List<SpriteRenderer> backgroundImageSet;
		public Color cameraColor;
		
		private GameObject foreground;
		private GameObject middleground;
		private GameObject background;
		
		private float foregroundDefaultZ;
		private float middlegroundDefaultZ;
		private float backgroundDefaultZ;
		
		public BackgroundSet(GameObject foreground, GameObject middleground, GameObject background) 
		{
			this.foreground = foreground;
			this.middleground = middleground;
			this.background = background;
			// Each set starts hidden. Only Show or SetActive turns it on.
			foreground.SetActive(false);
			middleground.SetActive(false);
			background.SetActive(false);
			ColorParam cp = background.GetComponent<ColorParam>();
			// Without a ColorParam on the background object, cameraColor keeps its default
			// zero-valued Color.
			if (cp == null)
				Debug.LogError("Background object sholud contain ColorParam script");
			else 
				cameraColor = cp.color;

			foregroundImageSet = new List<SpriteRenderer>();
			middlegroundImageSet = new List<SpriteRenderer>();
			backgroundImageSet = new List<SpriteRenderer>();
			
			ScanForSprites(foreground.transform, foregroundImageSet);
			ScanForSprites(middleground.transform, middlegroundImageSet);
			ScanForSprites(background.transform, backgroundImageSet);

			// Captured once here, so SetZindex always offsets from the original z rather than
			// adding up shifts.
			foregroundDefaultZ = foreground.transform.localPosition.z;
			middlegroundDefaultZ = middleground.transform.localPosition.z;
			backgroundDefaultZ = background.transform.localPosition.z;
		}
		
		public void SetZindex(int z) 
		{
			Vector3 fp = foreground.transform.localPosition;
			Vector3 mp = middleground.transform.localPosition;
			Vector3 bp = background.transform.localPosition;
			
			foreground.transform.localPosition = new Vector3(fp.x, fp.y, foregroundDefaultZ + z);
			middleground.transform.localPosition = new Vector3(mp.x, mp.y, middlegroundDefaultZ + z);
			background.transform.localPosition = new Vector3(bp.x, bp.y, backgroundDefaultZ + z);
		}
		
		public void Show() 
		{	
			SetActive(true);
			Camera.main.backgroundColor = cameraColor;
		}

		public void SetActive(bool value) 
		{
			foreground.SetActive(value);
			middleground.SetActive(value);
			background.SetActive(value);
		}
		
		public void Hide() 
		{
			SetActive(false);
		}

		public void SetOpacity(float opacity, List<SpriteRenderer> imageSet)
		{
			foreach (SpriteRenderer sr in imageSet) 
			{
				// Only alpha changes. The sprite's existing RGB tint is kept.
				sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, opacity);
			}
		}

		public void SetOpacity(float opacity) 
		{
			SetOpacity(opacity, foregroundImageSet);
			SetOpacity(opacity, middlegroundImageSet);
			SetOpacity(opacity, backgroundImageSet);
		}

		/// <summary>
		/// Walks all descendants depth-first and collects every SpriteRenderer found. The root
		/// object passed in is not checked itself, only its children and their subtrees.
		/// </summary>
		private void ScanForSprites(Transform t, List<SpriteRenderer> imageSet) 
		{
			foreach (Transform ch in t)
			{
				SpriteRenderer sr = ch.GetComponent<SpriteRenderer>();
				if (sr != null)
					imageSet.Add(sr);
				
				ScanForSprites(ch, imageSet);
			}
		}

	}
}
