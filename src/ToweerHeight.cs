using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class ToweerHeight:MonoBehaviour
{
	public Transform textValueTransform;
	public Transform textTargetTransform;
	public int targetHeight=1000;// it is status goal for mission
	public int targetMaxHeight=2000;
	public int currentHeight=0;
	public bool enableMesure=true;
	public GameObject doneButton;
	float timer=0;
	public int height;
	int prevHeight;
	Text textValue,textTarget;
	HashSet<int> collisions=new HashSet<int>(),bases=new HashSet<int>();
	public Transform[] basements;		
	float maxHeight;
	int iterations=0;
	bool doneButtonInterable;

	void Start()
	{
		textValue=textValueTransform.GetComponent<Text>();
		textTarget=textTargetTransform.GetComponent<Text>();
		textTarget.text=targetHeight.ToString();
		timer=GameStatics.towerHeightMesurementFrequency;
		doneButton.GetComponent<Button>().interactable=false;
	}
	public event Action OnDoneButtonHideEvent;
	public event Action OnDoneButtonShowEvent;

	void Update()
	{
		if(enableMesure)
		{
			if(timer<=0)
			{
				height=Mathf.RoundToInt(GetHeight()*GameStatics.blocksScale);
				textValue.text=height.ToString();
				if(height>=targetHeight
					&&prevHeight+GameStatics.stableHeightDeviation>=height
					&&prevHeight-GameStatics.stableHeightDeviation<=height
					)
				{					
					if(iterations>=GameStatics.stableHeightIterations)
					{
						SetDoneButtonInterable(true);
						currentHeight=height;
					}
					else
					{						
						SetDoneButtonInterable(false);
						iterations++;
					}
				}
				else
				{
					iterations=0;
					SetDoneButtonInterable(false);
					currentHeight=height;
				}
				timer=GameStatics.towerHeightMesurementFrequency;
				prevHeight=height;
			}
			else timer-=Time.deltaTime;
		}
	}
	void SetDoneButtonInterable(bool value)
	{
		if(doneButtonInterable==value)return;
		doneButtonInterable=value;
		doneButton.GetComponent<Button>().interactable=value;
		if(value)
		{
			if(OnDoneButtonShowEvent!=null)OnDoneButtonShowEvent();
		}
		else
		{
			if(OnDoneButtonHideEvent!=null)OnDoneButtonHideEvent();	
		}
	}
	public float GetHeight()
	{
		maxHeight=0;
		collisions.Clear();bases.Clear();
		foreach(var t in basements)
		{
			var bs=t.GetComponent<Base>();
			if(bs.CountCollisions() > 0)
			{				
				foreach(var c in bs)
				{
					MesureBlock(t,c,bs.Index,true);
				}
			}
		}		
		return maxHeight;
	}

	void MesureBlock(Transform basement,KeyValuePair<int,Block.MyCollision> x,int parentIndex,bool isBase)
	{
		if(isBase)
		{
			if(bases.Contains(x.Key))return;
			else bases.Add(x.Key);
		}
		else{
			if(collisions.Contains(x.Key))return;
			else collisions.Add(x.Key);
		}
		
		var c=x.Value.Collision.gameObject;
		var b=c.GetComponent<Block>();
		bool isParent=false;
		if(b==null)
		{
			b=c.transform.parent.GetComponent<Block>();
			isParent=true;
		}
		if(b==null||b.groungTouch)return;
		
		float h=isParent
			?Mathf.Max(c.transform.GetComponent<Renderer>().bounds.max.y,c.transform.parent.GetComponent<Renderer>().bounds.max.y)-basement.transform.GetComponent<Renderer>().bounds.max.y
				:(c.transform.GetComponent<Renderer>().bounds.max.y)-basement.transform.GetComponent<Renderer>().bounds.max.y;
		if(maxHeight<h)maxHeight=h;
		foreach(var t in b.collisions)
		{
			if(!isBase&&t.Key==parentIndex)continue;
			MesureBlock(basement,t,x.Key,false);
		}
	}

}
