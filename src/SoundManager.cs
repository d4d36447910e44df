/*
 * Loads a fixed set of sound effects and one music track through the content pipeline and plays
 * them by enum name. Each name owns one SoundEffect and one SoundEffectInstance created in
 * LoadSound, and every play, stop, pause and volume call goes through that instance, so a given
 * sound never plays two overlapping copies. Init must run before any other call because it
 * allocates the arrays and loads the sounds. Effects are gated by IsSfxEnable and music by both
 * the static CanPlayMusic and IsMusicEnable; volumes use a 0 to MAX_VOLUME scale mapped to offset
 * float levels.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace LotuserLib
{
    //This is a singleton class for play sfx&music.
    public class SoundManager
    {
        #region Public enum
        public enum SFXName
        {
            TILE_SELECT = 0,
            TILE_EAT_SUCCESS,
            TILE_EAT_FAIL,

            WIN_WIN,
            WIN_LOSE,
            WIN_ALL,
            MENU_BACK,

            COIN,
            TILE_HINT,
            MM_SELECT,
            TIMER_COUNT,
            TOTAL
        }

        public enum MUSICName
        {
            MUSIC1 = 0,
            TOTAL
        }

        /// <summary>
        /// Top of the integer volume scale; a larger value makes the volume overloads ignore the
        /// call.
        /// </summary>
        public const int MAX_VOLUME = 30;
        #endregion

        #region Public Members
        /// <summary>
        /// CanPlayMusic is static, so it outlives ReleaseInstance, while IsSfxEnable and
        /// IsMusicEnable start false on each new instance and keep it silent until set.
        /// </summary>
        static public bool CanPlayMusic { get; set; }
        public bool IsSfxEnable
        {
            get;
            set;
        }
        public bool IsMusicEnable
        {
            get;
            set;
        }
        #endregion

        #region Vars
        private static SoundManager _instance;
        ContentManager _contentManager;
        SoundEffect[] _sfx;
        SoundEffectInstance[] _sfxInstance;
        SoundEffect[] _music;
        SoundEffectInstance[] _musicInstance;
        #endregion

        #region Datas
        #endregion

        #region Supported methods
        /// <summary>
        /// Lazily creates the shared instance; a fresh one after ReleaseInstance needs Init again.
        /// </summary>
        public static SoundManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new SoundManager();
            }
            return _instance;
        }

        public static void ReleaseInstance()
        {
            _instance = null;
        }

        private SoundManager()
        {
        }

        /// <summary>
        /// Allocates one slot per enum value, with TOTAL as the size, then loads; always returns 1,
        /// even when a load fails.
        /// </summary>
        public int Init(ContentManager content)
        {
            _contentManager = content;
            _sfx = new SoundEffect[(int)SFXName.TOTAL];
            _sfxInstance = new SoundEffectInstance[(int)SFXName.TOTAL];
            _music = new SoundEffect[(int)MUSICName.TOTAL];
            _musicInstance = new SoundEffectInstance[(int)MUSICName.TOTAL];
            LoadSound();

            return 1;
        }

        /// <summary>
        /// Stops and clears only the music slots; the effect instances stay loaded. Music calls
        /// after Destroy need another Init because those slots are then null.
        /// </summary>
        public void Destroy()
        {
            for(int i=0; i<(int)MUSICName.TOTAL; i++)
            {
                if (_musicInstance[i] != null)
                {
                    if(_musicInstance[i].State != SoundState.Stopped)
                    {
                        _musicInstance[i].Stop();
                    }
                    _musicInstance[i] = null;
                }

                if (_music[i] != null)
                {
                    _music[i] = null;
                }
            }
        }

        /// <summary>
        /// Pauses the playing track, so ResumeMusic carries on from where it stopped.
        /// </summary>
        public void PauseMusic()
        {
            for (int i = 0; i < (int)MUSICName.TOTAL; i++)
            {
                if (_musicInstance[i] != null && _musicInstance[i].State == SoundState.Playing)
                {
                    _musicInstance[i].Pause();
                }
            }
        }

        /// <summary>
        /// Plays any track that is paused or stopped: a paused one continues from its position, a
        /// stopped one starts from the beginning. Nothing happens unless both music flags are true.
        /// </summary>
        public void ResumeMusic()
        {
            if (CanPlayMusic == false || IsMusicEnable == false)
                return;
            for (int i = 0; i < (int)MUSICName.TOTAL; i++)
            {
                if (_musicInstance[i] != null)
                {
                    if (_musicInstance[i].State == SoundState.Stopped || _musicInstance[i].State == SoundState.Paused)
                    {
                        _musicInstance[i].Play();
                    }
                }
            }
        }

        /// <summary>
        /// Stops every effect and track rather than pausing them, so a later ResumeMusic starts the
        /// track from the beginning.
        /// </summary>
        public void StopAllSound()
        {
            for (int i = 0; i < (int)SFXName.TOTAL; i++)
            {
                if (_sfxInstance[i] != null && _sfxInstance[i].State != SoundState.Stopped)
                {
                    _sfxInstance[i].Stop();
                }
            }
            for (int i = 0; i < (int)MUSICName.TOTAL; i++)
            {
                if (_musicInstance[i] != null && _musicInstance[i].State != SoundState.Stopped)
                {
                    _musicInstance[i].Stop();
                }
            }
        }
        /// <summary>
        /// Loads each asset and creates its instance in sequence; if one load throws, the catch
        /// ends the sequence and that slot and every slot loaded after it stay null.
        /// </summary>
        private void LoadSound()
        {
            try
            {
                _sfx[(int)SFXName.TILE_SELECT] = _contentManager.Load<SoundEffect>("Sound\\sfx_tile_select");
                _sfxInstance[(int)SFXName.TILE_SELECT] = _sfx[(int)SFXName.TILE_SELECT].CreateInstance();

                _sfx[(int)SFXName.MM_SELECT] = _contentManager.Load<SoundEffect>("Sound\\sfx_mm_select");
                _sfxInstance[(int)SFXName.MM_SELECT] = _sfx[(int)SFXName.MM_SELECT].CreateInstance();

                _sfx[(int)SFXName.TILE_HINT] = _contentManager.Load<SoundEffect>("Sound\\sfx_tile_hint");
                _sfxInstance[(int)SFXName.TILE_HINT] = _sfx[(int)SFXName.TILE_HINT].CreateInstance();

                _sfx[(int)SFXName.TILE_EAT_SUCCESS] = _contentManager.Load<SoundEffect>("Sound\\sfx_tile_eat_success");
                _sfxInstance[(int)SFXName.TILE_EAT_SUCCESS] = _sfx[(int)SFXName.TILE_EAT_SUCCESS].CreateInstance();

                _sfx[(int)SFXName.TILE_EAT_FAIL] = _contentManager.Load<SoundEffect>("Sound\\sfx_tile_eat_fail");
                _sfxInstance[(int)SFXName.TILE_EAT_FAIL] = _sfx[(int)SFXName.TILE_EAT_FAIL].CreateInstance();

                _sfx[(int)SFXName.MENU_BACK] = _contentManager.Load<SoundEffect>("Sound\\sfx_ui_menu_back");
                _sfxInstance[(int)SFXName.MENU_BACK] = _sfx[(int)SFXName.MENU_BACK].CreateInstance();

                _sfx[(int)SFXName.WIN_WIN] = _contentManager.Load<SoundEffect>("Sound\\sfx_level_win");
                _sfxInstance[(int)SFXName.WIN_WIN] = _sfx[(int)SFXName.WIN_WIN].CreateInstance();

                _sfx[(int)SFXName.WIN_LOSE] = _contentManager.Load<SoundEffect>("Sound\\sfx_level_lose");
                _sfxInstance[(int)SFXName.WIN_LOSE] = _sfx[(int)SFXName.WIN_LOSE].CreateInstance();

                _sfx[(int)SFXName.WIN_ALL] = _contentManager.Load<SoundEffect>("Sound\\sfx_win_all");
                _sfxInstance[(int)SFXName.WIN_ALL] = _sfx[(int)SFXName.WIN_ALL].CreateInstance();

                _sfx[(int)SFXName.COIN] = _contentManager.Load<SoundEffect>("Sound\\sfx_money");
                _sfxInstance[(int)SFXName.COIN] = _sfx[(int)SFXName.COIN].CreateInstance();

                _sfx[(int)SFXName.TIMER_COUNT] = _contentManager.Load<SoundEffect>("Sound\\sfx_timer");
                _sfxInstance[(int)SFXName.TIMER_COUNT] = _sfx[(int)SFXName.TIMER_COUNT].CreateInstance();
                // The timer tick loops, so it keeps playing until StopSfx or StopAllSound stops
                // it.
                _sfxInstance[(int)SFXName.TIMER_COUNT].IsLooped = true;

                _music[(int)MUSICName.MUSIC1] = _contentManager.Load<SoundEffect>("Sound\\m_music1");
                _musicInstance[(int)MUSICName.MUSIC1] = _music[(int)MUSICName.MUSIC1].CreateInstance();
                // The music track loops as well.
                _musicInstance[(int)MUSICName.MUSIC1].IsLooped = true;
            }
            catch(Exception)
            {
            }
            
        }

        /// <summary>
        /// An effect that is already playing is stopped first and started again, so rapid repeats
        /// cut off the earlier play rather than overlap.
        /// </summary>
        public void PlaySfx(SFXName sfxName)
        {
            if (IsSfxEnable == false)
            {
                return;
            }
            if (_sfxInstance[(int)sfxName].State == SoundState.Playing)
            {
                _sfxInstance[(int)sfxName].Stop();
                
            }
            _sfxInstance[(int)sfxName].Play();
        }

        /// <summary>
        /// Unlike the one-argument overload, an effect that is already playing is not restarted;
        /// only its volume changes.
        /// </summary>
        public void PlaySfx(SFXName sfxName, int volume)
        {
            if (IsSfxEnable == false)
            {
                return;
            }
            // A volume above MAX_VOLUME makes the call do nothing, leaving the previous volume and
            // play state.
            if (volume > MAX_VOLUME)
            {
                return;
            }
            // Maps 0-30 onto a range offset by -0.45: 30 gives 0.55 and 15 gives 0.05. Any volume
            // below 13.5 gives 0, as SoundEffectInstance.Volume accepts no negative value.
            float volumeFloat = Math.Max(0f, ((float)volume / MAX_VOLUME) - 0.45f);
            _sfxInstance[(int)sfxName].Volume = volumeFloat;

            if (_sfxInstance[(int)sfxName].State != SoundState.Playing)
            {
                _sfxInstance[(int)sfxName].Play();
            }
        }

        /// <summary>
        /// Stops one effect whatever its current state.
        /// </summary>
        public void StopSfx(SFXName sfxName)
        {
            if (_sfxInstance[(int)sfxName].State != SoundState.Stopped)
            {
                _sfxInstance[(int)sfxName].Stop();
            }
        }
        /// <summary>
        /// Starts the track only from the stopped state; a paused track stays paused here and needs
        /// ResumeMusic.
        /// </summary>
        public void PlayMusic(MUSICName musicName)
        {
            if (CanPlayMusic == false || IsMusicEnable == false)
                return;
            if (_musicInstance[(int)musicName].State == SoundState.Stopped)
            {
                _musicInstance[(int)musicName].Play();
            }
        }
        /// <summary>
        /// Stops every track; any exception is caught and ignored.
        /// </summary>
        public void StopMusic()
        {
            try
            {
                for (int i = 0; i < (int)MUSICName.TOTAL; i++)
                {
                    if (_musicInstance[i] != null && _musicInstance[i].State != SoundState.Stopped)
                    {
                        _musicInstance[i].Stop();
                    }
                }
            }
            catch(Exception)
            {
                
            }
            
        }
        public void StopMusic(MUSICName musicName)
        {
            if (_musicInstance[(int)musicName] != null)
            {
                if(_musicInstance[(int)musicName].State != SoundState.Stopped)
                {
                    _musicInstance[(int)musicName].Stop();
                }
            }
        }

        /// <summary>
        /// Sets the track's volume even when it is already playing, but starts it only from the
        /// stopped state.
        /// </summary>
        public void PlayMusic(MUSICName musicName, bool isLoop, int volume)
        {
            if (IsMusicEnable == false)
            {
                return;
            }
            if (CanPlayMusic == false || IsMusicEnable == false)
                return;

            if (volume > MAX_VOLUME)
            {
                return;
            }
            // Music uses a -0.25 offset, so 30 gives 0.75. Any volume below 7.5 gives 0.
            float volumeFloat = Math.Max(0f, ((float)volume / MAX_VOLUME) - 0.25f);
            _musicInstance[(int)musicName].Volume = volumeFloat;
            if (_musicInstance[(int)musicName].State == SoundState.Stopped)
            {
                _musicInstance[(int)musicName].Play();
            }
        }
        #endregion

        public void Update(int deltaTime)
        {

        }

        public void Render()
        {

        }
        #region Event Handlers
        #endregion
    }
}
