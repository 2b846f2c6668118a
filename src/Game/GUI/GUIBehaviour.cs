/*
 * Base for GUI components that Frontend initializes. It stores the Frontend, forwards Unity's
 * Update and OnDestroy to virtual hooks, and shows or hides by toggling its GameObject.
 * IsInitialized turns true only after OnInitialize returns, and Frontend polls it before scene
 * activation.
 */
using UnityEngine;

namespace Game.GUI
{
    public abstract class GUIBehaviour : MonoBehaviour
    {
        public bool IsInitialized { get; private set; }
        public Frontend Frontend { get; private set; }

        #region unity methods
        /// <summary>
        /// Unity calls Update only while the GameObject is active, so Hide also stops OnUpdate.
        /// </summary>
        private void Update()
        {
            OnUpdate();
        }

        /// <summary>
        /// Destruction runs OnDeinitialize but leaves IsInitialized unchanged.
        /// </summary>
        private void OnDestroy()
        {
            OnDeinitialize();
        }
        #endregion

        public void Show ()
        {
            SetActive(true);
            OnShow();
        }

        public void Hide ()
        {
            SetActive(false);
            OnHide();
        }

        # region public methods

        /// <summary>
        /// Frontend is set before OnInitialize so that overrides can use it.
        /// </summary>
        public void Initialize(Frontend frontend)
        {
            Frontend = frontend;

            OnInitialize ();
            IsInitialized = true;
        }

        public void Deinitialize()
        {
            OnDeinitialize();
            IsInitialized = false;
        }
        #endregion

        # region protected methods

        protected virtual void OnInitialize ()
        {
        }

        protected virtual void OnUpdate ()
        {
        }

        protected virtual void OnDeinitialize()
        {
        }

        protected virtual void OnShow ()
        {
        }

        protected virtual void OnHide ()
        {
        }

        protected void SetActive (bool isActive)
        {
            gameObject.SetActive (isActive);
        }
        #endregion
    }

}
