/*
 * Shows the damage label and value while GameStatics reports a busy block, and hides them
 * otherwise. The shown flag makes each switch happen once rather than every frame.
 */
using UnityEngine;
using UnityEngine.UI;



public class DamageView : MonoBehaviour
{
		public GameObject damageLabel;
		public GameObject damageValue;
		
		private Text damageLabelText;
		private Text damageValueText;
		private bool shown = false;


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
						if (!shown) {
								damageLabel.SetActive (true);
								damageValue.SetActive (true);
								// The value is set only when the display turns on and is not
								// refreshed while shown. For example, a damage of 0.456 reads 46%.
								damageValueText.text = Mathf.RoundToInt (GameStatics.block.damage * 100).ToString () + "%";
								shown = true;
						}
				} else if (shown) {
						damageLabel.SetActive (false);
						damageValue.SetActive (false);
						
						shown = false;
				}
		
		}
}
