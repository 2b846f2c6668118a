/*
 * Drives the first-person player agent. On initialization it caches its sibling and child
 * components, then handles crouching, item holding, hiding places, paralysis, and the breathing
 * and camera-shake effects that scares request. Input goes through the scene's InputController,
 * which this class switches on and off and gives movement speeds and a horizontal look transform.
 * Crouch, the throttled headroom test run from OnUpdate and OnSpawn (which forces a stand) all
 * share IsCrouching and CanStand. The camera moves between its own holder and a hiding place's
 * holder, and one field each tracks the breathing and the shake coroutine.
 */
using Game.Settings;
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Game.Gameplay
{
    public class Player : Agent, IAttractivePoint
    {
        /// <summary>
        /// Height given to the CharacterController while standing; Crouch restores it when the
        /// player stands up.
        /// </summary>
        [SerializeField]
        private float m_StandingHeight = 1.8f;

        [SerializeField]
        private float m_CrouchingHeight = 0.9f;

        /// <summary>
        /// Distance added to the first-person model's y when crouching and subtracted again when
        /// standing.
        /// </summary>
        [SerializeField]
        private float m_CrouchModelOffset = .45f;

        public GameObject RedHand;

        /// <summary>
        /// Seconds between headroom raycasts while crouching; 0.25 allows at most four tests per
        /// second.
        /// </summary>
        const float CROUCH_TEST_INTERVAL = 0.25f;

        public HDK_DigitalCamera DigitalCamera { get; private set; }

        public PlayerSettings Settings { get; private set; }

        public HDK_PlayerHealth PlayerHealth { get; private set; }

        public HDK_WeaponsManager WeaponManager { get; private set; }

        public HDK_MouseLook MouseLook { get; private set; }

        public CharacterController CharacterController { get; private set; }

        public PlayerAnimationComponent AnimationComponent { get; private set; }

        public Camera Camera { get; private set; }

        public Animator CameraAnimator { get; private set; }

        /// <summary>
        /// A non-storable item taken through TakeItem; storable items never land here.
        /// </summary>
        public IPlayerItem HoldingItem { get; private set; }

        [SerializeField]
        private Transform m_ItemHolder;
        public Transform ItemHolder { get { return m_ItemHolder; } }

        [SerializeField]
        private GameObject m_FPVModel;
        [SerializeField]
        private GameObject m_3PVModel;

        [SerializeField]
        private Transform m_TargetPosition;

        /// <summary>
        /// Camera position while standing, controller center while crouching; see
        /// GetTargetPosition.
        /// </summary>
        public Vector3 TargetPosition { get { return GetTargetPosition(); } }

        public HidingPlace HidingPlace { get; private set; }

        public AudioSource AudioSource { get; private set; }

        public Collider Collider { get; private set; }

        public bool IsCrouching { get; private set; }

        /// <summary>
        /// Clips that Breathing_Coroutine picks at random and plays back to back.
        /// </summary>
        [SerializeField]
        private Breating m_BreathingData;

        /// <summary>
        /// Result of the last headroom raycast. It is refreshed only while crouching, so it can lag
        /// the world by up to CROUCH_TEST_INTERVAL.
        /// </summary>
        public bool CanStand { get; private set; }

        /// <summary>
        /// Read through from PlayerHealth rather than stored on the agent.
        /// </summary>
        public override float Health { get { return PlayerHealth.Health; } }

        public bool IsHidden { get; private set; }

        public bool IsParalyzed { get; private set; }

        public bool IsInsideTrap { get; set; }

        /// <summary>
        /// Explicit implementation that hands attractive-point users this object's transform.
        /// </summary>
        Transform IAttractivePoint.Transform { get { return transform; } }

        /// <summary>
        /// Time.timeSinceLevelLoad value before which UpdateCrouchingState skips the raycast.
        /// </summary>
        private float m_NextCrouchTestTime;

        [System.Serializable]
        public class Breating
        {
            public SoundData Sounds;
        }

        /// <summary>
        /// Original parent of the camera, cached in OnInitialized so ReturnCamera can put the
        /// camera back after hiding.
        /// </summary>
        private Transform m_CameraHolder;

        private Coroutine m_BreathingCoroutine;
        private Coroutine m_CameraShakeCoroutine;

        /// <summary>
        /// A non-storable item becomes HoldingItem. A storable one still gets Take and the
        /// ItemTaken message but leaves HoldingItem unchanged.
        /// </summary>
        public void TakeItem(IPlayerItem item)
        {
            if (IsHidden)
            { // cannot pick up items while hidden
                return;
            }

            if (!(item is IStorableItem)) // do not hold storable items such as weapons
            {
                HoldingItem = item;
            }

            item.Take(this);

            Messages.Send(MessageID.Player.ItemTaken, this, item);
        }

        /// <summary>
        /// Does nothing when nothing is held or the player is hidden.
        /// </summary>
        public void DropItem()
        {
            if (HoldingItem == null)
            {
                return;
            }

            if (IsHidden)
            { // cannot drop items while hidden
                return;
            }

            // Kept so the ItemDropped message can still name the item after HoldingItem is
            // cleared.
            var item = HoldingItem;

            HoldingItem.Drop(this);
            HoldingItem = null;

            Messages.Send(MessageID.Player.ItemDropped, this, item);
        }

        /// <summary>
        /// Moves the camera into the hiding place's holder, freezes movement animation, blocks
        /// movement (affecting control visibility) and hides the models. IsHidden is set last.
        /// </summary>
        public void UseHidingPlace(HidingPlace hidingPlace)
        {
            this.HidingPlace = hidingPlace;

            hidingPlace.Use();
            // SetCameraParent also makes this holder drive horizontal look.
            SetCameraParent(hidingPlace.CameraHolder);

            AnimationComponent.IsStopped = true;

            DisableMovement(true);
            ShowPlayer(false);

            IsHidden = true;
        }

        /// <summary>
        /// Undoes UseHidingPlace. IsHidden is cleared last, so TakeItem and DropItem stay blocked
        /// until the camera, models and controls are restored.
        /// </summary>
        public void LeaveHidingPlace(HidingPlace hidingPlace)
        {
            hidingPlace.Leave();
            this.HidingPlace = null;

            // Puts the camera back under its original holder and returns horizontal look to the
            // player transform.
            ReturnCamera();

            AnimationComponent.IsStopped = false;

            ShowPlayer(true);
            EnableMovement();

            // Levels any pitch left over from looking around inside the hiding place.
            ResetCameraAngle();

            IsHidden = false;
        }

        public void EnableMovement()
        {
            GameplayDirector.Scene.InputController.EnableMovementControl(true, false);
        }

        /// <summary>
        /// UseHidingPlace passes true here, while EnableMovement always passes false.
        /// </summary>
        public void DisableMovement(bool affectControlVisibility = false)
        {
            GameplayDirector.Scene.InputController.EnableMovementControl(false, affectControlVisibility);
        }

        /// <summary>
        /// Toggles crouch. Crouching always succeeds, but standing needs CanStand or force, so
        /// under a low ceiling a second call does nothing. Each actual change sends
        /// MessageID.Player.Crouch with the new state.
        /// </summary>
        public void Crouch(bool force = false)
        {

            // Transform.position returns a copy, so each branch edits pos and writes it back.
            Vector3 pos = m_FPVModel.transform.position;

            if (!IsCrouching)
            {
                // With the defaults, height goes from 1.8 to 0.9 and the model moves 0.45 up.
                CharacterController.height = m_CrouchingHeight;

                SetMovementSpeed(this.GameplayDirector.GameSettings.Player.CrouchSpeed);

                pos.y += m_CrouchModelOffset;

                m_FPVModel.transform.position = pos;

                IsCrouching = true;
                Messages.Send(MessageID.Player.Crouch, this, IsCrouching);
            }
            else if (CanStand || force)
            {
                CharacterController.height = m_StandingHeight;

                SetMovementSpeed(this.GameplayDirector.GameSettings.Player.WalkSpeed);

                this.GameplayDirector.Scene.InputController.MovementSpeed *= 2;

                pos.y -= m_CrouchModelOffset;

                m_FPVModel.transform.position = pos;

                IsCrouching = false;
                Messages.Send(MessageID.Player.Crouch, this, IsCrouching);
            }

        }

        /// <summary>
        /// Components are looked up once here. The camera's parent is cached before any hiding
        /// place can reparent it, and child lookups include inactive objects.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();

            DigitalCamera = GetComponent<HDK_DigitalCamera>();
            PlayerHealth = GetComponent<HDK_PlayerHealth>();
            Camera = GetComponentInChildren<Camera>(true);
            CameraAnimator = Camera.GetComponent<Animator>();
            WeaponManager = GetComponentInChildren<HDK_WeaponsManager>(true);
            MouseLook = GetComponentInChildren<HDK_MouseLook>(true);
            CharacterController = GetComponent<CharacterController>();
            AudioSource = GetComponent<AudioSource>();
            AnimationComponent = GetComponent<PlayerAnimationComponent>();

            m_CameraHolder = Camera.transform.parent;

            Settings = GameplayDirector.GameSettings.Player;

            Collider = GetComponent<Collider>();

        }

        /// <summary>
        /// Revives only when health has gone below zero, then reactivates the agent, clears camera
        /// shake and pitch, and clears the trap flag.
        /// </summary>
        protected override void ResetAgent()
        {
            base.ResetAgent();

            if (PlayerHealth.Health < 0)
            {
                PlayerHealth.Revive();
            }

            SetActive(true);

            ResetPlayerCamera();
            IsInsideTrap = false;

        }

        /// <summary>
        /// Runs the crouch headroom check every frame; the check throttles itself.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();

            UpdateCrouchingState();

        }

        /// <summary>
        /// Respawning clears paralysis and the trap flag, forces a stand even under cover, puts
        /// away any gun, restores walk speed and turns to the spawn point's facing.
        /// </summary>
        protected override void OnSpawn(SpawnPoint spawnPoint)
        {
            base.OnSpawn(spawnPoint);

            IsParalyzed = false;
            IsInsideTrap = false;

            if (IsCrouching)
            {
                Crouch(true);
            }

            if (WeaponManager.currentGun != null)
            {
                WeaponManager.gun_Putdown(false, true);

            }

            SetMovementSpeed(this.GameplayDirector.GameSettings.Player.WalkSpeed);

            Quaternion from = Quaternion.LookRotation(transform.forward.To2D());
            Quaternion to = Quaternion.LookRotation(spawnPoint.Forward.To2D());
            // A maximum step of 360 degrees always reaches the target, so this snaps straight to
            // the spawn point's To2D forward.
            transform.rotation = Quaternion.RotateTowards(from, to, 360);

        }

        /// <summary>
        /// The held item is dropped before PlayerHealth takes the damage.
        /// </summary>
        protected override void OnTakeDamage(float damage)
        {
            base.OnTakeDamage(damage);

            DropItem();

            PlayerHealth.TakeDamage(damage);

        }

        /// <summary>
        /// Fires one semi-automatic shot only when a current fire weapon exists; otherwise
        /// attacking does nothing here.
        /// </summary>
        protected override void OnAttack()
        {
            base.OnAttack();

            var fireWeapon = WeaponManager.CurrentFireWeapon;
            if (fireWeapon == null)
            {
                return;
            }

            fireWeapon.FireSemi();
        }

        /// <summary>
        /// Started by Paralyze. It turns toward the target for up to 1 second or until within 10
        /// degrees, then waits 2 seconds and, if still alive, deals damage equal to current Health.
        /// If the player dies during the wait, that final damage is skipped.
        /// </summary>
        IEnumerator ForceLookAt(Transform toTransform)
        {
            var isRotated = false;

            var duration = 1.0f;

            // The direction is taken once, so later movement of the target is not followed.
            var targetDir = toTransform.position - transform.position;
            // Stops camera shake and levels pitch before the forced turn.
            ResetPlayerCamera();

            while (!isRotated && duration > 0)
            {
                transform.rotation = RotateToDirection(targetDir, Time.deltaTime);

                // Both directions are compared in their To2D form.
                var angle = Vector3.Angle(Forward.To2D(), targetDir.To2D());

                isRotated = angle < 10f;

                duration -= Time.deltaTime;

                yield return null;
            }

            duration = 2.0f;

            while (duration > 0.0f && IsAlive)
            {
                duration -= Time.deltaTime;

                yield return null;
            }

            if (duration <= 0.0f && IsAlive)
            {
                TakeDamage(Health);
            }

        }

        /// <summary>
        /// Each call moves 10 * deltaTime of the way from the current to the target facing. At 60
        /// fps that is about 0.17 per frame, so the turn eases in rather than running at a fixed
        /// rate.
        /// </summary>
        private Quaternion RotateToDirection(Vector3 targetDir, float deltaTime)
        {

            Quaternion from = Quaternion.LookRotation(transform.forward.To2D());
            Quaternion to = Quaternion.LookRotation(targetDir.To2D());

            return Quaternion.Lerp(from, to, 10 * deltaTime);
        }

        /// <summary>
        /// Ignored while already paralyzed. Otherwise it kills the agent with all three Kill flags
        /// false, cuts movement and look input, announces the paralysis and turns the player toward
        /// the enemy's LookAt point.
        /// </summary>
        public void Paralyze(Enemy enemy)
        {
            if (IsParalyzed)
            {
                return;
            }

            IsParalyzed = true;

            Kill(false, false, false);

            var inputCtrlr = GameplayDirector.Scene.InputController;
            inputCtrlr.EnableMovementControl(false, true);
            inputCtrlr.EnableLookControl(false);

            Messages.Send(MessageID.Player.Paralyzed, this, null);

            StartCoroutine(ForceLookAt(enemy.LookAt));
        }

        /// <summary>
        /// Casts up from Position for twice the current controller height, on the Default layer
        /// only and ignoring triggers; any hit means there is no room to stand. At the 0.9 crouch
        /// height the ray is 1.8 long.
        /// </summary>
        private bool GetCanStand()
        {

            float height = CharacterController.height * 2.0f;
            RaycastHit hit;

            return !Physics.Raycast(Position, Vector3.up, out hit, height, LayerMask.GetMask("Default"), QueryTriggerInteraction.Ignore);
        }

        /// <summary>
        /// Tests only while crouching, at most once per CROUCH_TEST_INTERVAL. Right after
        /// crouching, the first test runs at once if the old deadline has already passed.
        /// </summary>
        private void UpdateCrouchingState()
        {
            if (!IsCrouching)
            {
                return;
            }

            float curTime = Time.timeSinceLevelLoad;

            if (m_NextCrouchTestTime > curTime)
            {
                return;
            }

            m_NextCrouchTestTime = curTime + CROUCH_TEST_INTERVAL;

            CanStand = GetCanStand();
        }

        /// <summary>
        /// Snaps the camera to the parent's origin and rotation, then lets that parent drive
        /// horizontal look.
        /// </summary>
        private void SetCameraParent(Transform parent)
        {

            Camera.transform.SetParent(parent);
            Camera.transform.localPosition = Vector3.zero;
            Camera.transform.rotation = parent.rotation;

            GameplayDirector.InputController.SetHorizontalLookTransform(parent);
        }

        private void ReturnCamera()
        {
            SetCameraParent(m_CameraHolder);

            GameplayDirector.InputController.SetHorizontalLookTransform(transform);

        }

        /// <summary>
        /// The third-person model is toggled only while third-person animation is enabled.
        /// </summary>
        private void ShowPlayer(bool show)
        {

            m_FPVModel.SetActive(show);

            if (AnimationComponent.IsEnabledThirdPerson)
            {
                m_3PVModel.SetActive(show);
            }

        }

        private void SetMovementSpeed(float speed)
        {
            GameplayDirector.Scene.InputController.SetMovementSpeed(speed);
        }

        /// <summary>
        /// A crouching target is Position plus the controller center; without a CharacterController
        /// it falls back to Position.
        /// </summary>
        private Vector3 GetTargetPosition()
        {

            if (!IsCrouching)
            {
                return Camera.transform.position;
            }

            if (CharacterController == null)
            {
                return Position;
            }

            return Position + CharacterController.center;

        }

        /// <summary>
        /// Any tracked breathing is stopped first, so a new request restarts the effect instead of
        /// layering a second one.
        /// </summary>
        public void StartBreathing(float duration, float initialDelay = 0)
        {

            if (m_BreathingCoroutine != null)
            {
                StopBreathing();
            }

            m_BreathingCoroutine = StartCoroutine(Breathing_Coroutine(duration, initialDelay));

        }

        /// <summary>
        /// Expects a tracked coroutine; StartBreathing calls it only when one exists.
        /// </summary>
        public void StopBreathing()
        {

            StopCoroutine(m_BreathingCoroutine);
            m_BreathingCoroutine = null;
        }

        /// <summary>
        /// After the delay, volume fades in at 1 per second while random clips play back to back
        /// for duration seconds, then fades out at the same rate. Example: duration 3 with 2-second
        /// clips starts clips at 0 s and about 2 s, then fades out over about 1 s.
        /// </summary>
        IEnumerator Breathing_Coroutine(float duration, float delay)
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            var audio = GameplayDirector.AudioManager.Breath;
            var wait = 0.0f;

            // Starts silent so the fade-in is heard.
            audio.volume = 0.0f;

            while (duration > 0)
            {
                var dTime = Time.deltaTime;

                if (audio.volume < 1)
                {
                    audio.volume += dTime;
                }

                // A new clip starts only after the previous clip's length has run out.
                if (wait <= 0)
                {
                    var clip = m_BreathingData.Sounds.GetRandomClip();
                    wait = clip.length;

                    audio.PlayOneShot(clip);
                }

                wait -= dTime;
                duration -= dTime;

                yield return null;

            }

            while (audio.volume > 0)
            {
                audio.volume -= Time.deltaTime;

                yield return null;
            }

            // Cleared here only on a natural finish; StopBreathing clears it on an early stop.
            m_BreathingCoroutine = null;

        }

        /// <summary>
        /// ResetPlayerCamera first stops a running shake, provided a camera animator exists.
        /// </summary>
        public void StartCameraShake(float duration, float delay)
        {

            ResetPlayerCamera();

            m_CameraShakeCoroutine = StartCoroutine(CameraShake_Coroutine(duration, delay));

        }

        /// <summary>
        /// Holds the animator's "shake" bool true for duration seconds after the optional delay.
        /// </summary>
        IEnumerator CameraShake_Coroutine(float duration, float delay)
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            SetCameraShake(true);

            yield return new WaitForSeconds(duration);

            SetCameraShake(false);

            m_CameraShakeCoroutine = null;
        }

        /// <summary>
        /// Does nothing when the camera has no Animator.
        /// </summary>
        private void SetCameraShake(bool shake)
        {
            if (CameraAnimator == null)
            {
                return;
            }

            CameraAnimator.SetBool("shake", shake);
        }

        /// <summary>
        /// Levels pitch even without a camera animator; shake state is touched only when one
        /// exists.
        /// </summary>
        private void ResetPlayerCamera()
        {
            ResetCameraAngle();

            if (CameraAnimator == null)
            {
                return;
            }

            if (m_CameraShakeCoroutine != null)
            {
                StopCoroutine(m_CameraShakeCoroutine);
                m_CameraShakeCoroutine = null;
            }

            SetCameraShake(false);

        }

        /// <summary>
        /// Zeroes the x component of the camera holder's local rotation quaternion and leaves the
        /// other components alone. Does nothing if the camera or its parent is missing.
        /// </summary>
        private void ResetCameraAngle()
        {

            if (Camera == null)
            {
                return;
            }

            if (Camera.transform.parent == null)
            {
                return;
            }

            var rot = Camera.transform.parent.localRotation;
            rot.x = 0;
            Camera.transform.parent.localRotation = rot;
        }

    }
}
