/*
 * Sizes the visible page to one screen of buttons and passes its settings to the LevelsGrid on its
 * first child and to the ButtonsScrollPager on the same object. The first child must exist and
 * carry both the LevelsGrid and the GridLayoutGroup. Page size and cell size both come from the
 * locked-level prefab's RectTransform. Apply pushes every setting, including rows, spacing and
 * page count, while Build only copies the level settings and rebuilds the grid and pager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

////////////////////////////////////////////////////////////////////
// Провайдер сетки выбора уровней на основе UnityEngine.UI.GridLayoutGroup. 
// Компонент создается автоматически вместе с ButtonsScrollPager и LevelsGrid.
////////////////////////////////////////////////////////////////////

[RequireComponent(typeof(ButtonsScrollPager))]
public class LevelsView : MonoBehaviour {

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

	// Всего уровней.
	[Tooltip("Total levels count")] 
	public int levelsCount = 100;
	// Уровней доступно изначально.
	[Tooltip("Available levels count")] 
	public int levelsAvailable = 50;
	// Колонки кнопок на странице.
	[Tooltip("Button columns per page")] 
	public int columns = 4;
	// Строки кнопок на странице.
	[Tooltip("Button rows per page")] 
	public int rows = 4;
	// Расстояние между кнопками.
	[Tooltip("Buttons spacing")] 
	public Vector2 buttonSpacing = Vector2.zero;


	//////////////////////////////////
	// События (public)
	//////////////////////////////////

	// Вызывается при создании кнопок сетки выбора уровня (обеспечение связи вызывающих/вызываемых объектов)
	private UnityAction<int /* level_index */> onLevelSelected;

	// Вызывается при нажатии на кнопку
	public UnityAction<int /* level_index */> OnLevelSelected
	{
		// Stores the callback and also writes it into the grid, whose buttons are the ones that
		// call it. The buttons read the grid's field at click time, so setting this before or
		// after Build works the same.
		set
		{
			// GetChild(0) throws if the view has no children, so the grid object must already be
			// in place when this is set.
			var grid = transform.GetChild(0).GetComponent<LevelsGrid>();
			if(grid != null)
				grid.OnLevelSelected = value;
			this.onLevelSelected = value;
		}
		get
		{
			return this.onLevelSelected;
		}
	}

	#endregion
	/////////////////////////////////////////////

	/////////////////////////////////////////////
	#region Методы сетки. Применение настроек.
	/////////////////////////////////////////////

	/////////////////////////////////////////////
	// Применить настройки к LevelsGrid и GridLayoutGroup.
	/////////////////////////////////////////////
	public void Apply(bool build = false)
	{
		// Применить настройки к ScrollPager
		var rt = levelLocked.GetComponent<RectTransform>().sizeDelta;
		// Page width is one cell plus spacing per column: a 100 by 100 locked prefab, spacing 10
		// and 4 columns give 440. Height uses rows in the same way.
		this.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
			(rt.x + buttonSpacing.x) * columns);
		this.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
            (rt.y + buttonSpacing.y) * rows);

		// Применить настройки к LevelsGrid и строить, если флаг
		var go = transform.GetChild(0).gameObject;
		if(go != null)
		{
			var grid = go.GetComponent<LevelsGrid>();
			if(grid != null) // Получен компонент GridLayout
			{
				grid.buttonLevelSelect = this.buttonLevelSelect;
				grid.levelLocked = this.levelLocked;
				grid.levelsCount = this.levelsCount;
				grid.levelsAvailable = this.levelsAvailable;
				grid.columns = this.columns;
				
				if(build)  // Создать сетку кнопок согласно новым настройками
					grid.Build();
			}
			
			var gl = go.GetComponent<GridLayoutGroup>();
			if(gl != null)
			{
				gl.spacing = buttonSpacing;
				// Cells take the locked prefab's size, so selectable buttons are laid out at that
				// size too.
				gl.cellSize = rt;
				gl.constraintCount = rows; // Немного странно, но constraintCount = rows (количество строк) = высота страницы в единицах
			}
		}

		// Сформировать количество страниц
		var lsp = this.gameObject.GetComponent<ButtonsScrollPager>();
		if(lsp != null)
		{
			// Uses the same page arithmetic as LevelsGrid: 100 levels at 4 by 4 give 7 pages, so
			// the pager and the grid width agree.
			var constCol = rows * columns; // Максимальное количество кнопок  на странице (количество отображаемых на странице уровней)
			var sceneGridPagesPerCount = Mathf.CeilToInt((float)levelsCount / constCol ); // Количество экранов

			// The pager only gets the new count here; it rebuilds only when build is true.
			lsp.pages = sceneGridPagesPerCount;
			if(build)
				lsp.Build();
		}
	}

	/////////////////////////////////////////////
	// Сформировать сетку кнопок согласно параметрам
	/////////////////////////////////////////////
	public void Build()
	{
		// Unlike Apply, this leaves rows, spacing, cell size and page count as they are, so those
		// come from the last Apply or from the scene setup.
		var go = transform.GetChild(0).gameObject;
		if(go != null)
		{
			var grid = go.GetComponent<LevelsGrid>();
			if(grid != null) // Получен компонент GridLayout
			{
				grid.buttonLevelSelect = this.buttonLevelSelect;
				grid.levelLocked = this.levelLocked;
				grid.levelsCount = this.levelsCount;
				grid.levelsAvailable = this.levelsAvailable;
				grid.columns = this.columns;
				
				// Создать сетку кнопок согласно параметрам
				grid.Build();
			}
		}

		// Вызов контроллера страницы
		var lsp = this.gameObject.GetComponent<ButtonsScrollPager>();
		if(lsp != null)
			lsp.Build();
	}

	#endregion
	/////////////////////////////////////////////
}
