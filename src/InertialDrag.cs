/*
 * Scrolls a row of four world-select buttons sideways under a finger and snaps the row to one of
 * four pages, with page n resting at x = -n × _spaceBetweenPages. The touch handlers move the
 * transform directly while dragging and leave requests in _stopITween or _centerCurrentPage.
 * Update acts on those requests after it has handled the touches, either stopping the running
 * iTween or moving to _currentPage. The _dragging flag is cleared one frame after a swipe ends, so
 * the world buttons ignore the click that the release raises. Tapping a world button whose x scale
 * is at least 0.9 starts that world through GameMain.
 */
using UnityEngine;
using System.Collections;

public class InertialDrag : MonoBehaviour
{
    [SerializeField]private Button m_world1;

    [SerializeField]private Button m_world2;

    [SerializeField]private Button m_world3;

    [SerializeField]private Button m_world4;

    private Vector3 _initialPosition;
    private Vector3 _startScreenPoint;
    private Vector3 _offset;
    private Vector3 _currentScreenPoint;
    private Vector3 _currentPosition;

    private int _currentPage;

    private bool _dragging;
    private bool _stopITween;
    private CenterCurrentPage _centerCurrentPage;

    [SerializeField]protected bool _withLimits;
    [SerializeField]private float _spaceBetweenPages = 1.0f;
    [SerializeField]private float _dragThreshold = 10.0f;
    [SerializeField]protected bool _withDrag = true;
    [SerializeField] protected bool _enabled = true;

    public enum CenterCurrentPage { No, Yes, WithITween }

    /// <summary>
    /// Passes a change of state on to all four world buttons; setting the value it already has does
    /// nothing.
    /// </summary>
    public bool _Enabled
    {
        get { return _enabled; }
        set
        {
            if (value && !_enabled ||
                !value && _enabled)
            {
                _enabled = value;
                m_world1._Enabled = _enabled;
                m_world2._Enabled = _enabled;
                m_world3._Enabled = _enabled;
                m_world4._Enabled = _enabled;
            }
        }
    }

    void Start()
    {
        m_world1.Click += World1Click;
        m_world2.Click += World2Click;
        m_world3.Click += World3Click;
        m_world4.Click += World4Click; 

        // Worlds are numbered from 1 and pages from 0, so world 3 opens on page 2. The Yes request
        // makes the first Update jump there without a tween.
        _currentPage = GameMain.Instance.getSelectedWorld() - 1;
        _centerCurrentPage = CenterCurrentPage.Yes;
    }
    

    void Update()
    {
        if (_enabled && _withDrag)
        {
            #region TOUCH API
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                    touchDown(touch.position);
                if (touch.phase == TouchPhase.Moved)
                    touchMove(touch.position);
                if (touch.phase == TouchPhase.Ended)
                    touchUp(touch.position);
            }
            #endregion
        }

        // A stop request takes priority. If it arrives while centering is pending, the center
        // request is skipped in this frame and runs on a later Update.
        if (_stopITween)
        {
            iTween.Stop(gameObject);
            _stopITween = false;
        }
        else if (_centerCurrentPage != CenterCurrentPage.No)
        {
            centerCurrentPage(_centerCurrentPage);
            _centerCurrentPage = CenterCurrentPage.No;
        }
    }

    private void touchDown(Vector3 position)
    {
        _stopITween = true;
        // The object's screen position is saved here. Its z (depth from the camera) is reused for
        // every conversion back to world space, and touchUp converts it back to find the x where
        // the drag began.
        _initialPosition = Camera.main.WorldToScreenPoint(this.gameObject.transform.position);
        _startScreenPoint = new Vector3(position.x, transform.position.y, _initialPosition.z);
        _currentPosition = Camera.main.ScreenToWorldPoint(_startScreenPoint);
        // The offset between the object and the world point under the finger stops the row from
        // jumping to centre on the finger when a drag starts.
        _offset = transform.position - _currentPosition;
    }

    private void touchMove(Vector3 position)
    {
        _currentScreenPoint = new Vector3(position.x, transform.position.y, _initialPosition.z);
        _currentPosition = Camera.main.ScreenToWorldPoint(_currentScreenPoint) + _offset;
        _currentPosition.y = transform.position.y;
        _currentPosition.z = transform.position.z;

        // With limits on, x is kept between 0 (first page) and -3 pages (fourth page). With
        // spacing 1.0, a drag to x = 0.4 stays at 0 and a drag to -3.5 stays at -3.
        if (_withLimits)
        {
            if (_currentPosition.x > 0)
            {
                _currentPosition.x = 0;
            }
            else if (_currentPosition.x < -(_spaceBetweenPages * 3))
            {
                _currentPosition.x = -(_spaceBetweenPages * 3);
            }
        }
        
        transform.position = _currentPosition;   

        // Once the finger has gone past the threshold, the touch counts as a swipe until release,
        // even if the finger comes back.
        if (!_dragging)
        {
            if (overThreshold())
                _dragging = true;
        }
    }

    private void touchUp(Vector3 position)
    {
        if (overThreshold())
        {
            // This is the world distance travelled since touchDown. With pages 1.0 apart, starting
            // at -1 and releasing at -1.6 gives 0.6.
            float deltaPosition = Mathf.Abs(Mathf.Abs(Camera.main.ScreenToWorldPoint(_initialPosition).x) - Mathf.Abs(transform.position.x));
            // A move of 0.2 to 1.5 pages turns exactly one page in the swipe's direction; shorter
            // and longer moves snap to the page nearest the current x. With spacing 1.0, a move of
            // 0.1 snaps back, 0.6 turns one page, and 2.3 snaps to the nearest page.
            if (deltaPosition < _spaceBetweenPages * 1.5f)
            {
                if (deltaPosition < _spaceBetweenPages * .2f)
                {
                    calcCurrentPage();
                    _centerCurrentPage = CenterCurrentPage.WithITween;
                }
                else
                {
                    // A finger moving left (screen x falling) pulls the row left, which brings the
                    // next page into view.
                    if (_startScreenPoint.x > _currentScreenPoint.x)
                    {
                        gotoNextPage();
                    }
                    else
                    {
                        gotoPreviousPage();
                    }
                }
            }
            else
            {
                calcCurrentPage();
                _centerCurrentPage = CenterCurrentPage.WithITween;
            }

            // Clearing _dragging a frame later keeps the world button's click, raised by the same
            // release, from counting as a tap.
            StartCoroutine(YieldDraggingEnd());
        }
        else
        {
            // A move under the threshold is a tap: the row jumps back to the current page without
            // a tween, and _dragging is cleared so the button click goes through.
            _dragging = false;
            _centerCurrentPage = CenterCurrentPage.Yes;
        }
     }

    void World1Click(Button button, Vector3 pointer)
    {
        if (_dragging)
            return;

        // Only a button scaled to at least 0.9 on x responds; a smaller one plays no sound and
        // does not navigate.
        if (m_world1.gameObject.transform.localScale.x >= 0.9f)
        {
            if (button.audio != null &&
                button.audio.enabled)
                GameMain.Instance.Sound.playSound(button.audio.clip);

            GameMain.Instance.gotoWorld(1);
        }
    }

    void World2Click(Button button, Vector3 pointer)
    {
        if (_dragging)
            return;

        
        if (m_world2.gameObject.transform.localScale.x >= 0.9f)
        {
            if (button.audio != null &&
                button.audio.enabled)
                GameMain.Instance.Sound.playSound(button.audio.clip);

            GameMain.Instance.gotoWorld(2);
        }
    }

    void World3Click(Button button, Vector3 pointer)
    {
        if (_dragging)
            return;

        if (m_world3.gameObject.transform.localScale.x >= 0.9f)
        {
            if (button.audio != null &&
                button.audio.enabled)
                GameMain.Instance.Sound.playSound(button.audio.clip);

            GameMain.Instance.gotoWorld(3);
        }
    }

    void World4Click(Button button, Vector3 pointer)
    {
        if (_dragging)
            return;


        if (m_world4.gameObject.transform.localScale.x >= 0.9f)
        {
            if (button.audio != null &&
                button.audio.enabled)
                GameMain.Instance.Sound.playSound(button.audio.clip);

            GameMain.Instance.gotoWorld(4);
        }
    }

#region PRIVATE METHODS
    /// <summary>
    /// Compares the horizontal distance in screen pixels, not world units, against _dragThreshold.
    /// </summary>
    private bool overThreshold()
    {
        return Mathf.Abs(_startScreenPoint.x - _currentScreenPoint.x) > _dragThreshold;
    }

    IEnumerator YieldDraggingEnd()
    {
        yield return null;

        _dragging = false;
    }

    void calcCurrentPage()
    {
        // Rounds x, which is zero or negative here, to the nearest page. With spacing 1.0, x =
        // -1.3 gives 1.8 / 1, truncated to 1, and x = -1.6 gives 2.1, truncated to 2. The result
        // is then clamped to pages 0..3.
        _currentPage = (int)(Mathf.Abs(transform.position.x - _spaceBetweenPages / 2.0f) / _spaceBetweenPages);

        if (_currentPage < 0)
            _currentPage = 0;
        else if (_currentPage > 3)
            _currentPage = 3;
    }

    void gotoNextPage()
    {
        _currentPage++;

        if (_currentPage > 3)
            _currentPage = 3;

        _centerCurrentPage = CenterCurrentPage.WithITween;

    }

    void gotoPreviousPage()
    {
        _currentPage--;

        if (_currentPage < 0)
            _currentPage = 0;

        _centerCurrentPage = CenterCurrentPage.WithITween;
    }

    void centerCurrentPage(CenterCurrentPage centerCurrentPage)
    {
        // Page 2 with spacing 1.0 goes to x = -2; y and z keep their current values.
        Vector3 toPosition = new Vector3(_currentPage * -_spaceBetweenPages,
                    transform.position.y, transform.position.z);
        
        if (centerCurrentPage == CenterCurrentPage.WithITween)
        {
            // The tween uses a speed rather than a fixed duration, so a farther page takes longer
            // to reach.
            iTween.MoveTo(gameObject, iTween.Hash("position", toPosition, "easetype", iTween.EaseType.easeOutExpo, "speed", 3f));
        }
        else
        {
            gameObject.transform.position = toPosition;
        }
    }

#endregion
}
