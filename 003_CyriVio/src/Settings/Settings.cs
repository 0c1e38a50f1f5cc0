/*
 * Keeps graphics, steering and audio options as static values persisted in PlayerPrefs. Each class
 * loads its stored values lazily on the first getter read, through an Init guarded by a flag.
 * Setters update the field, write PlayerPrefs at once and, where one exists, invoke an Action so
 * listeners can react. Because setters write PlayerPrefs before Init ever runs, a later Init
 * reloads the value just set rather than an older one.
 */
using UnityEngine;

namespace Settings
{
	public static class GFXSettings
	{
		const string qualityPreff = "quality";

		public enum Quality
		{
			AUTO = 0,
			LOW = 1,
			MID = 2,
			HGIH = 3,
			ULTRA = 4
		}
		public static System.Action onQualityChanged = null;
		static Quality  _quality;
		static bool inicialized;
		public static Quality quality
		{
			// Init runs on every read but loads from PlayerPrefs only once.
			get {Init();return _quality;}
			set {
				_quality = value;
				PlayerPrefs.SetInt(qualityPreff,(int) _quality);
				if (onQualityChanged != null)
					onQualityChanged();
			}
		}

		public static System.Action onAntyaliasingChanged;
		public static bool AntyAliasing
		{
			// Read straight from the stored preference on each call, not cached. QualitySettings
			// changes only in the setter: true sets 2 samples and false sets 0.
			get{return AiUtilities.Preffs.GetBool("antyaliasing",false);}
			set{
				if (value)
					QualitySettings.antiAliasing = 2;
				else
					QualitySettings.antiAliasing = 0;
				// The flag is stored before the handlers run, so reading AntyAliasing inside one
				// returns the new value.
				AiUtilities.Preffs.SetBool("antyaliasing",value);
				if (onAntyaliasingChanged!= null)
					onAntyaliasingChanged();
			}
		}

		static void Init()
		{
			if (!inicialized)
				_quality = (Quality)PlayerPrefs.GetInt(qualityPreff,0) ;
			inicialized = true;
		}
	}

	public static class StearingSettings
	{
		public static System.Action onGasModeChanged;
		/// <summary>
		/// This initializer is overwritten by Init, which loads the stored value or GasMode.button.
		/// </summary>
		static GasMode _gasMode = GasMode.button;
		public static GasMode gasMode
		{
			get{Init();return _gasMode;}
			set
			{
				_gasMode = value;
				PlayerPrefs.SetInt("s_gas",(int)_gasMode);
				if (onGasModeChanged!=null)
					onGasModeChanged();
			}
		}

		public static System.Action onGearsShiftingModeChanged;
		static GearsShiftingMode _gearsShiftingMode;
		public static GearsShiftingMode gearsShiftingMode
		{
			get{Init();return _gearsShiftingMode;}
			set
			{
				_gearsShiftingMode = value;
				PlayerPrefs.SetInt("s_gbox",(int)_gearsShiftingMode);

				if (onGearsShiftingModeChanged!= null)
					onGearsShiftingModeChanged();
			}
		}

		public static System.Action onStearingModeOptionChanged;
		static StearingMode _stearingMode;
		public static StearingMode stearingMode
		{
			get{Init();return _stearingMode;}
			set{
				_stearingMode = value;
				PlayerPrefs.SetInt("s_stt",(int) _stearingMode);
				if (onStearingModeOptionChanged!=null)
					onStearingModeOptionChanged();
			}
		}

		public static System.Action onAdditionalStearingAccelOptionChanged;
		static AdditiveAccelMode _additiveAccelerationMode;
		public static AdditiveAccelMode additiveAccelerationMode
		{
			get{Init();return _additiveAccelerationMode;}
			set{
				_additiveAccelerationMode = value;
				PlayerPrefs.SetInt("s_sta",(int)_additiveAccelerationMode);
				if (onAdditionalStearingAccelOptionChanged!=null)
					onAdditionalStearingAccelOptionChanged();
			}
		}
		public static bool useAcceleration
		{
			get
			{
				Init();
				// True when the additive mode is the enum member with value 0, or when steering is
				// ONLY_ACCEL.
				return (_additiveAccelerationMode == default(AdditiveAccelMode) 
					|| _stearingMode ==  StearingMode.ONLY_ACCEL);
			}
		}
		static bool inicialized;
		static void Init()
		{
			if (!inicialized)
			{
				// Defaults used when nothing is stored: automatical gears, ONLY_JOY steering,
				// optional additive acceleration, button gas, joystick sensitivity 2 and
				// acceleration sensitivity 1.
				_gearsShiftingMode = (GearsShiftingMode) PlayerPrefs.GetInt("s_gbox",(int)GearsShiftingMode.automatical);
				_stearingMode =      (StearingMode) 	 PlayerPrefs.GetInt("s_stt",(int)StearingMode.ONLY_JOY);
				_additiveAccelerationMode = (AdditiveAccelMode) PlayerPrefs.GetInt("s_sta",(int)AdditiveAccelMode.optional);
				_gasMode = (GasMode)PlayerPrefs.GetInt("s_gas",(int)GasMode.button);
				_joySensitivity = PlayerPrefs.GetFloat("s_joy_sens",2f);
				_accelerationSensitivity = PlayerPrefs.GetFloat("s_accel_sens",1f);
				inicialized = true;
			}
		}

		static float _joySensitivity;
		static float _accelerationSensitivity;
		public static float joySensitivity
		{
			get{Init();return _joySensitivity;}
			// The sensitivity setters only store the value; they raise no change event.
			set{ _joySensitivity = value;PlayerPrefs.SetFloat("s_joy_sens",_joySensitivity);}
		}
		public static float accelerationSensitivity
		{
			get{Init();return _accelerationSensitivity;}
			set{ _accelerationSensitivity = value;PlayerPrefs.SetFloat("s_accel_sens",_accelerationSensitivity);}
		}
	}


	public static class Audio
	{
		const string musicVolumePreff = "s_mvol";
		const string audioVolmePreff = "s_avol";

		static float _musicVolume;
		static float _audioVolume = 0;

		static bool inicialized;

		public static float audioVolume
		{
			get{Init();return _audioVolume;}
			set
			{
				// Values are clamped to 0–1 before storing, so 1.4 is saved as 1 and -0.2 as 0.
				_audioVolume = Mathf.Clamp01(value);
				PlayerPrefs.SetFloat(audioVolmePreff,_audioVolume);
			}
		}
		
		public static float musicVolume
		{
			get{Init();return _musicVolume;}
			set
			{
				_musicVolume = Mathf.Clamp01(value);
				// The new volume goes to the music player only if one exists. Otherwise it is just
				// stored.
				if (SingletonBehaviour<MusicPlayer>.instance != null)
				SingletonBehaviour<MusicPlayer>.instance.SetVolume(_musicVolume);
				PlayerPrefs.SetFloat(musicVolumePreff,_musicVolume);
			}
		}

		static void Init()
		{
			if (!inicialized)
			{
				// Both volumes default to 0.5, and stored values are clamped again on load.
				_audioVolume = Mathf.Clamp01(PlayerPrefs.GetFloat(audioVolmePreff,0.5f));
				_musicVolume = Mathf.Clamp01(PlayerPrefs.GetFloat(musicVolumePreff,0.5f));
				inicialized = true;
			}
		}
	}
}
