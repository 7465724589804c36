using UnityEngine;
using UnityEngine.UI;



public class DamageView : MonoBehaviour
{
		public GameObject damageLabel;
		public GameObject damageValue;
		
		private Text damageLabelText;
		private Text damageValueText;
		private bool myTrigger = false;


		private void Start ()
		{
				damageValueText = damageValue.GetComponent<Text> ();
		
				damageLabel.SetActive (false);
				damageValue.SetActive (false);
		}
		
		// Update is called once per frame
		private void Update ()
		{
				if (GameStatics.blockIsBusy && GameStatics.block != null) {
						if (!myTrigger) {
								damageLabel.SetActive (true);
								damageValue.SetActive (true);
								damageValueText.text = Mathf.RoundToInt (GameStatics.block.damage * 100).ToString () + "%";
								myTrigger = true;
						}
				} else if (myTrigger) {
						damageLabel.SetActive (false);
						damageValue.SetActive (false);
						
						myTrigger = false;
				}
		
		}
}
