/*
 * Shows the level-complete result. SetScore starts an animated score bar that grows at a fixed
 * rate across the range from target to max. EndAnimation snaps the bar to the final score, updates
 * the per-level record, computes the cash income and adds it to the wallet. The busy flag links
 * these steps: Update animates only while it is set, and EndAnimation runs once per SetScore.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelScore : MonoBehaviour {
	
	public GameObject moneyObj;
	public GameObject walletObj;
	
	public RectTransform scoreImageTransform;
	public RectTransform levelDonePanel;

	public RectTransform scoreTextTransform;
	public RectTransform moneyTextTransform;
	public RectTransform levelBonusTextTransform;
	public RectTransform recordBonusTextTransform;
	
	private Text scoreText;
	private Text moneyText;
	private Text levelBonusText;
	private Text recordBonusText;
	
	private Image scoreImage;
	
	private PlayerGoods pg;

	public bool busy = false;
	
	private int levelIndex;

	public GameObject recordTextObj;
	public GameObject newRecordObj;

	public GameObject AudioEffects;

	private AudioSource audioSource;

	private float timer = 0;
	private float pos;
	private float step;
	
	private float defaultWidth;
	private float defaultHeight;
	private float tmpWidth;

	private int len;
	private int x;
	private int value;
	private int target;
	
	/// <summary>
	/// Stays -1 until EndAnimation has computed the income for this result.
	/// </summary>
	public int Income = -1;
	
	private RecordTable rt;

	private Animator anim;

	private bool soundStarted;

	void Start () {
		
		this.moneyObj.SetActive(false);

		this.scoreText = scoreTextTransform.GetComponent<Text>();
		this.moneyText = moneyTextTransform.GetComponent<Text>();
		this.levelBonusText = levelBonusTextTransform.GetComponent<Text>();
		this.recordBonusText = recordBonusTextTransform.GetComponent<Text>();
		
		this.defaultWidth = this.scoreImageTransform.sizeDelta.x;
		this.defaultHeight = this.scoreImageTransform.sizeDelta.y;
		
		this.rt = this.gameObject.GetComponent<RecordTable>();
		this.levelIndex = this.gameObject.GetComponent<LevelInfo>().levelIndex;

		this.recordTextObj.SetActive(false);
		this.newRecordObj.SetActive(false);

		this.anim = this.levelDonePanel.GetComponent<Animator>();
		// The done-panel animation is held until EndAnimation enables it.
		this.anim.enabled = false;

		this.pg = this.walletObj.GetComponent<PlayerGoods>();

		this.soundStarted = false;

		// Takes the third AudioSource on AudioEffects; the object needs at least three.
		this.audioSource = this.AudioEffects.GetComponents<AudioSource>()[2];
	}

	public void SetScore(int value, int target, int max) {
		// Scores below the target start no animation, so busy stays false and EndAnimation does
		// nothing.
		if (value < target) {
			return;
		}

		this.value = value;
		this.target = target;
		
		// len is the full bar range and x is how far this score reaches into it. For example,
		// target 100, max 300 and value 250 give len 200 and x 150.
		this.len = max - target;
		this.x = value - target;

		this.busy = true;

		this.pos = 0;
	}
	
	public void AddIncome(int addIncome) {
		
		this.moneyText.text = addIncome.ToString();
		this.pg.AddWallet(addIncome);
	}
	
	void Update () {
		if (busy) {
			timer += Time.deltaTime;
			// pos grows linearly, so moving across the whole range len takes scoreAnimationTime,
			// and a partial score stops earlier.
			pos = ((len / GameStatics.scoreAnimationTime) * timer);
			
			// The animation ends once pos passes the score's offset x; EndAnimation then writes
			// the exact values.
			if (pos > x) {
				this.EndAnimation();
				
				return;
			}

			if (!soundStarted) {
				startSound();
				soundStarted = true;
			}
			
			// For example, pos 50 of len 200 draws a quarter of the default width. The check below
			// keeps the bar from growing wider than its full size.
			tmpWidth = (pos / len) * defaultWidth;
			
			if (tmpWidth < defaultWidth) {
				this.scoreImageTransform.sizeDelta = new Vector2(tmpWidth, this.defaultHeight);
			}
			
			scoreText.text = Mathf.RoundToInt(target + pos).ToString();
		}
	}
	
	public void EndAnimation() {
		if (!busy) {
			return;
		}
		
		// With x 150 and len 200 the bar ends at 75% width; a value above max is clamped to full
		// width.
		tmpWidth = ((float)x / (float)len) * this.defaultWidth;
		this.scoreImageTransform.sizeDelta = new Vector2(tmpWidth > defaultWidth ? defaultWidth : tmpWidth, defaultHeight);

		scoreText.text = value.ToString();
		
		// Cleared before the record and income work, so neither the guard above nor Update can run
		// this again.
		busy = false;
		
		int record = this.rt.GetRecord(levelIndex);
		bool isRecord = false;
		// A stored record of 0 counts as no record yet: the first score is saved, but it is not
		// shown as a new record and earns no record flag.
		if (record == 0) {
			this.rt.SetRecord(levelIndex, value);
		} else if (value > record) {
			this.rt.SetRecord(levelIndex, value);
			
			this.newRecordObj.SetActive(true);
			
			isRecord = true;
		} else {
			Localization l = Localization.getInstance();

			this.recordTextObj.SetActive(true);
			this.recordTextObj.GetComponent<Text>().text = l.Strings["RecordValueText"] + " " + record;
		}

		int levelBonus = 0;
		int recordBonus = 0;

		// ScoreManager fills levelBonus and recordBonus through ref, and they are shown next to
		// the total. The doubleCash setting doubles only the total.
		this.Income = ScoreManager.GetMoneyIncome (levelIndex, value, isRecord, ref levelBonus, ref recordBonus);
		this.Income *= PlayerPrefsEncypted.getInstance().doubleCash ? 2 : 1;
		this.moneyText.text = this.Income.ToString();
		this.levelBonusText.text = levelBonus.ToString();
		this.recordBonusText.text = recordBonus.ToString();

		this.anim.enabled = true;

		// Stops the counting sound and resets the flag, so the next animation plays the sound
		// again.
		this.audioSource.Stop();
		this.soundStarted = false;

		this.moneyObj.SetActive(true);

		this.pg.AddWallet(Income);
	}

	private void startSound() {
		if (OptionsManager.sfxEnable) {
			this.audioSource.PlayOneShot(this.audioSource.clip, OptionsManager.sfxVolume);
		}
	}
}
