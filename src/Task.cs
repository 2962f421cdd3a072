/*
 * Fills a localized task label for the current level and slides the task panel to its local origin
 * with an ease-in-out-back motion.
 */
using UnityEngine;

public class Task : MonoBehaviour {
    public Transform buttons;
    public GameObject task;
    public tk2dTextMesh label;
    public static Task instance { get; private set; }

    public void Start()
    {
        instance = this;
    }

    public void HideTask()
    {
        label.text = string.Empty;
    }

    /// <summary>
    /// Checks in a fixed order: level -21, the stored level flag, then the bonus type. The first
    /// match sets the label. If nothing matches, the label keeps its previous text, but the panel
    /// still slides in.
    /// </summary>
    public void ShowTask(Level level)
    {
        // pref is indexed only when level.number is not -21, so it must hold at least two
        // characters in that case.
        string pref = DataBase.instance.Get("Level" + GameController.instance.current_level);

			if(level.number == -21){
				string text = LocalizationText.GetText("painted");
				// The "@" placeholder in the localized text is replaced by the finished move
				// count.
				text = text.Replace("@",GameController.instance.finishedMoves.ToString());
				label.text = text;
			}else if (pref[1] == '1')
				label.text = string.Empty;
			else if (level.bonus == "color")
            {
                string text = LocalizationText.GetText("task_color");
                label.text = text.Replace("@", LocalizedColorName(level.victory_color));
            }
            else if (level.bonus == "steps")
            {
                    
				label.text = LocalizationText.GetText("task_steps").Replace("@", level.task_steps.ToString());
            }
       
        iTween.MoveTo(task, iTween.Hash("x", 0, "y",0,  "time", 1.5f, "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
    }

    /// <summary>
    /// Maps six color keys to localization lookups of the same name. Any other key yields an empty
    /// string, which leaves "@" replaced by nothing.
    /// </summary>
    private string LocalizedColorName(string key)
    {
        switch (key)
        {
            case "Yellow":
                return LocalizationText.GetText("Yellow");
                
            case "Blue":
                return LocalizationText.GetText("Blue");

            case "Violet":
                return LocalizationText.GetText("Violet");
               
            case "Green":
                return LocalizationText.GetText("Green");
            case "Orange":
                return LocalizationText.GetText("Orange");
                
            case "Red":
                return LocalizationText.GetText("Red");
        }
        return string.Empty;
    }
}
