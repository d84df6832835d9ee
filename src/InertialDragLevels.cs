/*
 * Builds the level-select grid for the world chosen in GameMain and lets the player move between
 * pages by swiping or with the next and previous buttons. Start wires the buttons, then lays the
 * levels out page by page. An unlocked level gets its world's button prefab; a locked level gets
 * the locked prefab. While dragging, the touch handlers move the whole grid with the finger. On
 * release, a swipe past the threshold turns exactly one page, and Update then tweens the grid so
 * the current page sits at x = -page × SpaceBetweenPages. Tapping an unlocked level starts it;
 * Escape or the back button loads the world menu.
 */
using UnityEngine;
using System.Collections;

public class InertialDragLevels : MonoBehaviour
{
    [SerializeField] private GameObject Star;
    /// <summary>
    /// Indexes 0 to 3 hold the unlocked level button for worlds 1 to 4, and index 4 holds the
    /// locked level. The first four need a ButtonLevel component.
    /// </summary>
    [SerializeField] private GameObject[] LevelsPrefab;
    [SerializeField] private Font FontSelected;
    #region MEMBERS
    /// <summary>
    /// The grid holds Pages × MaxLevelsX_PerPage × MaxLevelsY_PerPage levels; the defaults give 1 ×
    /// 6 × 2 = 12.
    /// </summary>
    [SerializeField]private int Pages = 1;
    [SerializeField]private float SpaceBetweenPages = 7;
    [SerializeField]private float MaxLevelsX_PerPage = 6;
    [SerializeField]private float MaxLevelsY_PerPage = 2;
    [SerializeField]private float SpaceBetweenX = 2;
    [SerializeField]private float SpaceBetweenY = .5f;

    [SerializeField]private float OffsetPositionY =  1;
    [SerializeField]private float OffsetPositionX = 2.5f;
    [SerializeField] private Button _nextPageButton;
    [SerializeField] private Button _previousPageButton;
    [SerializeField] private Button _backButton;

    private GameObject[] Levels;
    private ButtonLevel[] Buttons;
    private GameObject[] PagesLocationsRight;
    private GameObject[] PagesLocationsLeft;
    private Vector3 InitialPosition;
    private Vector3 StartScreenPoint;
    private Vector3 Offset;
    private Vector3 CurScreenPoint;
    private Vector3 CurPosition;
    /// <summary>
    /// Set from a page button's ClickDown until its Click, so pressing that button does not also
    /// start a drag.
    /// </summary>
    private bool PressRight = false;
    private bool PressLeft = false;

    private int _currentPage;

    private bool _dragging;
    private bool _stopITween;
    
    /// <summary>
    /// A pending request for Update to tween the grid to _currentPage.
    /// </summary>
    private bool _centerCurrentPage;

    [SerializeField]private float _dragThreshold = 10.0f;
    [SerializeField] protected bool _withDrag = true;

    #endregion

    void Start()
    {
        _nextPageButton.Click += RightClick;
        _nextPageButton.ClickDown += RightClickDown;
        _previousPageButton.Click += LeftClick;
        _previousPageButton.ClickDown += LeftClickDown;
        _backButton.setClick(BackClick);

        // These fixed sizes bound the grid: it must hold no more than 130 levels, and Pages must
        // be no more than 50.
        Levels = new GameObject[130];
        Buttons = new ButtonLevel[160];
        PagesLocationsRight = new GameObject[5 * 10];
        PagesLocationsLeft = new GameObject[5 * 10];


        CreateLevelGrid();
    }
    
    #region UPDATES
    void Update()
    {
        #region TOUCH API
        // Touches are ignored while either page button is held down.
        if (_withDrag && !PressLeft && !PressRight)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                    touchDown(touch.position);
                if (touch.phase == TouchPhase.Moved)
                    touchMove(touch.position);
                if (touch.phase == TouchPhase.Ended)
                    touchUp(touch.position);
            }
        }
        #endregion

        if (Input.GetKeyUp(KeyCode.Escape))
            gotoWorldSelectMenu();

        // A stop request wins for this frame; a pending center request waits for a later Update.
        if (_stopITween)
        {
            iTween.Stop(this.gameObject);
            _stopITween = false;
        }
        else if (_centerCurrentPage)
        {
            centerCurrentPage();
            _centerCurrentPage = false;
        }
    }
    #endregion

    #region DRAGGING/CLICKING
    void touchDown(Vector3 position)
    {
        _stopITween = true;
        InitialPosition = Camera.main.WorldToScreenPoint(this.gameObject.transform.position);
        StartScreenPoint = new Vector3(Input.mousePosition.x, transform.position.y, InitialPosition.z);
        // Seeding CurScreenPoint with the start point keeps overThreshold false until the finger
        // actually moves, so a plain tap is never judged on values left over from an earlier drag.
        CurScreenPoint = StartScreenPoint;
        CurPosition = Camera.main.ScreenToWorldPoint(StartScreenPoint);
        Offset = transform.position - CurPosition;
    }

    void touchMove(Vector3 position)
    {
        CurScreenPoint = new Vector3(Input.mousePosition.x, transform.position.y, InitialPosition.z);
        CurPosition = Camera.main.ScreenToWorldPoint(CurScreenPoint) + Offset;
        CurPosition.y = transform.position.y;
        CurPosition.z = transform.position.z;

        // The grid is not clamped while dragging; the page range is enforced only on release, by
        // gotoNextPage and gotoPreviousPage.
        transform.position = CurPosition;

        if (!_dragging)
        {
            if (overThreshold())
                _dragging = true;
        }
    }

    void touchUp(Vector3 position)
    {
        // A swipe past the threshold turns one page however far it went. A leftward finger goes
        // forward and a rightward one goes back, clamped at the first and last page.
        if (overThreshold())
        {
            if (StartScreenPoint.x > CurScreenPoint.x)
            {
                gotoNextPage();
            }
            else
            {
                gotoPreviousPage();
            }

            // Clearing _dragging a frame later makes the level button ignore the click raised by
            // the same release.
            StartCoroutine(YieldDraggingEnd());
        }
        else
        {
            // A tap: the grid tweens back to the current page, and _dragging is cleared at once so
            // the level's click is not blocked.
            _dragging = false;
            _centerCurrentPage = true;
        }
    }
    #endregion

    void CreateLevelGrid()
    {
        // Without GameMain, world stays 1 and every slot gets the locked prefab.
        int world = 1;
        if (GameMain.Instance != null)
        {
            world = GameMain.Instance.getSelectedWorld();
        }
        LevelData level = null;

        // indx counts across all pages row by row, and the level number is indx + 1. With 6 × 2
        // per page, page 0 holds levels 1–12 (1–6 on the top row), and page 1 starts at 13.
        int indx = 0;
        for (int p = 0; p < Pages; p++)
        {
            for (int y = 0; y < MaxLevelsY_PerPage; y++)
            {
                for (int x = 0; x < MaxLevelsX_PerPage; x++)
                {
                    // Pages lie SpaceBetweenPages apart along +x, and rows step down by
                    // SpaceBetweenY. With the defaults, page 0, column 2, row 1 lands at (0 + 4 +
                    // 2.5, -0.5 + 1) = (6.5, 0.5).
                    Vector3 pos = new Vector3(SpaceBetweenPages * p + (x * SpaceBetweenX + OffsetPositionX), y * -SpaceBetweenY + OffsetPositionY, 0);
                    if (GameMain.Instance != null)
                    {
                        level = GameMain.Instance.getLevelData(world, indx + 1);

                        // Only unlocked levels get a Buttons entry and a click handler. Buttons
                        // stays null at locked indexes, so those slots can never start a level.
                        if (!level.Locked)
                        {
                            if (world == 1)
                            {
                                Levels[indx] = Instantiate(LevelsPrefab[0], pos, Quaternion.identity) as GameObject;
                            }
                            else if (world == 2)
                            {
                                Levels[indx] = Instantiate(LevelsPrefab[1], pos, Quaternion.identity) as GameObject;
                            }
                            else if (world == 3)
                            {
                                Levels[indx] = Instantiate(LevelsPrefab[2], pos, Quaternion.identity) as GameObject;
                            }
                            else if (world == 4)
                            {
                                Levels[indx] = Instantiate(LevelsPrefab[3], pos, Quaternion.identity) as GameObject;
                            }

                            Buttons[indx] = Levels[indx].GetComponent<ButtonLevel>();
                            Buttons[indx].Click += ButtonClick;
                            Buttons[indx].setStars(level.Stars);
                            Buttons[indx].setText((indx + 1).ToString());
                        }
                        else
                        {
                            Levels[indx] = Instantiate(LevelsPrefab[4], pos, Quaternion.identity) as GameObject;
                        }
                    }
                    else
                    {
                        Levels[indx] = Instantiate(LevelsPrefab[4], pos, Quaternion.identity) as GameObject;
                    }

                    Levels[indx].name = "level" + (indx + 1).ToString();
                    // Parenting each level to this object lets the drag and the page tweens move
                    // the whole grid together.
                    Levels[indx].transform.parent = this.transform;
                    indx++;
                }
            }
            // Records the first and last level object of page p; with 12 per page, page 1 gets
            // Levels[12] and Levels[23].
            PagesLocationsRight[p] = Levels[p * (int)(MaxLevelsY_PerPage * MaxLevelsX_PerPage)];
            PagesLocationsLeft[p] = Levels[p * (int)(MaxLevelsY_PerPage * MaxLevelsX_PerPage) + ((int)(MaxLevelsY_PerPage * MaxLevelsX_PerPage) - 1)];
        }
    }

    #region INPUTS
    void ButtonClick(Button button, Vector3 pointer)
    {
        // Clicks raised by the release that ends a swipe are dropped.
        if (_dragging)
            return;

        if (button.audio != null &&
                button.audio.enabled)
            GameMain.Instance.Sound.playSound(button.audio.clip);

        bool found = false;
        int indx = 0;

        // Each world branch runs the same search: the clicked button's index in Buttons, plus one,
        // is its level number. If the selected world is outside 1..4, nothing starts.
        if (GameMain.Instance.getSelectedWorld() == 1)
        {
            while (!found)
            {
                if (Buttons[indx] == button)
                {
                    GameMain.Instance.gotoLevel(GameMain.Instance.getSelectedWorld(), indx + 1);
                    found = true;
                }
                else
                {
                    indx++;
                }
            }
        }
        else if (GameMain.Instance.getSelectedWorld() == 2)
        {
            while (!found)
            {
                if (Buttons[indx] == button)
                {
                    GameMain.Instance.gotoLevel(GameMain.Instance.getSelectedWorld(), indx + 1);
                    found = true;
                }
                else
                {
                    indx++;
                }
            }
        }
        else if (GameMain.Instance.getSelectedWorld() == 3)
        {
            while (!found)
            {
                if (Buttons[indx] == button)
                {
                    GameMain.Instance.gotoLevel(GameMain.Instance.getSelectedWorld(), indx + 1);
                    found = true;
                }
                else
                {
                    indx++;
                }
            }
        }
        else if (GameMain.Instance.getSelectedWorld() == 4)
        {
            while (!found)
            {
                if (Buttons[indx] == button)
                {
                    GameMain.Instance.gotoLevel(GameMain.Instance.getSelectedWorld(), indx + 1);
                    found = true;
                }
                else
                {
                    indx++;
                }
            }
        }
    }

    void RightClick(Button button, Vector3 pointer)
    {
        if (button.audio != null &&
                button.audio.enabled)
            GameMain.Instance.gameObject.GetComponent<SoundManager>().playSound(button.audio.clip);

        // Releasing the button clears PressRight, which lets swipes through again, and then turns
        // one page forward.
        PressRight = false;

        gotoNextPage();
    }

    void RightClickDown(Button button, Vector3 pointer)
    {
        // Set on press so that Update stops handling touches until the button is released.
        PressRight = true;
    }

    void LeftClick(Button button, Vector3 pointer)
    {
        if (button.audio != null &&
                button.audio.enabled)
            GameMain.Instance.gameObject.GetComponent<SoundManager>().playSound(button.audio.clip);

        PressLeft = false;

        gotoPreviousPage();
    }

    void LeftClickDown(Button button, Vector3 pointer)
    {
        // Set on press so that Update stops handling touches until the button is released.
        PressLeft = true;
    }

    void BackClick(Button button, Vector3 pointer)
    {
        if (button.audio != null &&
                button.audio.enabled)
            GameMain.Instance.Sound.playSound(button.audio.clip);
 
        gotoWorldSelectMenu();
    }


    private void gotoWorldSelectMenu()
    {
        // Loads the scene named MenuWorlds in place of this one.
        Application.LoadLevel("MenuWorlds");
    }
    #endregion

    #region PRIVATE METHODS
    bool overThreshold()
    {
        return Mathf.Abs(StartScreenPoint.x - CurScreenPoint.x) > _dragThreshold;
    }

    IEnumerator YieldDraggingEnd()
    {
        yield return null;

        _dragging = false;
    }

    void gotoNextPage()
    {
        _currentPage++;

        // Stops at the last page, Pages - 1. With a single page, the grid still recenters on page
        // 0.
        if (_currentPage >= Pages)
            _currentPage = Pages - 1;

        _centerCurrentPage = true;

    }

    void gotoPreviousPage()
    {
        _currentPage--;

        if (_currentPage < 0)
            _currentPage = 0;

        _centerCurrentPage = true;
    }

    void centerCurrentPage()
    {
        // Page n is shown by moving this parent to x = -n × SpaceBetweenPages. For page 1 with the
        // default spacing this is -7, which cancels the +7 at which page 1's levels were placed.
        Vector3 toPosition = new Vector3(_currentPage * -SpaceBetweenPages,
                    transform.position.y, transform.position.z);
        
        iTween.MoveTo(this.gameObject, iTween.Hash("position", toPosition, "easetype", iTween.EaseType.easeOutExpo));
    }
    #endregion
}
