using UnityEngine;

public class ScrollLevelController : Listener
{
    public static ScrollLevelController instance { get; private set; }

    public float page;

    public int pages;

    public float levels_on_page = 25;

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    void Switch()
    {
        ScrollLevels.instance.SwitchPageIndicator();
    }

/*
     * Выбирает страницу исходя из порядкового номера последнего элемента в цепи открытых уровней
     */
    public void Check()
    {
        int last_opened_level = 1;

        // If no saved level string starts with '1', the loop stops at levels_count. Every string
        // read must be non-empty, or [0] throws.
        for (last_opened_level = 1; last_opened_level < GameController.instance.levels_count; last_opened_level++)
        {
            if (DataBase.instance.Get("Level" + last_opened_level.ToString())[0] == '1')
            {
                break;
            }
        }


        Set(last_opened_level);
    }

    void SetPages(int current)
    {
        ScrollLevels.instance.NextNumber(current);
    
    }

    /// <summary>
    /// With 25 per page: level 10 gives page 1, level 30 gives 1.2 then page 2, and level 50 gives
    /// 2.0 then page 2.
    /// </summary>
    void Set(int level)
    {
        page = level / levels_on_page;

        if (page <= 1) // Если меньше единицы то взять  единицу
        {
            page = 1;
        }
        else if ((int)page == pages)
        {
            page = pages;
        }
        else if (level % levels_on_page == 0) // Если остаток = 0, то страница = странице
        {
            page = (int)page;
        }
        else
        {
            // Whole pages plus one, so 1.2 becomes 2 and 10.4 becomes 11.
            page = (int)page + 1; // Округление
        }


        // The page here is 1-based, but NextNumber takes a 0-based index.
        SetPages((int)page - 1);
    }
}
