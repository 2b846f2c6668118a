/*
 * Static front for values kept in Unity PlayerPrefs: difficulty per game mode, look sensitivity
 * per input type, per-axis sensitivity boost and boost delay, music volume, an extra-locks flag,
 * attempt counts and rating-prompt state. Each getter passes the default that applies when its key
 * was never saved.
 */
using UnityEngine;

namespace Game
{
    public class UserSettings
    {
        /// <summary>
        /// Stored as its int value under RateUsState, and a missing key reads as NotSet.
        /// </summary>
        public enum ERateUsState : int
        {
            NotSet      = 0,
            Set         = 1,
            Postponed   = 2,
            Completed   = 3,
        }

        private const string DIFFICULTY_NORMAL  = "DifficultyNormalMode";
        private const string DIFFICULTY_DARK    = "DifficultyDarkMode";
        private const string MUSIC_VOLUME   = "MusicVolume";
        private const string TUTORIAL_FINISHED = "TutorialFinished";

        private const string HORIZONTAL_LOOK_SENSTIVITY_GAMEPAD = "HorizontalLookSensitivityGamepad";
        private const string HORIZONTAL_LOOK_SENSTIVITY_TOUCH   = "HorizontalLookSensitivityTouch";

        private const string VERTICAL_LOOK_SENSTIVITY_GAMEPAD   = "VerticalLookSensitivityGamepad";
        private const string VERTICAL_LOOK_SENSTIVITY_TOUCH     = "VerticalLookSensitivityTouch";

        private const string HORIZONTAL_SENSITIVITY_BOOST       = "HorizontalSensitivityBoost";
        private const string VERTICAL_SENSITIVITY_BOOST         = "VerticalSensitivityBoost";

        private const string HORIZONTAL_SENSITIVITY_BOOST_AFTER         = "HorizontalSensitivityBoostAfter";
        private const string VERTICAL_SENSITIVITY_BOOST_AFTER           = "VerticalSensitivityBoostAfter";

        /// <summary>
        /// Static and not persisted. GetDifficulty and SetDifficulty choose their key from it, so
        /// it must be set before they are called.
        /// </summary>
        public static EGameMode GameMode;

        /// <summary>
        /// DEBUG mode returns DEBUG difficulty without reading prefs. Normal and Dark each read
        /// their own key, defaulting to Normal and Dark difficulty, and any other mode gives Easy.
        /// </summary>
        public static EDifficulty GetDifficulty()
        {
            EDifficulty difficulty = EDifficulty.Easy;
            switch(GameMode)
            {
                case EGameMode.DEBUG:
                {
                    difficulty = EDifficulty.DEBUG;
                    break;
                }
                case EGameMode.Normal:
                {
                    difficulty = (EDifficulty)PlayerPrefs.GetInt(DIFFICULTY_NORMAL, (int)EDifficulty.Normal);
                    break;
                }
                case EGameMode.Dark:
                {
                    difficulty = (EDifficulty)PlayerPrefs.GetInt(DIFFICULTY_DARK, (int)EDifficulty.Dark);
                    break;
                }
            }
            
            return difficulty;
        }
        
        /// <summary>
        /// Only the Normal and Dark modes persist a value; in DEBUG or any other mode the call does
        /// nothing.
        /// </summary>
        public static void SetDifficulty(EDifficulty difficulty)
        {
            switch(GameMode)
            {
                case EGameMode.Normal:
                {
                    PlayerPrefs.SetInt(DIFFICULTY_NORMAL, (int)difficulty);
                    break;
                }
                case EGameMode.Dark:
                {
                    PlayerPrefs.SetInt(DIFFICULTY_DARK, (int)difficulty);
                    break;
                }
            }
        }
        
        public static void ResetDifficulties()
        {
            PlayerPrefs.SetInt(DIFFICULTY_NORMAL, (int)EDifficulty.Normal);
            PlayerPrefs.SetInt(DIFFICULTY_DARK, (int)EDifficulty.Dark);
        }

        /// <summary>
        /// The key pair is chosen by joystick mode, so gamepad and touch values are kept apart, and
        /// an unsaved key reads as 0.
        /// </summary>
        public static Vector2 GetLookSensitivity()
        {
            string horizontalSensitivityID =  InputUtils.IsJoystickConencted()  ? HORIZONTAL_LOOK_SENSTIVITY_GAMEPAD 
                                                                                : HORIZONTAL_LOOK_SENSTIVITY_TOUCH;
            
            string verticalSensitivityID = InputUtils.IsJoystickConencted() ? VERTICAL_LOOK_SENSTIVITY_GAMEPAD
                                                                            : VERTICAL_LOOK_SENSTIVITY_TOUCH;
            float horizontalSensitivity = PlayerPrefs.GetFloat(horizontalSensitivityID, 0f);
            float verticalSensitivity = PlayerPrefs.GetFloat(verticalSensitivityID, 0f);

            return new Vector2(horizontalSensitivity, verticalSensitivity);
        }

        /// <summary>
        /// Writes to the pair chosen by the current joystick mode, so values saved in one mode are
        /// not seen in the other.
        /// </summary>
        public static void SetLookSensitivity(Vector2 senistivity)
        {
            string horizontalSensitivityID = InputUtils.IsJoystickConencted()   ? HORIZONTAL_LOOK_SENSTIVITY_GAMEPAD 
                                                                                : HORIZONTAL_LOOK_SENSTIVITY_TOUCH;

            string verticalSensitivityID =  InputUtils.IsJoystickConencted()    ? VERTICAL_LOOK_SENSTIVITY_GAMEPAD
                                                                                : VERTICAL_LOOK_SENSTIVITY_TOUCH;

            PlayerPrefs.SetFloat(horizontalSensitivityID, senistivity.x);
            PlayerPrefs.SetFloat(verticalSensitivityID, senistivity.y);
        }

        /// <summary>
        /// An axis that was never saved reads as -1 rather than 0.
        /// </summary>
        public static Vector2 GetSensitivityBoost()
        {
            float horizontal   = PlayerPrefs.GetFloat(HORIZONTAL_SENSITIVITY_BOOST, -1f);
            float vertical     = PlayerPrefs.GetFloat(VERTICAL_SENSITIVITY_BOOST, -1f);
            return new Vector2(horizontal, vertical);
        }

        public static void SetSensitivityBoost(Vector2 boost)
        {
            PlayerPrefs.SetFloat(HORIZONTAL_SENSITIVITY_BOOST, boost.x);
            PlayerPrefs.SetFloat(VERTICAL_SENSITIVITY_BOOST, boost.y);
        }

        /// <summary>
        /// Uses the same -1 default per axis as GetSensitivityBoost.
        /// </summary>
        public static Vector2 GetSensitivityBoostAfter()
        {
            float horizontal   = PlayerPrefs.GetFloat(HORIZONTAL_SENSITIVITY_BOOST_AFTER, -1f);
            float vertical     = PlayerPrefs.GetFloat(VERTICAL_SENSITIVITY_BOOST_AFTER, -1f);
            return new Vector2(horizontal, vertical);
        }

        public static void SetSensitivityBoostAfter(Vector2 boostAfter)
        {
            PlayerPrefs.SetFloat(HORIZONTAL_SENSITIVITY_BOOST_AFTER, boostAfter.x);
            PlayerPrefs.SetFloat(VERTICAL_SENSITIVITY_BOOST_AFTER, boostAfter.y);
        }
        
        public static void SetExtraLocks(bool value)
        {
            // Saved as 1 or 0. GetExtraLocks treats any nonzero int as true and defaults to false.
            PlayerPrefs.SetInt("ExtraLocks", System.Convert.ToInt32(value));
        }

        public static bool GetExtraLocks()
        {
            return System.Convert.ToBoolean(PlayerPrefs.GetInt("ExtraLocks", 0));
        }

        public static void SetMusicVolume(float volume)
        {
            PlayerPrefs.SetFloat(MUSIC_VOLUME, volume);
        }

        public static float GetMusicVolume()
        {
            // Defaults to 0.5 when never saved.
            return PlayerPrefs.GetFloat(MUSIC_VOLUME, 0.5f);
        }

        public static int GetRateUsAttemptsLimit()
        {
            return PlayerPrefs.GetInt("RateUs", 0);
        }

        /// <summary>
        /// Stores the current attempt count plus the given number as the limit; for example, 7
        /// attempts and 10 gives 17. The state becomes Set, or Postponed if it was already Set.
        /// </summary>
        public static void SetRateUsAttemptsLimit(int attempts)
        {
            int currentAttempts = GetAttempts();
            PlayerPrefs.SetInt("RateUs", currentAttempts + attempts);
            
            ERateUsState state = (GetRateUsState() != ERateUsState.Set)
                               ? ERateUsState.Set
                               : ERateUsState.Postponed;
            PlayerPrefs.SetInt("RateUsState", (int)state);
        }

        /// <summary>
        /// Adds to the stored count instead of replacing it: with 3 stored, SetAttempts(1) leaves
        /// 4.
        /// </summary>
        public static void SetAttempts(int attempts)
        {
            int currentAttempts = GetAttempts();
            PlayerPrefs.SetInt("Attempts", currentAttempts + attempts);
        }

        public static int GetAttempts()
        {
            return PlayerPrefs.GetInt("Attempts", 0);
        }

        public static ERateUsState GetRateUsState()
        {
            return (ERateUsState)PlayerPrefs.GetInt("RateUsState", (int)ERateUsState.NotSet);
        }

        public static void SetRateUsState(ERateUsState state)
        {
            PlayerPrefs.SetInt("RateUsState", (int)state);
        }

        public static void SetIsTutorialFinished(bool isFinished)
        {
        }

        public static bool GetIsTutorialFinished()
        {
            return true;
        }
    }
}
