/*
 * Ties a UISlider to the BGM, SE or voice volume in App.appConfig, chosen by type. Start loads the
 * stored volume into the slider, and each later change writes the value back to the config.
 */
using UnityEngine;

public class MenuOtherOptionSlider : MonoBehaviour
{
	public enum Type {
		BGM,
		SE,
		Voice,
	}
	
	public Type	type;
	
	// Use this for initialization
	void Start () {
		UISlider slider = GetComponent<UISlider>();
		AppConfig config = App.appConfig;
		
		if( config != null ) {
			if (type == Type.BGM) slider.Value = config.volumeBGM;
			else if (type == Type.SE) slider.Value = config.volumeSE;
			else if (type == Type.Voice) slider.Value = config.volumeVoice;
		}
		
		// The handler is registered only after the initial value is set, so it reacts just to
		// later changes.
		slider.AddValueChangedDelegate(EZValueChangedDelegate);
	}
	
	void EZValueChangedDelegate (IUIObject obj)
	{
		UISlider slider = (UISlider)obj;
		AppConfig config = App.appConfig;
		
		if( config != null ) {
			// BGM and SE changes also make the scene's sound object reapply the volume, while a
			// voice change is only stored.
			if (type == Type.BGM) {
				config.volumeBGM = slider.Value;
				SoundBGM sound = SoundBGM.GetObjectInScene();
				if( sound != null ) {
					sound.UpdateAppVolumeSetting();
				}
			}
			else if (type == Type.SE) {
				config.volumeSE = slider.Value;
				SoundSE soundSE = SoundSE.GetMenuSEObjectInScene();
				if( soundSE != null ) {
					soundSE.UpdateAppVolumeSetting();
				}
			}
			else if (type == Type.Voice) {
				config.volumeVoice = slider.Value;
			}
		}
	}
}
