/*
 * Runs the options panel. Start reads the current settings from Global, PlayerPrefs and
 * QualitySettings into localized controls, then sets isInit. The handlers write music, sound,
 * distance, increment, auto-save and plane-replace choices into Global as the user changes them,
 * while graphic level and emission stay in local fields until close. OnTouchClose saves the Global
 * values to PlayerPrefs, applies the quality level, rewrites the tagged distance labels in the new
 * unit, applies the earth material and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Etc.Classes.Lang;
using UnityEngine.SceneManagement;

public class OptionVC : MonoBehaviour
{
	private Global gl;
	private Lang lang_mgr;

	public Text optionTitle;
	public Text optionMusic;
	public Text optionSound;

	public Text optionAutoSaveText;
	public Text optionAutoSave;
	public Text optionDistance;
	public Text optionIncrement;
	public Text optionGraphic;
	public Text optionGraphicLow;
	public Text optionGraphicNormal;
	public Text optionGraphicHigh;
	public Text textEmission;
	public Text textPlaneAutoReplace;

	public Image imageCheckMark;					// 대기권 표현
	public Image imagePlaneAutoReplaceCheckMark;	// 경로정보 - 평면 기체 자동 교체 여부
	public Sprite[] btnImage;
	public Button musicOnOff;
	public Button soundOnOff;
	public Slider musicVolumeSlider;
	public Slider soundVolumeSlider;
	public Image musicVolumeHandle;
	public Image soundVolumeHandle;

	private SpriteState st_on;
	private SpriteState st_off;

	public Toggle[] distanceToggle;
	public Toggle[] incrementToggle;

	public Button[] graphicButton;
	public Sprite[] graphicButtonSprite;

	/// <summary>
	/// Index of the pending quality level, which matches a graphicButton index. It is applied to
	/// QualitySettings only in OnTouchClose.
	/// </summary>
	private int graphic_level = 1;
	
	public MinusPlusManager _AutoSaveMinusPlusManager;
	
	/// <summary>
	/// Stays false until InitView and UpdateView finish. The value-change handlers return early
	/// while it is false, so the slider and toggle assignments made during setup don't change
	/// Global or play sounds.
	/// </summary>
	private bool isInit = false;
	private bool is_emission = false;

	void Start()
	{
		gl = GameObject.FindWithTag("Global").GetComponent<Global>();
		// default value 설정
		InitView();
		// InitView must run first, because UpdateView reads slider values and is_emission that
		// InitView sets.
		UpdateView();
		
		isInit = true;
	}
	
	void InitView()
	{
		lang_mgr = new Lang("language", "option_" + gl.Language);
		optionTitle.text = lang_mgr.getString("title");
		optionMusic.text = lang_mgr.getString("music");
		optionSound.text = lang_mgr.getString("sound");
		
		optionAutoSaveText.text = lang_mgr.getString("autosave");
		optionDistance.text = lang_mgr.getString("distance");
		optionIncrement.text = lang_mgr.getString("increment");
		optionGraphic.text = lang_mgr.getString("graphic");
		optionGraphicLow.text = lang_mgr.getString("low");
		optionGraphicNormal.text = lang_mgr.getString("normal");
		optionGraphicHigh.text = lang_mgr.getString("high");
		textEmission.text = lang_mgr.getString("emission");
		textPlaneAutoReplace.text = lang_mgr.getString("plane_auto_replace");

		for (int i = 0; i < distanceToggle.Length; i++)
		{
			// Only the toggle whose index equals the stored unit is turned on. For example,
			// DistanceUnits 1 turns on toggle 1 and turns off all the others.
			if (i == gl.DistanceUnits)
			{
				distanceToggle[i].isOn = true;
			}
			else
			{
				distanceToggle[i].isOn = false;
			}
		}

		for (int i = 0; i < incrementToggle.Length; i++)
		{
			if (i == gl.IncrementRoutes)
			{
				incrementToggle[i].isOn = true;
			}
			else
			{
				incrementToggle[i].isOn = false;
			}
		}

		// The slider shows ten times the stored volume. For example, a MusicVolume of 0.7 shows as
		// 7.
		musicVolumeSlider.value = gl.MusicVolume * 10;
		soundVolumeSlider.value = gl.SoundVolume * 10;
		// When a channel is off, its slider shows 0 whatever volume is stored, so the stored
		// volume comes back when the channel is turned on again.
		if(gl.MusicOn == 0) musicVolumeSlider.value = 0;
		if(gl.SoundOn == 0) soundVolumeSlider.value = 0;
		
		//그래픽 레벨 정보 가져오기
		graphic_level = QualitySettings.GetQualityLevel();
		for(int i = 0; i < graphicButton.Length;i++)
		{
			if(i == graphic_level)
			{
				// graphicButtonSprite[1] marks the selected level and [0] marks the others.
				// UpdateView uses the same rule.
				graphicButton[i].image.sprite = graphicButtonSprite[1];
			}else{
				graphicButton[i].image.sprite = graphicButtonSprite[0];
			}
		}

		// Slider 분 기본값 셋팅
		_AutoSaveMinusPlusManager.setChangeValue(gl.SavePeriod);
		// Slider 분 형식구성해서 UI에 보여주기
		_AutoSaveMinusPlusManager.updateUI();

		// Slider 분을  변수 및 UI에 변경해주기
		updateAutoSave();

		// The default of 1 means emission counts as on when the key has never been saved.
		bool checkEmission = PlayerPrefs.GetInt("EARTH_EMISSION", 1) == 0 ? false : true;
		if(!checkEmission) is_emission = false;
		else is_emission = true;
	}

	void UpdateView()
	{
		// A channel counts as off for display when either its flag is 0 or its slider is at 0.
		// Either case shows btnImage[1] and a gray handle.
		if (gl.MusicOn == 0 || musicVolumeSlider.value == 0)
		{
			musicOnOff.image.sprite = btnImage[1];
			musicVolumeHandle.color = Color.gray;
		}
		else
		{
			musicOnOff.image.sprite = btnImage[0];
			musicVolumeHandle.color = Color.white;
		}
		if (gl.SoundOn == 0 || soundVolumeSlider.value == 0)
		{
			soundOnOff.image.sprite = btnImage[1];
			soundVolumeHandle.color = Color.gray;
		}
		else
		{
			soundOnOff.image.sprite = btnImage[0];
			soundVolumeHandle.color = Color.white;
		}
		for(int i = 0; i < graphicButton.Length;i++)
		{
			if(i == graphic_level)
			{
				graphicButton[i].image.sprite = graphicButtonSprite[1];
			}else{
				graphicButton[i].image.sprite = graphicButtonSprite[0];
			}
		}
		
		imageCheckMark.enabled = is_emission;
		// 평면 기체 자동 교체 여부 UI 갱신!
		imagePlaneAutoReplaceCheckMark.enabled = (gl.User[0].plane_auto_replace == 1);
	}

	public void OnTouchMusic()
	{
		gl.PlaySound_ClickButton();
		// MusicOn is changed before the slider moves, so any value-change handler fired by the
		// slider already sees the new state.
		if (gl.MusicOn == 1)
		{
			// 음악 정지
			gl.MusicOn = 0;
			gl.PauseMusic();
			
			// 슬라이더 제어
			musicVolumeSlider.value = 0;
		}
		else
		{
			// 음악 재생
			gl.MusicOn = 1;
			gl.PlayMusic();
			
			// 슬라이더 제어
			musicVolumeSlider.value = gl.MusicVolume * 10;
		}

		UpdateView();
	}

	public void OnTouchSound()
	{
		gl.PlaySound_ClickButton();
		if (gl.SoundOn == 1)
		{
			gl.SoundOn = 0;

			soundVolumeSlider.value = 0;
		}
		else
		{
			gl.SoundOn = 1;

			soundVolumeSlider.value = gl.SoundVolume * 10;
		}

		UpdateView();
	}
	
	public void OnMusicValueChanged()
	{
		if(!isInit) return;
		if (gl == null) return;
		// 음악 ON이지만 슬라이더 값이 0인 경우 OFF로
		if (gl.MusicOn == 1 && musicVolumeSlider.value == 0)
		{
			OnTouchMusic();
			UpdateView();
			return;
		}

		// 음악 ON이고 볼륨이 1이상인 경우
		if (gl.MusicOn == 1)
		{
			// Converts the slider back to a 0 to 1 volume, for example 6 to 0.6, and applies it
			// straight away to the music speaker.
			gl.MusicVolume = musicVolumeSlider.value / 10.0f;
			gl.Speaker_Music.volume = gl.MusicVolume;
			
			UpdateView();
		}
		
		// 음악 OFF이고 슬라이더 값이 1이상인 경우
		if (gl.MusicOn == 0 && musicVolumeSlider.value > 0)
		{
			gl.MusicOn = 1;
			gl.PlayMusic();
			
			gl.MusicVolume = musicVolumeSlider.value / 10.0f;
			gl.Speaker_Music.volume = gl.MusicVolume;
			
			UpdateView();
		}
	}
	
	public void OnSoundValueChanged()
	{
		if(!isInit) return;
		if (gl == null) return;
		
		// 효과음 ON이지만 슬라이더 값이 0인 경우 OFF로
		if (gl.SoundOn == 1 && soundVolumeSlider.value == 0)
		{
			OnTouchSound();
			
			UpdateView();
			return;
		}

		// 효과음 ON이고 볼륨이 1이상인 경우
		if (gl.SoundOn == 1)
		{
			// Only gl.SoundVolume is updated here. No speaker volume is set in this method.
			gl.SoundVolume = soundVolumeSlider.value / 10.0f;
			UpdateView();
		}
		
		// 효과음 OFF이고 슬라이더 값이 1이상인 경우
		if (gl.SoundOn == 0 && soundVolumeSlider.value > 0)
		{
			gl.SoundOn = 1;
			gl.SoundVolume = soundVolumeSlider.value / 10.0f;
			
			UpdateView();
		}
	}

	public void updateAutoSave()
	{
		// 전역변수에 -플러스 매니저를 통해 변경된 값 설정
		gl.SavePeriod = _AutoSaveMinusPlusManager.getChangeValue();
		// 뷰에 출력
		optionAutoSave.text = gl.SavePeriod.ToString();
	}
	
	/// <summary>
	/// 선택된 거리 단위를 설정
	/// </summary>
	public void OnDistanceValueChanged()
	{
		if(!isInit) return;
		gl.PlaySound_ClickButton();
		// Each toggle that is on overwrites DistanceUnits, so if more than one is on the highest
		// index wins. The value is written to PlayerPrefs only on close.
		for (int i = 0; i < distanceToggle.Length; i++)
		{
			if (distanceToggle[i].isOn)
			{
				gl.DistanceUnits = i;
			}
		}
	}

	public void OnIncrementValueChanged()
	{
		if(!isInit) return;
		gl.PlaySound_ClickButton();
		for (int i = 0; i < incrementToggle.Length; i++)
		{
			
			if (incrementToggle[i].isOn)
			{
				gl.IncrementRoutes = i;
			}
		}
	}
	
	public void OnClickGraphicQuality(int idx)
	{
		// Clicking the level that is already selected does nothing. A new level is only recorded
		// and highlighted here.
		if(graphic_level == idx) return;
		graphic_level = idx;
		UpdateView();
	}
	
	public void OnTouchEmission()
	{
		is_emission = !is_emission;
		UpdateView();
	}
	
	public void OnTouchPlaneAutoReplace()
	{
		// Subtracting from 1 flips the flag between 0 and 1, and the change applies at once to the
		// first user entry.
		gl.User[0].plane_auto_replace = (1 - gl.User[0].plane_auto_replace);
		UpdateView();
	}

	public void OnTouchClose()
	{
		// Without Global there is nothing to save, so the panel is just destroyed.
		if(gl == null)
		{
			Destroy(gameObject);
			return;
		}
		PlayerPrefs.SetInt("SOUND_ON", gl.SoundOn);
		PlayerPrefs.SetFloat("SOUND_VOLUME", gl.SoundVolume);
		PlayerPrefs.SetInt("MUSIC_ON", gl.MusicOn);
		PlayerPrefs.SetFloat("MUSIC_VOLUME", gl.MusicVolume);
		PlayerPrefs.SetInt("DISTANCE_UNITS", gl.DistanceUnits);
		PlayerPrefs.SetInt("INCREMENT_ROUTES", gl.IncrementRoutes);
		PlayerPrefs.SetInt("SAVE_PERIOD", gl.SavePeriod);
		// The quality level is set only when it differs from the current one.
		if(QualitySettings.GetQualityLevel() != graphic_level)
			QualitySettings.SetQualityLevel(graphic_level);

		// 길찾기 경로상세 - 총 거리 UI 변경
		GameObject[] objDistance = GameObject.FindGameObjectsWithTag("Distance");
		if (objDistance.Length > 0)
		{
			for (int j = 0; j < objDistance.Length; j++)
			{
				Text text = objDistance[j].GetComponent<Text>();
				
				int len = 0;
				// Unit 0 is kilometres. A label like "100mile" becomes 100 / 0.6213712 = 160.93,
				// rounded to "161km". A label already in km does not parse as an integer once
				// "mile" is removed, so it is left as it is.
				if (gl.DistanceUnits == 0)
				{
					if (int.TryParse(text.text.Replace("mile", string.Empty), out len))
					{
						text.text = Mathf.RoundToInt(len / 0.6213712f) + "km";
					}
				}
				else if (gl.DistanceUnits == 1)
				{
					// Unit 1 is miles. For example, "161km" becomes 161 × 0.6213712 = 100.04,
					// rounded to "100mile".
					if (int.TryParse(text.text.Replace("km", string.Empty), out len))
					{
						text.text = Mathf.RoundToInt(len * 0.6213712f) + "mile";
					}
				}
			}
		}

		if(is_emission) PlayerPrefs.SetInt("EARTH_EMISSION", 1);
		else PlayerPrefs.SetInt("EARTH_EMISSION", 0);
		// Runs after the emission flag is saved, so the earth material can pick up the new
		// setting.
		SceneLoader.Pmgr.ChangeEarthMaterial();
		
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}

	public void OnTouchDebug()
	{
		Debug.Log("#\tD E B U G\t#");
	}
}
