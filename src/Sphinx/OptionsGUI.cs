/*
 * Binds the sound options UI, made of music and effects toggles and sliders, to the shared sound
 * settings in HelpersSettings and applies changes through AudioManager. Every time the object is
 * enabled, Init copies the stored values into the controls while hasInit is false. That way the
 * change events Unity UI raises from those assignments are ignored. Once hasInit is true, clicks
 * and slider moves write to the settings and then set volumes or pause music. The nested Settings
 * class only turns debug logging on.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using RalroLix.Helpers;
using Zenject;

namespace RalroLix.Sphinx
{
	public class OptionsGUI : MonoBehaviour 
	{
		[System.Serializable]
		public class Settings 
		{	
			public bool debugOn = false;
		}

		public Toggle sfxToggle;
		public Toggle musicToggle;
		public Slider sfxSlider;
		public Slider musicSlider;
		public TextMeshProUGUI versionTxt;

		public Settings settings  = new Settings();

		AudioManager audioManager;
		HelpersSettings helpersSettings;
		MenuManager menuManager;

		[Inject]
		public void Construct(AudioManager audioManager, HelpersSettings helpersSettings, MenuManager menuManager)
		{
			this.audioManager = audioManager;
			this.helpersSettings = helpersSettings;
			this.menuManager = menuManager;
		}

		/// <summary>
		/// False while Init writes stored values into the controls. Every handler below checks it,
		/// so they do not react to those writes.
		/// </summary>
		bool hasInit = false;		
		void OnEnable()
		{
			Init();
		}

		// after options data have been retrieved display values on the gui
		public void Init()
		{
			hasInit = false;
			SetToggle(musicToggle, helpersSettings.soundSettings.musicOn);
			SetToggle(sfxToggle, helpersSettings.soundSettings.effectsOn);
			SetSlider(sfxSlider, helpersSettings.soundSettings.effectsVolume);
			SetSlider(musicSlider, helpersSettings.soundSettings.musicVolume);
			// Refreshes canvas layout after the control values change and before the handlers are
			// re-armed.
			Canvas.ForceUpdateCanvases();
			hasInit = true;
		}

		public void UpdateVersionTxt(string txt)
		{
			Tools.UpdateText(versionTxt, txt);
		}

		// set the appropriate toggle UI
		public void SetToggle(Toggle toggle, bool enable)
		{
			if (toggle != null)
			{
				toggle.isOn = enable;
			}
		}

		// set the appropriate slider UI
		public void SetSlider(Slider slider, float value)
		{
			if (slider != null)
			{
				slider.value = value;

				if (settings.debugOn)
				{
					Debug.Log("Set Slider " + slider.gameObject.name + " value: " + value);
				}
			}
		}
			
		public void SfxToggleClicked()
		{
			if (hasInit)
			{
				menuManager.PlayDefaultUIButtonSound();
				// Flips the stored flag instead of reading the toggle's isOn, so the flag and the
				// toggle must start in step, which Init ensures on every enable.
				helpersSettings.soundSettings.effectsOn = !helpersSettings.soundSettings.effectsOn;				

				if (settings.debugOn)
				{
					Debug.Log("Sfx Toggle clicked: " + helpersSettings.soundSettings.effectsOn);
				}
			}
		}

		public void MusicToggleClicked()
		{
			if (hasInit)
			{
				menuManager.PlayDefaultUIButtonSound();
				helpersSettings.soundSettings.musicOn = !helpersSettings.soundSettings.musicOn;
				// Passes the negated flag: turning music off (musicOn false) passes true, which
				// pauses it.
				audioManager.PauseMusic(!helpersSettings.soundSettings.musicOn);
                
                if (settings.debugOn)
                {
                    Debug.Log("Music Toggle clicked: " + helpersSettings.soundSettings.musicOn);
                }
            }
		}

		public void MusicSliderValueChanged(float value)
		{
			if (hasInit)
			{
				if (settings.debugOn)
				{
					Debug.Log("Set music volume value: " + value);
				}

				// A single slider value sets both music and ambient volume. The effects handler
				// below pairs effects and ui volume the same way.
				helpersSettings.soundSettings.musicVolume = value;  
				helpersSettings.soundSettings.ambientVolume = value;

				audioManager.SetVolume(audioManager.musicSource, audioManager.soundSettings.musicVolume);                
				audioManager.SetVolume(audioManager.ambientSource, audioManager.soundSettings.ambientVolume);
            }
		}

		public void SfxSliderValueChanged(float value)
		{			
			if (hasInit)
			{
				if (settings.debugOn)
				{
					Debug.Log("Set sfx volume value: " + value);
				}

				helpersSettings.soundSettings.effectsVolume = value;                
				helpersSettings.soundSettings.uiVolume = value;

				audioManager.SetVolume(audioManager.effectSource, audioManager.soundSettings.effectsVolume);                
                audioManager.SetVolume(audioManager.uiSource, audioManager.soundSettings.uiVolume);
            }
		}
	}
}
