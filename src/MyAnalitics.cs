/*
 * Sends analytics events. Send passes raw events to the google object. The victory, lose and
 * completion helpers each report twice: once through GA.API.Design.NewEvent and once through
 * google.LogEvent under the "Progess" category. Awake sets the static instance, and google must be
 * assigned before any send.
 */
using UnityEngine;

public class MyAnalitics : MonoBehaviour {

    public GoogleAnalyticsV3 google;

    /// <summary>
    /// Holds the most recently awakened component, so a second copy in the scene replaces the
    /// first.
    /// </summary>
    public static MyAnalitics instance { get; private set; }

    void Awake()
    {
        instance = this;
    }

    public void Send(string eventCategory, string eventAction, string eventLabel, long value)
    {
        google.LogEvent(eventCategory, eventAction, eventLabel, value);
    }


    public void StepsSendVictory(int level, float steps)
    {
        print("Send Victory");
        GA.API.Design.NewEvent("Victory_level:" + ToTextConverter(level), steps);
        // The (long) cast drops the fraction, so 12.7 steps give the value 12 while the label
        // keeps "12.7". The GA name has a colon after "level" and the Google action does not.
        google.LogEvent("Progess", "Victory_level" + ToTextConverter(level), steps.ToString(), (long)steps);
    }


    public void StepsSendLose(int level, int restarts)
    {
        print("Send Losing");
        GA.API.Design.NewEvent("Loose_level:" + ToTextConverter(level), restarts);
        google.LogEvent("Progess", "Loose_level" + ToTextConverter(level), restarts.ToString(), restarts);
    }

    public void SendGameComplited()
    {
        // Reads GameController.instance, so that controller must already be awake when the game
        // ends.
        GA.API.Design.NewEvent("GameComplited", GameController.instance.levels_count);
        google.LogEvent("Progess", "GameComplited", GameController.instance.levels_count.ToString(), GameController.instance.levels_count);
    }

    public void SendScreen(string screen)
    {
        google.LogScreen(screen);
    }

    /// <summary>
    /// Codes -1 to -12, -20 and -21 map to mode names and anything else maps to its digits. For
    /// example, -5 gives "_AISquare", so the action is "Victory_level_AISquare", while 7 gives
    /// "Victory_level7".
    /// </summary>
    string ToTextConverter(int number)
    {
        string str = string.Empty;

        switch (number)
        {
            case -1: str = "_FreeSquare"; break;
            case -2: str = "_FreeCircle"; break;
            case -3: str = "_FreeHexagon"; break;
            case -4: str = "_FreeDiamond"; break;

            case -5: str = "_AISquare"; break;
            case -6: str = "_AICircle"; break;
            case -7: str = "_AIHexagon"; break;
            case -8: str = "_AIDiamond"; break;

            case -9: str = "_PvPSquare"; break;
            case -10: str = "_PvPCircle"; break;
            case -11: str = "_PvPHexagon"; break;
            case -12: str = "_PvPDiamond"; break;


            case -20: str = "_FirstTutorial"; break;
            case -21: str = "_100Moves"; break;

            default: return number.ToString();
        }


        return str;
    }
    
}
