using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class ToolsShop:MonoBehaviour
{
	public GameObject confirmPanelObj;
	public GameObject buttonBuyCranecopterObj;
	public GameObject cranecopterTextObj;
	public GameObject freezingToolTextObj;
	public GameObject walletObj;
	public GameObject cranecopterTextObjExtra;
	public GameObject freezingToolTextObjExtra;

	PlayerGoods pg;
	MessagePanel mp;
	TabView tbv;
	Text cranecopterText;
	Text freezingToolText;
	Text cranecopterTextExtra;
	Text freezingToolTextExtra;
	bool isLoaded=false;

	void Start()
	{
		pg=walletObj.GetComponent<PlayerGoods>();
		tbv=gameObject.GetComponent<TabView>();
		mp=confirmPanelObj.GetComponent<MessagePanel>();
		cranecopterText=cranecopterTextObj.GetComponent<Text>();
		freezingToolText=freezingToolTextObj.GetComponent<Text>();
		if(cranecopterTextObjExtra!=null)cranecopterTextExtra=cranecopterTextObjExtra.GetComponent<Text>();
		if(freezingToolTextObjExtra!=null)freezingToolTextExtra=freezingToolTextObjExtra.GetComponent<Text>();
	}

	void Update()
	{
		if(!isLoaded)
		{
			if(PlayerPrefsEncypted.getInstance().craneCopter>0)
			{
				buttonBuyCranecopterObj.GetComponent<Button>().interactable=false;
			}
			cranecopterText.text=PlayerPrefsEncypted.getInstance().craneCopter.ToString();
			freezingToolText.text=PlayerPrefsEncypted.getInstance().freezingTool.ToString();
			if(cranecopterTextExtra!=null)
			{
				cranecopterTextExtra.text=cranecopterText.text;
			}
			if(freezingToolTextExtra!=null)
			{
				freezingToolTextExtra.text=freezingToolText.text;
			}
			isLoaded=true;
		}
	}

	public void BuyCranecopter()
	{
		if(isLoaded){
			Localization loc=Localization.getInstance();
			if(PlayerPrefsEncypted.getInstance().wallet>=25000)
			{
				mp.Show(loc.Strings["BuyCranecopterText"],loc.Strings["BuyCraneCopterMessageText"]+" "+25000+" "+loc.Strings["ChashText"]);
				mp.OnMessagePanelOk+=onBuyCranecopterConfirmed;
				mp.OnMessagePanelCancel+=onBuyCranecopterCanceled;
				BackStack.Push(confirmPanelObj,false,()=>{
					mp.OnMessagePanelOk-=onBuyCranecopterConfirmed;
					mp.OnMessagePanelCancel-=onBuyCranecopterCanceled;
				});

			}
			else
			{
				mp.Show(loc.Strings["BuyCranecopterText"],loc.Strings["NotEnoughCashText"]);
				mp.OnMessagePanelOk+=OnBuyCash;
				mp.OnMessagePanelCancel+=onBuyCashCanceled;
				BackStack.Push(confirmPanelObj,false,()=>{
					mp.OnMessagePanelOk-=OnBuyCash;
					mp.OnMessagePanelCancel-=onBuyCashCanceled;
				});
			}
		}
	}

	public void BuyFreezingTool()
	{
		if(isLoaded){
			Localization loc=Localization.getInstance();
			if(PlayerPrefsEncypted.getInstance().wallet>=2000)
			{				
				mp.Show(loc.Strings["BuyFreezingToolText"],loc.Strings["BuyFreezingToolMessageText"]+" "+2000+" "+loc.Strings["CashQuestionText"]);
                mp.OnMessagePanelOk += onBuyFreezingToolConfirmed;
                mp.OnMessagePanelCancel+=onBuyFreezingToolCanceled;
				BackStack.Push(confirmPanelObj,false,()=>{
					mp.OnMessagePanelOk-=onBuyFreezingToolConfirmed;
					mp.OnMessagePanelCancel-=onBuyFreezingToolCanceled;
				});
			}
			else
			{
				mp.Show(loc.Strings["BuyFreezingToolText"],loc.Strings["NotEnoughCashText"]);
				mp.OnMessagePanelOk+=OnBuyCash;
				mp.OnMessagePanelCancel+=onBuyCashCanceled;
				BackStack.Push(confirmPanelObj,false,()=>{
					mp.OnMessagePanelOk-=OnBuyCash;
					mp.OnMessagePanelCancel-=onBuyCashCanceled;
				});
			}
		}
	}

	public void OnBuyCash(object sender,EventArgs e)
	{
		BackStack.Pop();
		tbv.OnPanelTabClick(1);
	}

	public void onBuyCashCanceled(object sender,EventArgs e)
	{
		BackStack.Pop();
	}

	public void onBuyCranecopterConfirmed(object sender,EventArgs e)
	{
		if(PlayerPrefsEncypted.getInstance().craneCopter==0)
		{
			PlayerPrefsEncypted.getInstance().craneCopter=1;
			pg.RemoveWallet(25000);
			cranecopterText.text=PlayerPrefsEncypted.getInstance().craneCopter.ToString();
			if(cranecopterTextExtra!=null)
				cranecopterTextExtra.text=cranecopterText.text;
		}
		BackStack.Pop();
	}

	public void onBuyCranecopterCanceled(object sender,EventArgs e)
	{
		BackStack.Pop();
	}
	public void onBuyFreezingToolConfirmed(object sender,EventArgs e)
	{
		PlayerPrefsEncypted.getInstance().freezingTool++;
		pg.RemoveWallet(2000);
		freezingToolText.text=PlayerPrefsEncypted.getInstance().freezingTool.ToString();
		if(freezingToolTextExtra!=null)
			freezingToolTextExtra.text=freezingToolText.text;
		BackStack.Pop();
	}

	public void onBuyFreezingToolCanceled(object sender,EventArgs e)
	{
		BackStack.Pop();
	}

	public void DemoCranecopter()
	{
		if(Application.loadedLevelName=="MainMenu")
		{
			LevelsController.LevelIndex=-2;
			GameStatics.menuWidow=MenuWindows.Shop;
			Application.LoadLevel("Level1");
		}
	}
	public void DemoFreezingTool()
	{
		if(Application.loadedLevelName=="MainMenu")
		{
			LevelsController.LevelIndex=-3;
			GameStatics.menuWidow=MenuWindows.Shop;
			Application.LoadLevel("Level1");
		}
	}

}
