/*
 * Fills this object's GridLayoutGroup with one button per level, grouped into pages of
 * constraintCount rows by columns columns that lie side by side horizontally. Build clears the old
 * children and widens the container to fit every page. It then creates children row by row: the
 * first row of every page, then the second row of every page, and so on. Buttons numbered up to
 * levelsAvailable and levelsCount come from the selectable prefab and report their number through
 * OnLevelSelected; the rest, up to the end of the last page, are locked copies. LevelsView copies
 * its settings into this component before calling Build.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

////////////////////////////////////////////////////////////////////
// Провайдер сетки кнопок выбора уровней для UnityEngine.UI.GridLayoutGroup.
// Поддерживает динамическое создание сетки по параметрам, статическую сетку, доступность/блокировку уровней.
// Компонент создается автоматически вместе с UnityEngine.UI.GridLayoutGroup.
////////////////////////////////////////////////////////////////////

[RequireComponent(typeof(GridLayoutGroup))]
public class LevelsGrid : MonoBehaviour {

	/////////////////////////////////////////////
	#region Поля
	/////////////////////////////////////////////

	//////////////////////////////////
	// Префабы кнопок (public)
	//////////////////////////////////

	// Префаб для кнопки выбора доступного уровня. 
	[Tooltip("Prefab for level selection button")]
	public GameObject buttonLevelSelect;
	// Префаб для кнопки заблокированного уровня. 
	[Tooltip("Prefab for locked level")]
	public GameObject levelLocked;


	//////////////////////////////////
	// Настройки сетки (public)
	//////////////////////////////////

	// Создание сетки при старте.
	[Tooltip("Build on start")] 
	public bool buildOnStart = true;
	// Всего уровней.
	[Tooltip("Total levels count")] 
	public int levelsCount = 100;
	// Уровней доступно изначально.
	[Tooltip("Available levels count")] 
	public int levelsAvailable = 50;
	// Колонки кнопок на странице.
	[Tooltip("Button columns per page")] 
	public int columns = 4;


	//////////////////////////////////
	// События (public)
	//////////////////////////////////

	// Событие выбора уровня.
	public UnityAction<int /* level_index */> OnLevelSelected;

	#endregion
	/////////////////////////////////////////////

	/////////////////////////////////////////////
	#region Методы сетки
	/////////////////////////////////////////////

	/////////////////////////////////////////////
	// При загрузке сцены создавать сетку, если включено автосоздание
	/////////////////////////////////////////////
	private void Start()
	{
		// Build can also be called later, for example from LevelsView, and each call replaces all
		// children.
		if(buildOnStart) // При создании компонента поставлен флаг создания сетки при старте
			Build();
	}

	/////////////////////////////////////////////
	// Построение сетки
	// Строит сетку на основе UnityEngine.UI.GridLayoutGroup
	// Строит заполнением доступных колонок, далее следующие строки - вниз.
	/////////////////////////////////////////////
	public void Build()
	{		
		// Очистить существующие элементы
		// Очищать придется до конца, иначе образуются дыры при расчетах (т.к. childCount считает все объекты вместе со созданными)
		for (int i = gameObject.transform.childCount - 1; i >= 0; i--) {
			// DestroyImmediate is used because Destroy only removes objects at the end of the
			// frame, so the new buttons would otherwise sit beside the old ones in the child list.
			GameObject.DestroyImmediate(gameObject.transform.GetChild(i).gameObject);
		}	
		
		var grid = gameObject.GetComponent<GridLayoutGroup>();
		// Создаем сетку
		var constraint = grid.constraintCount; // Параметр rows - количество строк
		// With constraintCount 4 and 4 columns, a page holds 16 buttons, so 100 levels need
		// CeilToInt(100 / 16) = 7 pages.
		var constCol = constraint*columns; // Кнопки группы на одной странице
		// Ширина контейнера = (ширина ячейки + spacing) * количество страниц * колонки - spacing
		var sceneGridPagesPerRowCount = Mathf.CeilToInt((float)levelsCount / constCol); // Страниц (групп по constraint*columns элементов).
		// Continuing the example with cells 100 wide and spacing 10: (100 + 10) * 7 * 4 - 10 =
		// 3070, which is 28 cells in one row with no trailing gap.
		float width = (grid.cellSize.x + grid.spacing.x) * sceneGridPagesPerRowCount * columns - grid.spacing.x;

		RectTransform gridRT = (RectTransform)transform; 
		gridRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width); // Ширина одна (не переменная), высота - из-за UI.GridLayoutGroup высоту переадресует)

		for(var idRow = 0; idRow < constraint; idRow++) // Строка grid
		{
			// For each grid row this walks every page in turn, so consecutive children are one
			// page row after another.
			for (var i = 0; i < sceneGridPagesPerRowCount; i++) // Текущий ряд страниц. Этот цикл повторяет страницу для вертикального скроллинга.
			{
				for(var idCol = 0; idCol < columns; idCol++) //idCol - Номер текущего элемента grid в строке для размещения
				{
					// With 4 columns and 16 buttons per page, row 1, page 2, column 3 gives 3 +
					// 2*16 + 1*4 + 1 = 40. So the second row of the third page shows levels 37 to
					// 40.
					int curButton = idCol+i*constCol+idRow*columns+1; // i*constCol переходит на СЛЕДУЮЩУЮ страницу, +idRow переходит на СЛЕДУЮЩУЮ СТРОКУ страницы. +1 - начинаем индекс с 1, а не с 0
					GameObject newBtn;
					// Numbers above levelsAvailable or levelsCount still take a cell, so each locked
					// slot keeps the position of the level it stands for and every page is full.
					if(curButton <= levelsAvailable && curButton <= levelsCount) // Отображать в доступные уровни текущий индекс?
					{
						var idx = curButton;
						newBtn = Instantiate(buttonLevelSelect) as GameObject; 
						newBtn.GetComponentInChildren<Text>().text = (idx).ToString(); // Индексация с 1
						int levelIndexLocal = idx; // Для замыкания - обратиться из лямбды к idx - это будет всегда последний созданный idx (for перестанет)

						newBtn.GetComponent<Button>().onClick.AddListener( () => {
							if(OnLevelSelected != null)
								OnLevelSelected(levelIndexLocal); // Пришлось ввести локальную переменную (см. выше why)
						});
					}
					else
					{
						newBtn = Instantiate(levelLocked); // Заблокированный уровень (может отсутствовать)
					}
					
					// Passing false keeps the prefab's local layout values instead of recomputing
					// them from world space. Every page is filled, so 7 pages of 16 give 112 cells.
					newBtn.transform.SetParent(transform,false);
				}
			}
		}
	}

	#endregion
	/////////////////////////////////////////////
}
