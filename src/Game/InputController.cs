/*
 * Connects ETC touch or gamepad controls to the game. Initialize subscribes to the movement
 * joystick's start and end events. In gamepad mode it also builds per-axis SensitivityAssistant
 * objects from the loaded GamepadSettings. Other code registers move and look callbacks, switches
 * the controls on and off, and pushes speed and look sensitivity into ETCInput axes;
 * keyboard-mouse mode picks the axis names first, then m_Type. Each frame, Update lets any
 * assistant recompute look sensitivity from the raw axis input and the base value last passed to
 * SetLookSensitivity, so Initialize must run before Update and the look setters.
 */
using System;

using Game.Settings;

using UnityEngine;
using UnityEngine.Events;

namespace Game
{
    public class InputController : MonoBehaviour
    {
        /// <summary>
        /// Per-axis switches that say whether a look axis gets a SensitivityAssistant. Initialize
        /// reads them only when m_Type is Gamepad. A false flag leaves that axis on the fixed
        /// sensitivity.
        /// </summary>
        [Serializable]
        private class GamepadAssistant
        {
            public bool HorizontalLook = false;
            public bool VerticalLook = false;
        }

        /// <summary>
        /// Raw Input Manager axes that UpdateLookAssistant reads through Input.GetAxis. Initialize
        /// picks the TOUCH pair unless m_Type is Gamepad.
        /// </summary>
        private const string TOUCH_HORIZONTAL_LOOK_AXIS = "Mouse X";
        private const string TOUCH_VERTICAL_LOOK_AXIS   = "Mouse Y";

        private const string GAMEPAD_HORIZONTAL_LOOK_AXIS = "LookX";
        private const string GAMEPAD_VERTICAL_LOOK_AXIS = "LookY";

        [SerializeField] private EControllerType m_Type = EControllerType.Touchpad;
        [SerializeField] private ETCJoystick m_MovementControl = null;
        /// <summary>
        /// Held as ETCBase, so any ETC control can be activated, but look listeners attach only
        /// when it is an ETCJoystick.
        /// </summary>
        [SerializeField] private ETCBase m_LookControl = null;

        [Space]
        [SerializeField] private GamepadAssistant m_GamepadAssistant = null;
        [Space]
        [SerializeField] private float m_VerticalSensitivityFix; // As I'm working pixel count, vertical look pixel height is much much smaller then width => this fix it a bit

        /// <summary>
        /// Base look sensitivity from the last SetLookSensitivity call, stored without the vertical
        /// fix; the assistants scale it each frame. It stays (0,0) until that call, so an assisted
        /// axis gets sensitivity 0 before then.
        /// </summary>
        private Vector2 m_GlobalLookSensitivity;

        private string m_HorizontalLookAxis;
        private string m_VerticalLookAxis;

        /// <summary>
        /// Null unless m_Type is Gamepad and the matching GamepadAssistant flag is on. A null
        /// assistant makes UpdateLookAssistant and both boost setters skip that axis.
        /// </summary>
        private SensitivityAssistant m_HorizontalAssistant;
        private SensitivityAssistant m_VerticalAssistant;
        
        /// <summary>
        /// Set to true by the movement joystick's move start and to false by its move end, through
        /// listeners added in Initialize.
        /// </summary>
        public bool IsMoving { get; private set; } = false;
        public bool IsMovementControlEnabled => m_MovementControl.activated;
        public bool IsLookControlEnabled => m_LookControl.activated;
        public EControllerType Type => m_Type;

        /// <summary>
        /// The getter reads only the vertical movement axis speed, while the setter writes both
        /// axes through SetMovementSpeed.
        /// </summary>
        public float MovementSpeed
        {
            get => ETCInput.GetAxisSpeed(GetVerticalMovementAxisName());
            set => SetMovementSpeed(value);
        }

        public void Initialize()
        {
            m_MovementControl.onMoveStart.AddListener(OnMoveStart);
            m_MovementControl.onMoveEnd.AddListener(OnMoveEnd);

            m_HorizontalLookAxis = m_Type == EControllerType.Gamepad
                                 ? GAMEPAD_HORIZONTAL_LOOK_AXIS
                                 : TOUCH_HORIZONTAL_LOOK_AXIS;

            m_VerticalLookAxis = m_Type == EControllerType.Gamepad
                               ? GAMEPAD_VERTICAL_LOOK_AXIS
                               : TOUCH_VERTICAL_LOOK_AXIS;
            
            // In gamepad mode m_GamepadAssistant must be assigned in the inspector. The assistant
            // settings come from SettingsManager, which loads GameSettings on its first use.
            if(m_Type == EControllerType.Gamepad)
            {
                GamepadSettings gamepadSettings = SettingsManager.Instance.GameSettings.Player.GamepadSettings;

                if(m_GamepadAssistant.HorizontalLook)
                {
                    m_HorizontalAssistant = new SensitivityAssistant(gamepadSettings.HorizontalLookAssistant);
                }
                if(m_GamepadAssistant.VerticalLook)
                {
                    m_VerticalAssistant = new SensitivityAssistant(gamepadSettings.VerticalLookAssistant);
                }
            }
        }

        public void Deinitialize()
        {
            // Clears every onMove listener, including ones added by other callers, and the
            // onMoveStart and onMoveEnd listeners added in Initialize.
            m_MovementControl.onMove.RemoveAllListeners();
            m_MovementControl.onMoveStart.RemoveListener(OnMoveStart);
            m_MovementControl.onMoveEnd.RemoveListener(OnMoveEnd);
        }

        public void RegisterMoveListener(UnityAction<Vector2> onMove)
        {
            m_MovementControl.onMove.AddListener(onMove);
        }

        public void UnregisterMoveListener(UnityAction<Vector2> onMove)
        {
            m_MovementControl.onMove.RemoveListener(onMove);
        }

        public void RegisterLookListener(UnityAction<Vector2> onLook)
        {
            ETCJoystick joystick = m_LookControl as ETCJoystick;
            // If the look control is not an ETCJoystick, the callback is dropped without error,
            // and UnregisterLookListener does nothing for the same reason.
            if(joystick == null)
            {
                return;
            }

            joystick.onMove.AddListener(onLook);
        }

        public void UnregisterLookListener(UnityAction<Vector2> onLook)
        {
            ETCJoystick joystick = m_LookControl as ETCJoystick;
            if(joystick == null)
            {
                return;
            }

            joystick.onMove.RemoveListener(onLook);
        }

        public void EnableMovementControl(bool enable, bool affectVisibility = false)
        {
            m_MovementControl.activated = enable;

            // Enabling always shows the control, but disabling hides it only when affectVisibility
            // is set. For example, (false, false) deactivates the control and leaves it visible,
            // while (false, true) also hides it.
            if(affectVisibility || enable)
            {
                m_MovementControl.visible = enable;
            }
        }

        public void EnableLookControl(bool enable)
        {
            m_LookControl.activated = enable;
        }

        public void SetMovementSpeed(float speed)
        {
            ETCInput.SetAxisSpeed(GetHorizontalMovementAxisName(), speed);
            ETCInput.SetAxisSpeed(GetVerticalMovementAxisName(), speed);
        }

        public void SetLookSensitivity(Vector2 sensitivity)
        {
            // The raw value is stored for the assistants before the vertical fix is added. With
            // (15,15) and a fix of 5 in keyboard-mouse mode, the vertical ETC axis gets 20 while
            // the assistants still scale 15.
            m_GlobalLookSensitivity = sensitivity;

            float verticalSensitivity = sensitivity.y;
            if(InputUtils.IsKeyboardMouseControl())
            {
                verticalSensitivity += m_VerticalSensitivityFix;
            }
            
            ETCInput.SetAxisSensitivity(GetHorizontalLookAxisName(), sensitivity.x);
            ETCInput.SetAxisSensitivity(GetVerticalLookAxisName(), verticalSensitivity);
        }

        public void SetHorizontalLookTransform(Transform transform)
        {
            ETCInput.SetAxisDirecTransform(GetHorizontalLookAxisName(), transform);
        }

        /// <summary>
        /// Returns the horizontal ETC axis value. For an assisted gamepad axis this is the last
        /// per-frame result, not the base set by SetLookSensitivity.
        /// </summary>
        public float GetLookSensitivity()
        {
            return ETCInput.GetAxisSensitivity(GetHorizontalLookAxisName());
        }
        
        /// <summary>
        /// Each component goes straight to that axis's assistant, and an axis without one ignores
        /// its component; SetSensitivityBoostAfter routes its values the same way.
        /// </summary>
        public void SetSensitivityBoost(Vector2 boost)
        {
            if(m_HorizontalAssistant != null)
            {
                m_HorizontalAssistant.SensitivityBoost = boost.x;
            }
            if(m_VerticalAssistant != null)
            {
                m_VerticalAssistant.SensitivityBoost = boost.y;
            }
        }

        public void SetSensitivityBoostAfter(Vector2 boostAfter)
        {
            if(m_HorizontalAssistant != null)
            {
                m_HorizontalAssistant.SensitivityBoostAfter = boostAfter.x;
            }
            if(m_VerticalAssistant != null)
            {
                m_VerticalAssistant.SensitivityBoostAfter = boostAfter.y;
            }
        }

        private void Update()
        {
            UpdateLookAssistant();
        }

        /// <summary>
        /// For each assisted axis this overwrites the ETC sensitivity every frame, so a value
        /// written by SetLookSensitivity lasts only until the next Update on that axis. The
        /// assistant reads the raw Input axis, not the output of ETC.
        /// </summary>
        private void UpdateLookAssistant()
        {
            float deltaTime = Time.deltaTime;

            if(m_HorizontalAssistant != null)
            {
                 float axisValue = Input.GetAxis(m_HorizontalLookAxis);
                 float sensitivity = m_HorizontalAssistant.GetValue(m_GlobalLookSensitivity.x, axisValue, deltaTime);
                 
                 ETCInput.SetAxisSensitivity(GetHorizontalLookAxisName(), sensitivity);
            }
            if(m_VerticalAssistant != null)
            {
                 float axisValue = Input.GetAxis(m_VerticalLookAxis);
                 float sensitivity = m_VerticalAssistant.GetValue(m_GlobalLookSensitivity.y, axisValue, deltaTime);
                 
                 ETCInput.SetAxisSensitivity(GetVerticalLookAxisName(), sensitivity);
            }
        }

                
        
        private void OnMoveStart()
        {
            IsMoving = true;
        }

        private void OnMoveEnd()
        {
            IsMoving = false;
        }

        /// <summary>
        /// Keyboard-mouse mode overrides m_Type, and any EControllerType other than Touchpad or
        /// Gamepad gives an empty axis name. The other three name getters check in the same order.
        /// </summary>
        private string GetHorizontalLookAxisName()
        {
            if(InputUtils.IsKeyboardMouseControl())
            {
                return "HorizontalLookStandalone";
            }
            
            switch(m_Type)
            {
                case EControllerType.Touchpad:  return "HorizontalLook";
                case EControllerType.Gamepad:   return "HorizontalLookGamepad";
                default:                        return string.Empty;
            }
        }

        private string GetVerticalLookAxisName()
        {
            if(InputUtils.IsKeyboardMouseControl())
            {
                return "VerticalLookStandalone";
            }
            
            switch(m_Type)
            {
                case EControllerType.Touchpad:  return "VerticalLook";
                case EControllerType.Gamepad:   return "VerticalLookGamepad";
                default:                        return string.Empty;
            }
        }

        private string GetVerticalMovementAxisName()
        {
            if(InputUtils.IsKeyboardMouseControl())
            {
                return "VerticalMovementStandalone";
            }
            
            switch(m_Type)
            {
                case EControllerType.Touchpad:  return "VerticalMovement";
                case EControllerType.Gamepad:   return "VerticalMovementGamepad";
                default:                        return string.Empty;
            }
        }

        private string GetHorizontalMovementAxisName()
        {
            if(InputUtils.IsKeyboardMouseControl())
            {
                return "HorizontalMovementStandalone";
            }
            
            switch(m_Type)
            {
                case EControllerType.Touchpad:  return "HorizontalMovement";
                case EControllerType.Gamepad:   return "HorizontalMovementGamepad";
                default:                        return string.Empty;
            }
        }
    }
}
