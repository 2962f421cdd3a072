/*
 * Scrolls a horizontal strip of level pages. The children of this transform are the pages, sorted
 * left to right. A mouse or single-finger drag moves the target positionNew, and every frame the
 * strip eases toward it at a speed set by timeMove. On release, the strip steps to a neighbor page
 * or snaps to the nearest page, then recolors the page indicators. Page k's target is
 * pages[0].position - pages[k].position, so with pages at x 0, 10 and 20, page 2 sits at x -20.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollLevels : Listener
{

    public static ScrollLevels instance { get; private set; }

    /// <summary>
    /// Sorted left to right in Awake; index k here is page k everywhere else in the class.
    /// </summary>
    List<Transform> pages = new List<Transform>();
    public List<tk2dSprite> pagesIndicator = new List<tk2dSprite>();

    /// <summary>
    /// Drag limits in local x. With pages at x 0, 10 and 20, max_x is 1 and min_x is -21, so the
    /// strip travels one unit past either end before drags are damped.
    /// </summary>
    float max_x;
    float min_x;

    [HideInInspector]
    public int page_curr_index;
    [HideInInspector]
    public int page_next_index_left;
    [HideInInspector]
    public int page_next_index_right;

    /// <summary>
    /// Pointer positions in main_camera world space: where the current drag began and where the
    /// pointer was last frame.
    /// </summary>
    Vector2 positionTouchStart = Vector2.zero;
    Vector2 positionTouchLast = Vector2.zero;

    /// <summary>
    /// positionCurrent is the strip's local position when the drag began; positionNew is the target
    /// that Update eases toward.
    /// </summary>
    Vector3 positionCurrent;
    Vector3 positionNew;

    /// <summary>
    /// timeTouch counts the seconds during which the strip lags more than 0.2 units behind its
    /// target. timeMove scales the easing speed and drifts back toward 7.
    /// </summary>
    float timeTouch;
    float timeMove;

    Vector2 direction = Vector2.zero;
    public Camera main_camera;

    float distancePages;

    /// <summary>
    /// Set while more than one finger is down. The next single-finger move then restarts the drag
    /// from the current finger and strip positions.
    /// </summary>
    bool flagCorrect;

    /// <summary>
    /// Chooses the touch path in Update. Nothing in this class assigns it, so it keeps its default
    /// false.
    /// </summary>
    bool isTouchSupport;

    public override void Awake()
    {
        base.Awake();
        instance = this;
        positionTouchLast = positionTouchStart = Vector2.zero;
        positionNew = positionCurrent = transform.localPosition;

        page_curr_index = 0;
        page_next_index_left = GetNextPageIndexLeft(page_curr_index);
        // pages is still empty here, so Count - 1 is -1 and the right neighbor comes out as 1.
        page_next_index_right = GetNextPageIndexRight(page_curr_index);

        for (int i = 0; i < transform.childCount; i++)
        {
            pages.Add(transform.GetChild(i).transform);
        }

        // Sorting by world x makes index 0 the leftmost page, which the page targets and limits
        // below rely on.
        pages.Sort(delegate(Transform i1, Transform i2)
        {
            return i1.transform.position.x.CompareTo(i2.transform.position.x);
        });
        max_x = pages[0].position.x + 1;
        min_x = pages[pages.Count-1].position.x * -1 - 1;

        // Spacing of the first two pages, used as the snap window, so Awake needs at least two
        // child pages.
        distancePages = Vector3.Distance(pages[0].position, pages[1].position);


        // Sorted the same way so that indicator i lines up with page i.
        pagesIndicator.Sort(delegate (tk2dSprite i1, tk2dSprite i2)
        {
            return i1.transform.position.x.CompareTo(i2.transform.position.x);
        });
    }
    
   
    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    void  Update()
    {
        if(isTouchSupport)
            UpdateTouchSupport();
        else
            UpdateTouchNotSupport();
    }

    void UpdateTouchNotSupport()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A press anchors the pointer and strip positions and resets both timers, so the
            // release calculation starts fresh.
            positionTouchLast = positionTouchStart = (Vector2)main_camera.ScreenToWorldPoint(Input.mousePosition);
            positionCurrent = positionNew = transform.localPosition;

            timeTouch = 0;
            timeMove = 7;
            direction = Vector2.zero;
        }

        if (Input.GetMouseButtonUp(0))
        {

            if (Mathf.Abs(positionCurrent.x - positionNew.x) > 1f)
            { // если движение было одно большое то не доставать ближайньшую кривую, а шагнуть в сторону от текущей на одну

                // direction is last frame's pointer step reversed. Moving the pointer left gives
                // Vector2.right, so a leftward swipe advances to the page on the right; a pointer
                // held still gives zero and snaps instead.
                if (direction == Vector2.right)
                {

                    NextRight();
                }
                if (direction == (Vector2.right * -1))
                {
                    NextLeft();
                }
                if (direction == Vector2.zero)
                {
                    NextCurrent();
                }

                SwitchPageIndicator();
            }
            else
            {
                 NextCurrent();
            }


            //Скролинг
            float xoffset = Mathf.Abs(positionTouchLast.x - positionTouchStart.x);

            // A swipe of one unit or less counts as 5 units, so the release speed never comes from
            // a tiny offset.
            if (xoffset <= 1f)
                xoffset = 5f;

            // Drags of 0.1 s or less divide by 0.01 instead, so quick flicks get a high speed.
            float newSpeed = xoffset / (timeTouch <= 0.1f ? 0.01f : timeTouch);

            float deltaXFinal = Mathf.Abs(Mathf.Abs(transform.localPosition.x) - Mathf.Abs(positionNew.x));

            // For example, an 8-unit swipe over 0.5 s gives speed 16; with 4 units left to travel,
            // timeMove is 4. With 0 units left, the division gives infinity and the clamp makes it
            // 7.
            timeMove = Mathf.Clamp(newSpeed / deltaXFinal, 0.1f, 7f);

            // Clears the anchors so the next press sets them again.
            positionTouchLast = positionTouchStart = Vector3.zero;

        }


        if (Input.GetMouseButton(0))
        {
            if (flagCorrect) // Если гекущий мультитач
            {
                positionTouchLast = positionTouchStart = (Vector2)main_camera.ScreenToWorldPoint(Input.mousePosition);
                positionCurrent = positionNew = transform.localPosition;

                timeTouch = 0;
                timeMove = 7;
                direction = Vector2.zero;

                flagCorrect = false;
            }

            //Определяем направление свайпа, чтоб определить какую кривую подгружать.
            direction = ((new Vector2(positionTouchLast.x, 0)) - new Vector2(main_camera.ScreenToWorldPoint(Input.mousePosition).x, 0)).normalized;

            positionTouchLast = (Vector2)main_camera.ScreenToWorldPoint(Input.mousePosition);

            //переменная, считаем сколько ведём палец у экрана
            if (Mathf.Abs(transform.localPosition.x - positionNew.x) > .2f)
            {
                timeTouch += Time.deltaTime;
            }
            else
            {
                timeTouch = 0;
            }

            // Inside the limits, the strip follows the pointer one to one from where the drag
            // began.
            if ((transform.localPosition.x >= min_x) && (transform.localPosition.x <= max_x))
            {
                positionNew = (Vector3)((Vector2)positionCurrent + (positionTouchLast - positionTouchStart));

            }
            else if (transform.localPosition.x > max_x) // конец сдвиг вправо
            {
                // Past the right limit the drag is divided by x / max_x. At x = 2 with max_x = 1,
                // the strip follows at half speed.
                positionNew = (Vector3)((Vector2)positionCurrent + (positionTouchLast - positionTouchStart) / (Mathf.Abs(transform.localPosition.x / max_x)));
            }
            else // сдвиг влево
            {
                // Past the left limit the divisor grows with the overshoot. With min_x -21, max_x
                // 1 and x = -22, it is (1 + 1) / 1 = 2, so the drag is halved.
                positionNew = (Vector3)((Vector2)positionCurrent + (positionTouchLast - positionTouchStart) / (Mathf.Abs((Mathf.Abs(transform.localPosition.x - min_x) + max_x) / max_x)));
            }

            // Only x matters; y and z of the target are zeroed.
            positionNew.y = positionNew.z = 0;
        }

        // timeMove eases back toward 7, so a slow release speed such as 0.1 recovers gradually
        // over later frames.
        timeMove = Mathf.Lerp(timeMove, 7, Time.smoothDeltaTime * timeMove);
        // Each frame covers a fraction dt × timeMove of the remaining gap; with dt 0.016 and
        // timeMove 7, that is about 11%.
        transform.localPosition = Vector3.Lerp(transform.localPosition, positionNew, Time.smoothDeltaTime * timeMove);
    }

    void UpdateTouchSupport()
    {
        // Only a single finger scrolls; two or more set flagCorrect instead.
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                positionTouchLast = positionTouchStart = (Vector2)main_camera.ScreenToWorldPoint((Vector3)Input.GetTouch(0).position);
                positionCurrent = positionNew = transform.localPosition;

                timeTouch = 0;
                timeMove = 7;

                direction = Vector2.zero;
            }

            // Ending or cancelling the touch runs the same step-or-snap and speed calculation as
            // the mouse release.
            if ((Input.GetTouch(0).phase == TouchPhase.Ended) || (Input.GetTouch(0).phase == TouchPhase.Canceled)) // реагируем на отпускание
            {
                if (Mathf.Abs(positionCurrent.x - positionNew.x) > 1f)
                { // если движение было одно большое то не доставать ближайньшую кривую, а шагнуть в сторону от текущей на одну

                    if (direction == Vector2.right)
                    {

                        NextRight();
                    }
                    if (direction == (Vector2.right * -1))
                    {
                        NextLeft();
                    }
                    if (direction == Vector2.zero)
                    {
                        NextCurrent();
                    }

                    SwitchPageIndicator();
                }
                else
                {
                    NextCurrent();
                }


                //Скролинг
                float xoffset = Mathf.Abs(positionTouchLast.x - positionTouchStart.x);

                if (xoffset <= 1f)
                    xoffset = 5f;

                float newSpeed = xoffset / (timeTouch <= 0.1f ? 0.01f : timeTouch);

                float deltaXFinal = Mathf.Abs(Mathf.Abs(transform.localPosition.x) - Mathf.Abs(positionNew.x));

                timeMove = Mathf.Clamp(newSpeed / deltaXFinal, 0.1f, 7f);

                positionTouchLast = positionTouchStart = Vector3.zero;


            }

            if (Input.GetTouch(0).phase == TouchPhase.Moved) // реагируем на движение
            {
                if (flagCorrect) // Если гекущий мультитач
                {
                    positionTouchLast = positionTouchStart = (Vector2)main_camera.ScreenToWorldPoint((Vector3)Input.GetTouch(0).position);
                    positionCurrent = positionNew = transform.localPosition;

                    timeTouch = 0;
                    timeMove = 7;
                    direction = Vector2.zero;

                    flagCorrect = false;
                }

                //Определяем направление свайпа, чтоб определить какую кривую подгружать.
                direction = ((new Vector2(positionTouchLast.x, 0)) - new Vector2(main_camera.ScreenToWorldPoint(Input.GetTouch(0).position).x, 0)).normalized;

                positionTouchLast = (Vector2)main_camera.ScreenToWorldPoint((Vector3)Input.GetTouch(0).position);

                //переменная, считаем сколько ведём палец у экрана
                if (Mathf.Abs(transform.localPosition.x - positionNew.x) > .2f)
                {
                    timeTouch += Time.deltaTime;
                }
                else
                {
                    timeTouch = 0;
                }

                if ((transform.localPosition.x >= min_x) && (transform.localPosition.x <= max_x))
                {

                    positionNew = (Vector3)((Vector2)positionCurrent + (positionTouchLast - positionTouchStart));


                }
                else if (transform.localPosition.x > max_x) // конец сдвиг вправо
                {
                    positionNew = (Vector3)((Vector2)positionCurrent + (positionTouchLast - positionTouchStart) / (Mathf.Abs(transform.localPosition.x / max_x)));
                }
                else // сдвиг влево
                {
                    positionNew = (Vector3)((Vector2)positionCurrent + (positionTouchLast - positionTouchStart) / (Mathf.Abs((Mathf.Abs(transform.localPosition.x - min_x) + max_x) / max_x)));
                }

                positionNew.y = positionNew.z = 0;
            }

        }
        else if (Input.touchCount > 1)
        {
            flagCorrect = true;
        }
        else if ( (Input.touchCount == 0) && (flagCorrect))
        {
           
           // Runs every frame while flagCorrect is set and no finger is down; the flag is cleared
           // only by the next single-finger move.
           NextCurrent();
            
        }

        timeMove = Mathf.Lerp(timeMove, 7, Time.smoothDeltaTime * timeMove);
        transform.localPosition = Vector3.Lerp(transform.localPosition, positionNew, Time.smoothDeltaTime * timeMove);

       

    }



    /// <summary>
    /// Colors the indicator at page_curr_index with the "Green" entry and every other indicator
    /// with "Gray". An empty list returns at once.
    /// </summary>
    public void SwitchPageIndicator()
    {
        if (pagesIndicator.Count == 0)
            return;

        for (int i = 0; i < pagesIndicator.Count; i++)
        {
            if (i == page_curr_index)
            {
                pagesIndicator[i].color = Colors.instance.colors["Green"];
            }
            else
            {
                pagesIndicator[i].color = Colors.instance.colors["Gray"];
            }
        }
    }

    public void FixIndicator()
    {
        // Invoke finds SwitchPageIndicator by name after half a second.
        Invoke("SwitchPageIndicator", .5f);
    }

    /// <summary>
    /// Picks the closer neighbor target and steps to it when positionNew is within half a page
    /// spacing; otherwise it returns to the current page. For example, with spacing 10 on page 1
    /// (target -10), positionNew -16 is 4 from page 2 and 16 from page 0, so NextRight runs.
    /// </summary>
    void NextCurrent()
    {
        float distanceLeftToCurrentPage = Vector3.Distance(positionNew, (pages[0].position - pages[page_next_index_left].position));
        float distanceRightToCurrentPage = Vector3.Distance(positionNew, (pages[0].position - pages[page_next_index_right].position));

        if (distanceLeftToCurrentPage < distanceRightToCurrentPage)
        {
            if (distanceLeftToCurrentPage <= (distancePages / 2))
            {
                NextLeft();
            }
            else
                positionNew = (pages[0].position - pages[page_curr_index].position);
        }
        else
        {
            if (distanceRightToCurrentPage <= (distancePages / 2))
            {
                NextRight();
            }
            else
                positionNew = (pages[0].position - pages[page_curr_index].position);
        }

        SwitchPageIndicator();
    }

    public void NextStart()
    {
        try
        {
            // pages[0] minus itself is the zero vector, the first page's target. The position is
            // also set at once rather than eased.
            positionNew = (pages[0].position - pages[0].position);
            page_curr_index = 0;
            page_next_index_right = GetNextPageIndexRight(0);
            page_next_index_left = GetNextPageIndexLeft(0);
            transform.localPosition = positionNew;
        }
        catch
        {
            // Any exception, such as an empty page list, is logged here instead of being thrown.
            Debug.LogError("ScrollLevels.cs fail:)");
        }
    }

    /// <summary>
    /// Jumps the target to page index page at full easing speed 7 without recoloring the
    /// indicators. page must be from 0 to Count - 1, or pages[page] throws.
    /// </summary>
    public void NextNumber(int page)
    {
        positionNew = (pages[0].position - pages[page].position);
        page_curr_index = page;
        page_next_index_right = GetNextPageIndexRight(page);
        page_next_index_left = GetNextPageIndexLeft(page);
        timeMove = 7;
    }

    /// <summary>
    /// Moves the target to the right neighbor and shifts all three indexes one step right. On the
    /// last page the indexes stay at Count - 1 and the strip returns to that page.
    /// </summary>
    void NextRight()
    {
        positionNew = (pages[0].position - pages[page_next_index_right].position);
        page_curr_index = GetNextPageIndexRight(page_curr_index);
        page_next_index_right = GetNextPageIndexRight(page_curr_index);
        page_next_index_left = GetNextPageIndexLeft(page_curr_index);
    }

    void NextLeft()
    {
        // Mirror of NextRight. On page 0 the left neighbor is page 0 itself.
        positionNew = (pages[0].position - pages[page_next_index_left].position);
        page_curr_index = GetNextPageIndexLeft(page_curr_index);
        page_next_index_left = GetNextPageIndexLeft(page_curr_index);
        page_next_index_right = GetNextPageIndexRight(page_curr_index);
    }

    public int GetNextPageIndexLeft(int _page_curr_index)
    {
        // Clamped at the first page: 0 gives 0 and 3 gives 2.
        return _page_curr_index == 0 ? 0 : _page_curr_index - 1;
    }

    public int GetNextPageIndexRight(int _page_curr_index)
    {
        // Clamped at the last page: with 5 pages, 4 gives 4 and 2 gives 3.
        return _page_curr_index == pages.Count - 1 ? pages.Count - 1 : _page_curr_index + 1;
    }
}
