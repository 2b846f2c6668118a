/*
 * Hold-to-disarm control for a triggered trap. TrapTriggered shows it and stores the trap. The
 * "Disarm" input or a pointer press on the control starts a countdown from the trap's
 * DisarmDuration. Holding counts the time down, releasing lets it climb back, and the progress
 * image shows the fraction done. At zero the trap is despawned and the control hides; it also
 * hides once the trap is gone or inactive.
 */
namespace Game.GUI
{
	using System;
    using Game.Gameplay;
    using ch.sycoforge.Decal;
	using UnityEngine;
	using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class HUDTrapEscapeControl : HUDControl, IPointerDownHandler, IPointerUpHandler
    {
        public void TrapTriggered(Trap trap)
        {
            Show();
            m_Trap = trap;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            m_Progress = this.GetComponentInChildren<Image>("Progress", true);
        }

        protected override void OnShow()
        {
            base.OnShow();
            ShowHint();
            m_Progress.fillAmount = 0;
        }

        protected override void OnHide()
        {
            base.OnHide();
            HideHint();
            // A negative time marks that no disarm is in progress; OnUpdate checks this before
            // touching the progress.
            m_RemainingDisarmTime = float.MinValue;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (m_Trap == null || !m_Trap.IsActive)
            {
                Hide();
                return;
            }

            if (IsInputButtonDown("Disarm"))
            {
                StartDisarmingProcess();
            }

            // Up is handled after down, so a press and release in the same frame leaves the
            // control released.
            if (IsInputButtonUp("Disarm"))
            {
                EndDisarmingProcess();
            }

            if (m_RemainingDisarmTime < 0)
            {
                return;
            }
            
            // Example with DisarmDuration 2: holding for 1.5 s leaves 0.5 s and a fill of 0.75.
            // Releasing for 1 s brings it back to 1.5 s and a fill of 0.25. The time never climbs
            // past 2.
            var direction = m_IsPressed ? -1f : 1f;
            m_RemainingDisarmTime = Mathf.Clamp(m_RemainingDisarmTime + Time.deltaTime * direction, 0, m_Trap.DisarmDuration);
            m_Progress.fillAmount = 1f - (m_RemainingDisarmTime / m_Trap.DisarmDuration);

            if (m_RemainingDisarmTime == 0)
            {
                m_Trap.Despawn();
                Hide();
            }
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            StartDisarmingProcess();
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            EndDisarmingProcess();
        }

        private void StartDisarmingProcess()
        {
            m_IsPressed = true;
            // A press during an unfinished countdown resumes it instead of restarting from full.
            if (m_RemainingDisarmTime > 0f)
            {
                return;
            }

            m_RemainingDisarmTime = m_Trap.DisarmDuration;
        }

        private void EndDisarmingProcess()
        {
            m_IsPressed = false;
        }

        private float m_RemainingDisarmTime = float.MinValue;
        private Trap m_Trap;
        private Image m_Progress;
        private bool m_IsPressed;
    }
}
