using UnityEngine;

public class AnimationSettings : MonoBehaviour {
    public AnimationSetting[] animationSettings;


    
    /// <summary>
    /// Runs once, so settings changed after Start are never applied.
    /// </summary>
    void Start() {
		//see http://docs.unity3d.com/ScriptReference/AnimationState.html
		//no need to play these animations as Unity will play them for us
		foreach(AnimationSetting aniSetting in animationSettings) {
					if(aniSetting == null) { //it got destroyed; skip it
						continue;
					}
					// A name with no matching state gives null, which the next check catches.
					AnimationState aniState = this.animation[aniSetting.animationName];
					
					//critical to null check the animation state. Not doing so will cause one error after it is destroyed due to the explosions that occur on game load
					if(aniState == null) { 
						return;
					}
					
					aniState.speed = aniSetting.animationSpeed;
					// Setting time moves the playhead, so the clip begins partway in rather than
					// from zero.
					aniState.time = aniSetting.animationOffsetSeconds;
		}
   
	}
}
