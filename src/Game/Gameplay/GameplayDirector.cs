/*
 * Runs one play session: it owns the gameplay managers, tracks attempts and difficulty, and reacts
 * to game messages. The scene first calls Initialize, which loads settings, initializes the child
 * managers and every IGameplayObject, and subscribes to messages. It then calls Start, which
 * spawns the player, the enemy and player items and runs the round-start sequence. A player death
 * either ends the game with failure or resets the gameplay objects and respawns; activating the
 * finished final object ends it with success. Update delivers queued speak messages one at a time,
 * each scheduled at a round start.
 */
using System.Collections;
using System.Collections.Generic;
using Game.GUI;
using Game.Settings;
using UnityEngine;
using UnityEngine.Assertions;

namespace Game.Gameplay
{
    public class GameplayDirector : MonoBehaviour, ISceneObject
    {
        /// <summary>
        /// Speak messages still to send, copied from GameSettings; index 0 is always the next one.
        /// </summary>
        private List<MessageSettings> m_Messages = new List<MessageSettings>();

        [SerializeField] private EDifficulty m_InitialDifficulty;
        [SerializeField] private EGameMode m_GameMode;
        private List<IGameplayObject> m_GameplayObjects = new List<IGameplayObject>();

        private List<DifficultyControlledItem> m_DifficultyItems = new List<DifficultyControlledItem>(16);
        private List<InteractiveObject> m_InteractiveObjects = new List<InteractiveObject>(64);
        private List<ScaryObject> m_ScaryObjects = new List<ScaryObject>(16);

        [SerializeField] private InteractiveObject m_FinalObject;

        /// <summary>
        /// Absolute Time.timeSinceLevelLoad at which the next message is due. It is zero before any
        /// schedule and float.MinValue after a send, and both mean nothing is pending.
        /// </summary>
        private float m_MessageTime;

        public GameScene Scene { get; private set; }

        public Player Player { get; private set; }

        public GameSettings GameSettings { get; private set; }

        public SpawnManager SpawnManager { get; private set; }

        public AudioManager AudioManager { get; private set; }

        public TrapsManager TrapsManager { get; private set; }

        public ScaryObjectManager ScaryManager { get; private set; }

        public EffectManager EffectManager { get; private set; }

        public TutorialManager TutorialManager { get; private set; }

        public InputController InputController
        {
            get { return Scene.InputController; }
        }

        public DificultySettings Difficulty { get; private set; }

        public int Attempt { get; private set; }

        public bool IsGameRunning { get; private set; }

        public bool IsExtraLocks { get; private set; }

        public bool IsTutorial
        {
            // True while a TutorialManager exists and reports its tutorial unfinished.
            get { return TutorialManager != null && !TutorialManager.IsTutorialFinished; }
        }

        public void Pause(bool pause)
        {
            // A zero timeScale also holds the WaitForSeconds steps in this director's coroutines.
            Time.timeScale = pause ? 0.0f : 1.0f;
        }

        public List<InteractiveObject> InteractiveObjects { get { return m_InteractiveObjects; } }

        public List<ScaryObject> ScaryObjects { get { return m_ScaryObjects; } }

        public List<NPC> NPCs { get { return SpawnManager.NPCs; } }

        public float MusicVolume
        {
            get { return GetMusicVolume(); }
            set { SetMusicVolume(value); }
        }

        public EGameMode GameMode
        {
            get { return GetGameMode(); }
        }

        public EControllerType ControllerType
        {
            get { return GetControllerType(); }
        }

        public bool WaitForTutorial
        {
            get { return GetWaitForTutorial(); }
        }

        public void ActivateMusic(bool activate)
        {
            if (activate)
            {
                AudioManager.Music.Play();
            }
            else
            {
                AudioManager.Music.Stop();
            }
        }

        public void SetLookSensitivity(Vector2 value)
        {
            UserSettings.SetLookSensitivity(value);
            Scene.InputController.SetLookSensitivity(value);
        }

        private void OnDestroy()
        {
            Deinitialize();
        }

        private void Update()
        {
            TrySendMessage();
        }

        bool ISceneObject.IsReadyForActivation
        {
            get { return GetIsReadyForActivation(); }
        }

        void ISceneObject.Initialize(IScene scene)
        {
            Scene = scene as GameScene;

            Initialize();
        }

        void ISceneObject.Start(IScene scene)
        {
            // StartCoroutine runs the coroutine up to its first wait at once, so input is disabled
            // and the respawn view shown before anything spawns.
            StartCoroutine(RoundStart_Coroutine());

            SpawnManager.SpawnPlayer();
            // On Easy the enemy is never spawned, only disabled.
            if (Difficulty.Type == EDifficulty.Easy)
            {
                SpawnManager.Enemy.SetActive(false);
            }
            else
            {
                SpawnManager.SpawnEnemy();
            }

            SpawnItems();
        }

        public void SetSensitivityBoost(Vector2 boost)
        {
            UserSettings.SetSensitivityBoost(boost);
            InputController.SetSensitivityBoost(boost);
        }

        public void SetSensitivityBoostAfter(Vector2 boostAfter)
        {
            UserSettings.SetSensitivityBoostAfter(boostAfter);
            InputController.SetSensitivityBoostAfter(boostAfter);
        }

        public void ResetOptionsToDefault()
        {
            // Music goes to 0.5, and gamepad boosts are reset to their defaults whatever the
            // controller type.
            SetLookSensitivity(GameSettings.GetSensitivity().Default);
            SetMusicVolume(0.5f);

            var gamepadSettings = GameSettings.Player.GamepadSettings;
            var horizontal = gamepadSettings.HorizontalLookAssistant;
            var vertical = gamepadSettings.VerticalLookAssistant;
            SetSensitivityBoost(new Vector2(horizontal.DefaultSpeedBoost, vertical.DefaultSpeedBoost));
            SetSensitivityBoostAfter(new Vector2(horizontal.DefaultSpeedBoostAfter, vertical.DefaultSpeedBoostAfter));
        }

        // messages
        private void OnPlayerDied(object sender, object data)
        {
            Debug.Log("die");
            // The enemy is sent back to its starting point on every death, including the last.
            SpawnManager.TeleportEnemyToStartingPoint();

            // Attempt starts at 1. With Attempts of 3, the first two deaths respawn the player
            // (Attempt becomes 2, then 3) and the third ends the game with failure.
            if (Attempt >= GameSettings.Attempts)
            {
                Scene.FinishGame(false);
                return;
            }

            Attempt++;
            // Started before the reset, so input is already off and the respawn view shown while
            // objects reset and the player respawns.
            StartCoroutine(RoundStart_Coroutine());

            StoreAttempt();
            ResetGameplay();

            TrapsManager.DespawnAll();
            SpawnManager.RespawnPlayer();
        }

        private void OnInteractiveObjectActivated(object sender, object data)
        {
            var item = sender as InteractiveObject;
            // Only activation of m_FinalObject counts, and only once that object reports
            // IsFinished.
            if (item != m_FinalObject)
            {
                return;
            }

            if (!item.IsFinished)
            {
                return;
            }

            IsGameRunning = false;
            Scene.FinishGame(true);
        }

        private void OnEnemyReanimated(object sender, object data)
        {
            SpawnManager.TeleportEnemyToFarestSpawnpoint();
        }

        private void OnTutorialZoneExit(object sender, object data)
        {
            m_IsWaitingForTutorial = false;
        }

        // internal
        private void Initialize()
        {
            // Order matters below. GameSettings feeds the difficulty, SpawnManager must exist
            // before Player is read, and AudioManager before MusicVolume is set. Scene must
            // already be assigned because SetupLookSettings reaches InputController through it.
            GameSettings = SettingsManager.Instance.GameSettings;

            Attempt = 1;

            StoreAttempt();

            var difficulty = UserSettings.GetDifficulty();
            // A stored DEBUG difficulty, as forced when the scene starts without a loading screen,
            // falls back to the inspector value.
            if (difficulty == EDifficulty.DEBUG)
            {
                difficulty = m_InitialDifficulty;
            }

            Difficulty = GameSettings.GetDificultySettings(difficulty);

            IsExtraLocks = UserSettings.GetExtraLocks();

            SpawnManager = GetComponentInChildren<SpawnManager>();
            SpawnManager.Initialize(this, GetComponentsInChildren<SpawnPoint>());

            AudioManager = GetComponentInChildren<AudioManager>();

            TrapsManager = GetComponentInChildren<TrapsManager>();
            TrapsManager.Initialize(this);

            ScaryManager = GetComponentInChildren<ScaryObjectManager>();
            ScaryManager.Initialize(this);

            EffectManager = GetComponentInChildren<EffectManager>();
            EffectManager.Initialize(this);

            SetTutorialManager();

            Player = SpawnManager.Player;

            SetupLookSettings();

            // Setting the volume also starts the music if it is not playing.
            MusicVolume = UserSettings.GetMusicVolume();

            LoadGameplayObjects();

            m_Messages.AddRange(GameSettings.Messages);

            // These subscriptions are mirrored by Deinitialize, which OnDestroy calls.
            Messages.Subscribe(MessageID.Player.Died, this, OnPlayerDied);
            Messages.Subscribe(MessageID.InteractiveObject.Activated, this, OnInteractiveObjectActivated);
            Messages.Subscribe(MessageID.Enemy.Reanimated, this, OnEnemyReanimated);
            Messages.Subscribe(MessageID.Tutorial.ZoneExit, this, OnTutorialZoneExit);
        }

        private void SetTutorialManager()
        {
            TutorialManager = GetComponentInChildren<TutorialManager>();
            TutorialManager.Initialize(this);
            // The flag is cleared again when the tutorial zone exit message arrives; the manager
            // object is deactivated either way.
            m_IsWaitingForTutorial = !TutorialManager.IsTutorialFinished;
            TutorialManager.SetActive(false);
        }

        private void Deinitialize()
        {
            Messages.Unsubscribe(MessageID.Player.Died, this, OnPlayerDied);
            Messages.Unsubscribe(MessageID.InteractiveObject.Activated, this, OnInteractiveObjectActivated);
            Messages.Unsubscribe(MessageID.Enemy.Reanimated, this, OnEnemyReanimated);
            Messages.Unsubscribe(MessageID.Tutorial.ZoneExit, this, OnTutorialZoneExit);
        }

        private void ScheduleNextPlayerSpeakMessage()
        {
            if (m_Messages.Count == 0)
            {
                return;
            }

            // For example, at 30 s since level load with a first delay of 10 s, the message
            // becomes due at 40 s. An empty queue leaves the previous time unchanged.
            m_MessageTime = Time.timeSinceLevelLoad + m_Messages[0].Delay;
        }

        private void TrySendMessage()
        {
            // Covers both the unscheduled zero and the float.MinValue written after a send.
            if (m_MessageTime <= 0.0f)
            {
                return;
            }

            if (m_MessageTime > Time.timeSinceLevelLoad)
            {
                return;
            }

            // Only one message goes out per schedule; the next one waits for
            // ScheduleNextPlayerSpeakMessage at a later round start.
            m_MessageTime = float.MinValue;

            var data = m_Messages[0];
            m_Messages.RemoveAt(0);
            Messages.Send(MessageID.Game.Message, this, data);
        }

        private void LoadGameplayObjects()
        {
            // Includes inactive children. An object implementing several types lands in each
            // matching list.
            GetComponentsInChildren(true, m_GameplayObjects);

            foreach (var obj in m_GameplayObjects)
            {
                if (obj == null)
                {
                    return;
                }

                obj.Initialize(this);

                var interactiveObject = obj as InteractiveObject;
                if (interactiveObject != null)
                {
                    m_InteractiveObjects.Add(interactiveObject);
                }

                var difficultyItem = obj as DifficultyControlledItem;
                if (difficultyItem != null)
                {
                    m_DifficultyItems.Add(difficultyItem);
                }

                var scaryObject = obj as ScaryObject;
                if (scaryObject != null)
                {
                    m_ScaryObjects.Add(scaryObject);
                }
            }
        }

        private void SpawnItems()
        {
            foreach (var item in m_InteractiveObjects)
            {
                // Only interactive objects that are also IPlayerItem are placed by SpawnManager.
                var playerItem = item as IPlayerItem;
                if (playerItem != null)
                {
                    SpawnManager.SpawnItem(playerItem);
                }
            }
        }

        private void SetMusicVolume(float value)
        {
            UserSettings.SetMusicVolume(value);

            AudioManager.Music.volume = value;
            if (!AudioManager.Music.isPlaying)
            {
                AudioManager.Music.Play();
            }
        }

        private float GetMusicVolume()
        {
            return AudioManager.Music.volume;
        }

        private bool GetIsReadyForActivation()
        {
            // Ready only when every collected gameplay object reports IsInitialized; GameScene
            // polls this before starting.
            for (int i = 0; i < m_GameplayObjects.SafeCount(); i++)
            {
                if (!m_GameplayObjects[i].IsInitialized)
                {
                    return false;
                }
            }

            return true;
        }

        private void StoreAttempt()
        {
            UserSettings.SetAttempts(1);
        }

        private void ResetGameplay()
        {
            foreach (var obj in m_GameplayObjects)
            {
                // Every IGameplayObject is reset, including those also held in the typed lists.
                obj.Reset();
            }
        }

        private IEnumerator RoundStart_Coroutine()
        {
            // Timeline from the call: input off and respawn view at 0 s, managers started at 2 s,
            // view closed at 3 s, and input back with IsGameRunning true at 3.5 s.
            IsGameRunning = false;

            InputController.EnableLookControl(false);
            InputController.EnableMovementControl(false, false);

            var view = Scene.Frontend.Show<RespawnView>();
            yield return new WaitForSeconds(2.0f);
            if (GameObject.FindGameObjectsWithTag("Reklama").Length != 0)
              GameObject.FindGameObjectWithTag("Reklama").GetComponent<Reklamy>().reklam();
            SpawnManager.StartGameplay();
            AudioManager.StartGameplay();
            TrapsManager.StartGameplay();
            ScaryManager.StartGameplay();

            yield return new WaitForSeconds(1.0f);
            view.Close(true);

            yield return new WaitForSeconds(0.5f);
            InputController.EnableLookControl(true);
            InputController.EnableMovementControl(true, false);

            IsGameRunning = true;

            // Each round start, including one after a death, reschedules the next speak message
            // relative to now.
            ScheduleNextPlayerSpeakMessage();
        }

        private EGameMode GetGameMode()
        {
            // DEBUG in user settings means the inspector mode is used.
            if (UserSettings.GameMode == EGameMode.DEBUG)
            {
                return m_GameMode;
            }

            return UserSettings.GameMode;
        }

        private EControllerType GetControllerType()
        {
            var scene = Scene;
            if (scene == null)
            {
                // Unknown before the scene has initialized this director.
                return EControllerType.Unknown;
            }

            return scene.InputController.Type;
        }

        private void SetupLookSettings()
        {
            var look = UserSettings.GetLookSensitivity();
            // A zero stored sensitivity counts as unset and takes the default.
            look = look == Vector2.zero ? GameSettings.GetSensitivity().Default : look;
            SetLookSensitivity(look);

            // Boost settings apply only with a gamepad.
            if (ControllerType != EControllerType.Gamepad)
            {
                return;
            }

            var gamepadSettings = GameSettings.Player.GamepadSettings;
            var horizontal = gamepadSettings.HorizontalLookAssistant;
            var vertical = gamepadSettings.VerticalLookAssistant;

            var boost = UserSettings.GetSensitivityBoost();
            // Negative components mean unset and take per-axis defaults; for example, a stored
            // boost of (-1, 0.5) becomes (horizontal default, 0.5).
            boost.x = boost.x >= 0.0f ? boost.x : horizontal.DefaultSpeedBoost;
            boost.y = boost.y >= 0.0f ? boost.y : vertical.DefaultSpeedBoost;
            SetSensitivityBoost(boost);

            var boostAfter = UserSettings.GetSensitivityBoostAfter();
            boostAfter.x = boostAfter.x >= 0.0f ? boostAfter.x : horizontal.DefaultSpeedBoostAfter;
            boostAfter.y = boostAfter.y >= 0.0f ? boostAfter.y : vertical.DefaultSpeedBoostAfter;
            SetSensitivityBoostAfter(boostAfter);
        }

        private bool m_IsWaitingForTutorial;

        private bool GetWaitForTutorial()
        {
            return false;
        }
    }
}
