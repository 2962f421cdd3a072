/*
 * Provides static game-wide events with static methods that raise them. Each event starts with an
 * empty handler, so raising it with no subscribers does nothing instead of throwing. Because the
 * events are static, subscribers stay referenced until they unsubscribe.
 */
using System;
using UnityEngine;


    public delegate void DelegateNoParam();
    public delegate void DelegateOneString(String name);

    public class Events
    {
        public static event DelegateNoParam OnLevelLoadedEvent = () => { };
        public static event DelegateNoParam OnLevelButtonsEvent = () => { };
        public static event DelegateOneString OnLanguageChangeEvent = (String lang) => { };
        public static event DelegateNoParam OnGoldCountersEvent = () => { };

        public static void OnLevelLoaded()
        {
            OnLevelLoadedEvent();
        }

        public static void OnLevelButtons()
        {
            OnLevelButtonsEvent();
        }

        public static void OnLanguageChange(String lang)
        {
            OnLanguageChangeEvent(lang);
        }
        public static void OnGoldCounters()
        {
            OnGoldCountersEvent();
        }
    }
