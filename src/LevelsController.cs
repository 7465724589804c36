/*
 * Builds the play scene for the level number held in the static LevelIndex. Awake picks a block
 * container and reads its BlocksLevelConfig, then uses it to set the target heights, basement,
 * obstacles, backgrounds, level texts and crane, and creates two star markers. The basement parts
 * found here go as one shared array to ToweerHeight, FreezingAppearence and BlocksAppearence, so
 * all three work on the same objects. Update then compares ToweerHeight.currentHeight with both
 * targets every frame to show or hide the markers. The level number must be set before the scene
 * loads, because Awake reads it only once.
 */
using UnityEngine;
using UnityEngine.UI;

// Определяет настройки уровня игры.
// Змергирует библиотеку блоков и настройки уровня.
// Инициализирует объекты в соответствии с настройками уровня.
// Назначает эффекты - плавающие опоры, вылетающие элементы, висящие элементы на крюке.
[RequireComponent(typeof(LevelInfo))]
[RequireComponent(typeof(ToweerHeight))]
public class LevelsController : MonoBehaviour
{
    public Transform blocksContainer;
    public Transform targets;
    public Transform basement_sets;
    public Transform obstacles_sets;
	public Transform basement_set_default;

    public GameObject star;

    // Дефолтный фон.
    public GameObject[] bg_back;

    // Фон - горы, декорации. Не ставится в Editor. Используется для фоновых картинок, объектов.
    public GameObject[] bg_middle;

    // Передний фон. Не ставится в Editor. Используется для пешеходов, машин.
    public GameObject[] bg_front;

    public GameObject levelIndexTextObj;
    public GameObject levelIndexTextGameplayObj;

	public GameObject crane;

    // Доступные бэки.
    public enum Backgrounds
    {
        NATURE = 0,
        CITY = 1,
        WINTER = 2,
        DESERT = 3,
    };

    // Задание номера уровня игры.
    private static int levelIndex = 1;
    /// <summary>
    /// Static, so a value set before loading the scene survives the load and is then read by Awake;
    /// it starts at 1. Values above zero are regular levels, and -1, -2 and -3 pick the special
    /// block sets.
    /// </summary>
    public static int LevelIndex
    {
        get { return levelIndex; }
        set { levelIndex = value; }
    }

    public GameObject tutorial;

    private Transform starTransform;
    private Transform starTransformRecord;

    private ToweerHeight th;

	// Инициализация уровня.
    void Awake()
    {
        Transform blocks = null;

		// Positive indices map to a container named by number, so 7 gives "blocks_level7". Zero
		// and anything below -3 fall back to the first level's blocks.
		if (levelIndex > 0) {
			blocks = blocksContainer.Find("blocks_level" + LevelIndex);
		} else {
			switch (levelIndex) {
			case -1:
				blocks = blocksContainer.Find ("blocks_daily_bonus");
				break;
			case -2:
				blocks = blocksContainer.Find ("blocks_crane_copter");
				break;
			case -3:
				blocks = blocksContainer.Find ("blocks_freezing_tool");
				break;
			default:
				blocks = blocksContainer.Find ("blocks_level1");
				break;
			}
		}

        // If no container matches, nothing below runs and th stays null, so Update does nothing;
        // only the tutorial check still applies.
        if (blocks != null)
        {
            var cont = blocks.gameObject;

            cont.SetActive(true);

            var config = cont.GetComponent<BlocksLevelConfig>();

            th = gameObject.GetComponent<ToweerHeight>();
            var li = gameObject.GetComponent<LevelInfo>();
			var fAppearence = gameObject.GetComponent<FreezingAppearence> ();
			var bAppearence = gameObject.GetComponent<BlocksAppearence> ();

            // targetHeight drives the first star and recordHeight the second; Update compares the
            // tower's currentHeight against both.
            th.targetHeight = config.targetHeight;
            th.targetMaxHeight = config.recordHeight;

            li.levelIndex = LevelIndex;

            // Создание основания.
            for (var i = targets.childCount - 1; i >= 0; i--)
            {
                // DestroyImmediate empties targets at once, so only the two stars created below
                // remain under it.
                DestroyImmediate(targets.GetChild(i).gameObject);
            }

            // A basement_set of 3 looks for a child named "set3"; a missing set falls back to
            // basement_set_default.
            var basement = basement_sets.Find("set" + config.basement_set);
			if (basement == null) {  // No basements with id found - use default set.
				basement = basement_set_default;
			}
            if (!basement.gameObject.activeSelf)
            {
                basement.gameObject.SetActive(true);
            }

            // Holds one entry per direct child of the basement. A child named Suspension
            // contributes its BasementRigid child instead, so the array holds the parts that carry
            // the tower. If that child is missing, Find returns null and the entry stays null.
            var b_child = new Transform[basement.childCount];
            var i_child = 0;
            foreach (Transform t in basement)
            {
                if (t.name == "Suspension")
                {
                    b_child[i_child] = t.Find("BasementRigid");
                }
                else
                {
                    b_child[i_child] = t;
                }

                i_child++;
            }
            // The same array instance is assigned to all three components.
            bAppearence.basements = fAppearence.basements = th.basements = b_child;

            // Создание маркеров.
            var starH = star.transform.GetComponent<SpriteRenderer>().bounds.size.y;

            // The star's centre sits at the top edge of the first basement part's renderer, plus
            // the target height divided by GameStatics.blocksScale, plus half the star's height,
            // so the star's bottom lands on the target line. For example, top 2, targetHeight 10,
            // blocksScale 5 and star height 1 give y = 2 + 2 + 0.5 = 4.5. This needs at least one
            // basement child with a Renderer.
            starTransform = Instantiate(star.transform, new Vector3(config.targetShift, b_child[0].gameObject.GetComponent<Renderer>().bounds.max.y + config.targetHeight / GameStatics.blocksScale + starH / 2, 0f), Quaternion.identity) as Transform;
            starTransform.SetParent(targets);
            // The record marker uses the same formula with recordHeight.
            starTransformRecord = Instantiate(star.transform, new Vector3(config.targetShift, b_child[0].gameObject.GetComponent<Renderer>().bounds.max.y + config.recordHeight / GameStatics.blocksScale + starH / 2, 0f), Quaternion.identity) as Transform;
            starTransformRecord.SetParent(targets);

            // Создание препятствий.
            if (config.obstacles_set > 0)
            {
                // An id of 0 or less means no obstacles; an id with no matching set is ignored.
                var obstacles = obstacles_sets.Find("set" + config.obstacles_set);
                if (obstacles != null && !obstacles.gameObject.activeSelf)
                {
                    obstacles.gameObject.SetActive(true);
                }
            }

            // Создание фона и ландшафта.
            var bgIndex = (int)config.bg;
            // The enum value indexes all three background arrays, so DESERT (3) needs at least
            // four entries. A shorter array just skips that layer.
            if (bg_back.Length > bgIndex && !bg_back[bgIndex].activeSelf)
            {
                bg_back[bgIndex].SetActive(true);

                var cp = bg_back[bgIndex].GetComponent<ColorParam>();
                if (cp != null)
                {
                    // Поменять цвет фона.
                    Camera.main.backgroundColor = cp.color;

                    // The main camera's first child is expected to be a second camera; it gets the
                    // same background colour so both layers match.
                    var bgcam = Camera.main.transform.GetChild(0);
                    bgcam.GetComponent<Camera>().backgroundColor = cp.color;
                }
            }
            if (bg_middle.Length > bgIndex && !bg_middle[bgIndex].activeSelf)
            {
                bg_middle[bgIndex].SetActive(true);
            }
            if (bg_front.Length > bgIndex && !bg_front[bgIndex].activeSelf)
            {
                bg_front[bgIndex].SetActive(true);
            }

            // Установка номера уровня.
            var levelText = levelIndexTextObj.GetComponent<Text>();
            if (levelText != null)
            {
                levelText.text = LevelIndex.ToString();
            }

            var levelTextGameplay = levelIndexTextGameplayObj.GetComponent<Text>();
            if (levelTextGameplay != null)
            {
                // Shows the translated label followed by the number, which requires the
                // "LevelIndexText" key; a missing key throws from the dictionary lookup.
                levelTextGameplay.text = Localization.getInstance().Strings["LevelIndexText"] + " " + LevelIndex;
            }
            

			if (config.craneRequired && !crane.activeSelf) 
			{
				crane.SetActive (true);
			}
        }

        // This check sits outside the blocks branch, so the tutorial turns on for level 1 even
        // when no container was found.
        if (LevelIndex == 1 && !tutorial.activeSelf)
        {
            tutorial.SetActive(true);
        }
    }

    // Определить видимость маркеров.
    void Update()
    {
        // th and the stars are only set once a block container was found, so this guard skips
        // scenes where Awake ended early.
        if (th != null && starTransformRecord != null && starTransform != null)
        {
            // Each star is hidden while the tower is at or above its height, and shown again if
            // the tower drops back below it, for example after blocks fall.
            if (th.currentHeight >= th.targetHeight)
            {
                starTransform.GetComponent<Star>().SetInvisible();
            }
            else
            {
                starTransform.GetComponent<Star>().SetVisible();
            }

            if (th.currentHeight >= th.targetMaxHeight)
            {
                starTransformRecord.GetComponent<Star>().SetInvisible();
            }
            else
            {
                starTransformRecord.GetComponent<Star>().SetVisible();
            }
        }
    }
}
