/*
 * Drives a tutorial finger sprite with iTween tweens: it fades the sprite in, moves and rotates it
 * between two local poses, and fades it out before parking it off-screen. MoveToAndFinger stores
 * the poses in the g-fields and slides to the finish. Correct then slides back to the start, and
 * AndGoToFinger hands off to Finger, which repeats the gesture as a ping-pong loop. Each public
 * entry point first stops the tweens already running on this object.
 */
using UnityEngine;

public class FingerTutorial : Listener {
	public tk2dSprite sprite;
	
	/// <summary>
	/// These hold the last MoveToAndFinger arguments so that Correct and AndGoToFinger can replay
	/// the same gesture later.
	/// </summary>
	Vector2 gstart;
	Vector2 gfinish;
	float gstartRotation_z;
	float gfinishRotation_z;
	float gtime;
	
	void Start () {
		// Taking the sprite from this object means tweens aimed at sprite.gameObject run on this
		// object, so iTween.Stop(gameObject) cancels them.
		sprite = GetComponent<tk2dSprite>();
	}
	
	public override void Awake () {
		base.Awake();
	}
	
	public override void OnDestroy () {
		base.OnDestroy ();
	}
	
	public void Finger( Vector2 start, Vector2 finish, float startRotation_z,  float finishRotation_z, float time ) {
		iTween.Stop( gameObject ); 
		transform.localPosition = start;
		transform.localRotation = Quaternion.Euler(0, 0, startRotation_z);
		
		// Fades from the current alpha to opaque over 0.5 seconds, and OnColor applies each step.
		iTween.ValueTo(sprite.gameObject, iTween.Hash(
			"from", sprite.color.a,
			"to", 1f,
			"time", 0.5f,
			"onupdate", "OnColor",
			"onupdatetarget", gameObject,	
			"oncompletetarget", gameObject,
			"oncomplete", "OnCompliteTextLerp"
		));
		// The pingPong loop type keeps the move and rotation cycling between start and finish
		// until they are stopped.
		iTween.MoveTo( sprite.gameObject, iTween.Hash(
			"x", finish.x,
			"y", finish.y,
			"time", time,
			"islocal", true,
			"oncompletetarget", gameObject,
			"oncomplete", "DialogHided",
			"easetype", iTween.EaseType.easeInQuad,
			"looptype", iTween.LoopType.pingPong 
		) ); 
		
		iTween.RotateTo( sprite.gameObject, iTween.Hash(
			"z", finishRotation_z,
			"time", time,
			"islocal", true,
			"oncompletetarget", gameObject,
			"oncomplete", "DialogHided",
			"easetype", iTween.EaseType.easeInQuad,
			"looptype", iTween.LoopType.pingPong 
		) ); 
	}
	
	
	public void MoveToAndFinger( Vector2 start, Vector2 finish, float startRotation_z, float finishRotation_z, float time  ) {
		iTween.Stop( gameObject ); 
		
		// A position past 200 means HidenFinger parked the sprite at x 1000, so it is recoloured
		// and brought back to the origin first.
		if( transform.localPosition.x > 200 ) {
			sprite.color = Colors.instance.colors[ Colors.instance.ColorById(5) ];
			transform.localPosition = new Vector3(0, 0, 0 );
		}
		
		gstart = start;
		gfinish = finish;
		gstartRotation_z = startRotation_z;
		gfinishRotation_z = finishRotation_z;
		gtime = time;
		
		
		iTween.ValueTo(sprite.gameObject, iTween.Hash(
			"from", sprite.color.a,
			"to", 1f,
			"time", 0.5f,
			"onupdate", "OnColor",
			"onupdatetarget", gameObject	
		));
				
		// Only this move names a completion callback, so Correct runs once, when the finish is
		// reached.
		iTween.MoveTo(sprite.gameObject, iTween.Hash(
			"x", finish.x,
			"y", finish.y,
			"time", time,
			"islocal", true,
			"oncompletetarget", gameObject,
			"oncomplete", "Correct",
			"easetype", iTween.EaseType.easeInQuad
		));
		 
		iTween.RotateTo(sprite.gameObject, iTween.Hash(
			"z", finishRotation_z,
			"time", time,
			"islocal", true,
			"oncompletetarget", gameObject,
			"easetype", iTween.EaseType.easeInQuad
		));
		
	}
	
	void Correct() { 
		iTween.Stop( gameObject );
		
		iTween.MoveTo(sprite.gameObject, iTween.Hash(
			"x", gstart.x,
			"y", gstart.y,
			"time", gtime,
			"islocal", true,
			"oncompletetarget", gameObject,
			"oncomplete", "AndGoToFinger",
			"easetype", iTween.EaseType. easeInOutQuad
		));
		
		iTween.RotateTo(sprite.gameObject, iTween.Hash(
			"z", gstartRotation_z,
			"time", gtime,
			"islocal", true,
			"oncompletetarget", gameObject,
			"easetype", iTween.EaseType.easeInOutQuad
		));
			
	}	
	
	void AndGoToFinger() {
		Finger( gstart, gfinish, gstartRotation_z, gfinishRotation_z, gtime);
	}

	
	public void HideFinger() {
		iTween.Stop( gameObject ); 
		
		iTween.ValueTo(sprite.gameObject, iTween.Hash(
			"from", sprite.color.a,
			"to", 0f,
			"time", 0.2f,
			"onupdate", "OnColor",
			"onupdatetarget", gameObject,	
			"oncompletetarget", gameObject,
			"oncomplete", "HidenFinger"
		));
	}
	
	void HidenFinger() {
		// Parking at x 1000 is what the greater-than-200 test in MoveToAndFinger detects.
		transform.localPosition = new Vector3( 1000, 0, 0 );
		iTween.Stop( gameObject );
	}
	
	void OnColor( float val ) {
		Color c0;
		// Palette colour 5 is reapplied on every step, so only the alpha comes from the tween.
		c0 = Colors.instance.colors[ Colors.instance.ColorById(5) ];
		sprite.color = c0;
		sprite.color = new Color( c0.r, c0.g, c0.b, val );
	}

}
