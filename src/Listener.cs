/*
 * Subscribes four overridable handlers to the static Events in Awake and removes them in
 * OnDestroy. Subclasses that override either method must call the base to keep that pairing.
 */
using UnityEngine;

public class Listener : MonoBehaviour {
	// Awake
	public virtual void Awake() {
		Events.OnLevelLoadedEvent += OnLevelLoaded;
		Events.OnLevelButtonsEvent += OnLevelButtons;
		Events.OnLanguageChangeEvent += OnLanguageChange;
		Events.OnGoldCountersEvent += OnGoldCounters;
	}


	// OnDestroy
	public virtual void OnDestroy() {
		Events.OnLevelLoadedEvent -= OnLevelLoaded;
		Events.OnLevelButtonsEvent -= OnLevelButtons;
		Events.OnLanguageChangeEvent -= OnLanguageChange;
		Events.OnGoldCountersEvent -= OnGoldCounters;
	}
	public virtual void OnLevelLoaded() {}
	public virtual void OnLevelButtons() {}
	public virtual void OnLanguageChange(string lang) {}
	public virtual void OnGoldCounters() {}
}
