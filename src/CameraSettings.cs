/*
 * Sets the first resolution override of the game and GUI tk2d cameras to a fixed scale with
 * auto-scaling off. Both scales come from the game camera's target resolution: (width + height) /
 * 2048, so 768x1024 gives 0.875. ExecuteInEditMode also runs this in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraSettings : MonoBehaviour {

	public tk2dCamera cameraGame;
	public tk2dCamera cameraGUI;

	void Start() {
		if(cameraGame) {
			cameraGame = cameraGame.GetComponent<tk2dCamera>();
		}
		if(cameraGUI) {
			cameraGUI = cameraGUI.GetComponent<tk2dCamera>();
		}
		if(cameraGame) {
			cameraGame.resolutionOverride[0].autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.None;
		}
		if(cameraGUI) {
			cameraGUI.resolutionOverride[0].autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.None;
		}
		if(cameraGame) {
			cameraGame.resolutionOverride[0].scale = (cameraGame.TargetResolution.x + cameraGame.TargetResolution.y)/2048f;
		}
		if(cameraGUI) {
			cameraGUI.resolutionOverride[0].scale = (cameraGame.TargetResolution.x + cameraGame.TargetResolution.y)/2048f;
		}
	}

	/// <summary>
	/// Runs every frame after Update, so any other change to these override settings is replaced
	/// each frame.
	/// </summary>
	void LateUpdate () {
		if(cameraGame) {
			cameraGame.resolutionOverride[0].autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.None;
		}
		if(cameraGUI) {
			cameraGUI.resolutionOverride[0].autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.None;
		}
		if(cameraGame) {
			cameraGame.resolutionOverride[0].scale = (cameraGame.TargetResolution.x + cameraGame.TargetResolution.y)/2048f;
		}
		if(cameraGUI) {
			cameraGUI.resolutionOverride[0].scale = (cameraGame.TargetResolution.x + cameraGame.TargetResolution.y)/2048f;
		}
	}
}
