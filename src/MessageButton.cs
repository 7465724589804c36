/*
 * A message button that shows a text and raises OnClickEvent when clicked. It can also raise
 * OnTimerEvent once after TimerTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageButton : MonoBehaviour {
  
  private Text messageText;

  public float TimerTime = 60.0f;
  public bool  TimerEnable = true;


  public event System.Action OnClickEvent;
  public event System.Action OnTimerEvent;

  // Use this for initialization
  void Start () 
  {
   
  }
  
  // Update is called once per frame
  void Update () 
  {
	  if(TimerEnable) { checkTimer(); }
  }

  public void Show(string message)
  {
	  // The text is looked up on every call under a child named "MsgButton".
	  messageText = transform.Find("MsgButton").GetComponentInChildren<Text>();
	  messageText.text = message;	  
  }

  public void OnClick()
  {
    if(OnClickEvent!=null)
    {
      OnClickEvent();
    }
  }
  
  void checkTimer ()
  {
	// TimerTime itself is counted down, and the timer disables itself after firing, so
	// OnTimerEvent is raised at most once.
	TimerTime -= Time.deltaTime;  
	if(TimerTime <=0.0f)
	{
	  if(OnTimerEvent!=null) {OnTimerEvent();}
	  TimerEnable = false;
	}
  }
  

}
