/*
 * Drives a scene's lighting: the top room light and the room lights through animator bools, a row
 * of passage lights by swapping renderer materials, and the global ambient intensity through
 * coroutines. Start dims the ambient light, forces the top light off and sets every passage light
 * off. Begin raises the ambient light and turns the top light on, while Finished and StartAlarm
 * dim it again. When the alarm ends, only the room lights' "Alarm" bool is cleared, and the
 * ambient light and top light stay as the alarm left them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LightManager : MonoBehaviour {

	public Material passageLightOn;
	public Material passageLightOff;

	public List<Renderer> passageLights;

	public Animator roomLightTopAnimator;
	public Animator[] roomLightsAnimators;

	private float ambientScale = 0.3f;
	private Coroutine ambientCor;

	void Start() {
		Init();
		LightsPassage();
	}

	void Init() {
		RenderSettings.ambientIntensity = 0.08f;
		// Normalized time 1 jumps to the end of the "Off" state, so the light starts dark without
		// animating.
		roomLightTopAnimator.Play("Off", 0, 1);
		roomLightTopAnimator.SetBool("Off", true);
	}

	void OnEnable() {
		// Subscribed in OnEnable and removed in OnDisable, so a disabled manager is not called by
		// the event.
		AlarmControl.OnAlarmFinished += ResetLights;
	}

    void OnDisable() {
		AlarmControl.OnAlarmFinished -= ResetLights;
	}

    void ResetLights() {
		// room lights
		foreach(Animator animator in roomLightsAnimators) {
			animator.SetBool("Alarm", false);
		}
	}

	// manager main lights
	public void SwitchMainLight(bool off=false) {
		roomLightTopAnimator.SetBool("Off", off);
	}

	// setup lights for game (turn lights on)
	public void Begin() {
		SwitchMainLight(false);
		FadeAmbient(AmbientUp(0.7f));
	}

	public void Finished() {
		SwitchMainLight(true);
		FadeAmbient(AmbientDown(0.08f));
	}

	// passage lights
	void LightsPassage(bool on=false) {
		if (on) {
			foreach (Renderer light in passageLights) {
				light.material = passageLightOn;
			}
		}
		else {
			foreach (Renderer light in passageLights) {
				light.material = passageLightOff;
			}
		}
	}

	public void PassageLightsOff() {
		LightsPassage(false);
	}

	public void PassageLightsOn() {
		StartCoroutine(SwitchOnLightsInPassage());
	}

	/// <summary>
	/// Lights one passage light every 0.4 s from first to last, so with 5 lights the last turns on
	/// after 1.6 s.
	/// </summary>
	IEnumerator SwitchOnLightsInPassage() {
		int curLight = 0;
		while (curLight < passageLights.Count) {
			passageLights[curLight].material = passageLightOn;
			curLight++;
			yield return new WaitForSeconds(0.4f);
		}
	}

	IEnumerator SwitchOffLightsInPassage() {
		// Walks back from the last light, turning one off every 0.5 s.
		int curLight = passageLights.Count-1;
		while (curLight >= 0) {
			passageLights[curLight].material = passageLightOff;
			curLight--;
			yield return new WaitForSeconds(0.5f);
		}
	}

	IEnumerator SwitchOffForwardLightsInPassage() {
		int curLight = 0;
		while (curLight < passageLights.Count) {
			passageLights[curLight].material = passageLightOff;
			curLight++;
			yield return new WaitForSeconds(0.5f);
		}
	}

	// Room Alarms
	public void StartAlarm() {
		roomLightTopAnimator.SetBool("Off", true);
		foreach(Animator animator in roomLightsAnimators) {
			animator.SetBool("Alarm", true);
		}
		FadeAmbient(AmbientDown(0.08f));
	}

	void Update() {

	}

	// One ambient fade at a time: a new fade stops the running one, or the two would cancel out
	// and never end.
	void FadeAmbient(IEnumerator fade) {
		if (ambientCor != null) StopCoroutine(ambientCor);
		ambientCor = StartCoroutine(fade);
	}

	IEnumerator AmbientUp(float val=0.7f) {		
		while (RenderSettings.ambientIntensity < val) {
			// At 0.3 per second, rising from 0.08 to 0.7 takes about 2.1 s. The assignment after
			// the loop removes the last frame's overshoot.
			RenderSettings.ambientIntensity += ambientScale * Time.deltaTime;
			yield return null;
		}
		RenderSettings.ambientIntensity = val;
	}

	IEnumerator AmbientDown(float val=0.08f) {		
		while (RenderSettings.ambientIntensity > val) {
			RenderSettings.ambientIntensity -= ambientScale * Time.deltaTime;
			yield return null;
		}
		RenderSettings.ambientIntensity = val;
	}

}
