/*
 * Collects every View and GUIBehaviour under its GameObject, initializes them with itself, and
 * tracks which views are open. m_Opened works as a stack whose top is index 0: Push inserts at the
 * front and Pop closes the front, while Show closes all open views and appends its target. Views
 * are looked up by exact runtime type. Each view is given OnViewClose as a callback, which removes
 * it from m_Opened. The scene system initializes it through ISceneObject and polls
 * IsReadyForActivation until every view and behaviour reports initialized.
 */
using System.Collections.Generic;
using Game.Gameplay;
using UnityEngine;

namespace Game.GUI
{
    /// <summary>
    /// GUI Component
    /// </summary>
    public class Frontend : MonoBehaviour, ISceneObject
    {
        [SerializeField]
        private View m_DefaultView = null;

        private List<View> m_Views = new List<View> (16);
        private AudioSource m_AudioSource = null;
        private IScreenController m_ScreenController = null;
        /// <summary>
        /// Open views, with index 0 as the top of the stack used by Push and Pop.
        /// </summary>
        public List<View> m_Opened = new List<View> (8);
        private List<GUIBehaviour> m_Behaviours = new List<GUIBehaviour>(32);

        /// <summary>
        /// Android only: gets the current activity through the UnityPlayer Java class and calls its
        /// ShowPause method. The using blocks dispose both Java references.
        /// </summary>
        public void ShowAD()
        {
            /// Init the "UnityPlayer" class
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                /// Get the Current Activity in Unity
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    /// Calling a method in Java
                    jo.Call("ShowPause");
                }
            }
        }

        # region properties

        public AudioSource AudioSource { get { return m_AudioSource; } }
        public GameplayDirector GameplayDirector { get; private set; }
        public IScene Scene { get; private set;  }
        public List<GUIBehaviour> Behaviours { get { return m_Behaviours; } }
        public EControllerType ControllerType { get { return GetControllerType(); } }
        public IScreenController ScreenController { get { return m_ScreenController; } }

        bool ISceneObject.IsReadyForActivation { get { return GetIsReadyForActivation(); } }

        #endregion

        # region public methods

        void ISceneObject.Initialize(IScene scene)
        {
            Scene = scene;
            Initialize ();
        }

        void ISceneObject.Start(IScene scene)
        {
        }

		/// <summary>
		/// Returns null without closing anything when no view of exactly type T is registered.
		/// </summary>
		public T Show<T> () where T : View
		{
            View view = GetView<T>();
            if (view == null)
            {
                return view as T;
            }

            // Walks from the end because each Close may remove the view from m_Opened through
            // OnViewClose. In a forward loop that removal would shift the later indices.
            int i = m_Opened.Count;
            while (i-- > 0)
            {
                View openedView = m_Opened[i];
                openedView.Close();
            }

            view.Show();
            m_Opened.Add(view);

            return view as T;
		}
        
        public T Push <T>() where T : View
        {
            View view = GetView<T>();
            if (view == null)
            {
                return null;
            }

            view.Show();
            // Inserted at the front so that Pop closes it first. Views below it stay open.
            m_Opened.Insert(0, view);

            return view as T;
        }

        public void Pop ()
        {
            if (m_Opened.Count == 0)
            {
                return;
            }

            // Closing may remove the view through OnViewClose, so the count is checked again
            // before the new front is shown. Example: with [Pause, Hud] open, Pop closes Pause and
            // shows Hud again.
            m_Opened[0].Close();

            if (m_Opened.Count > 0)
            {
                m_Opened[0].Show();
            }
        }

        public void Close<T>() where T : View
        {
            View view = GetView<T>();
            if (view == null)
            {
                return;
            }

            // Closes only the first matching entry and returns at once. The enumeration therefore
            // does not continue after Close may have changed the list.
            foreach (View v in m_Opened)
            {
                if (v != view)
                {
                    continue;
                }

                v.Close();
                return;
            }
        }

        public void CloseAllViews()
        {
            int i = m_Opened.Count;
            while (i-- > 0)
            {
                View openedView = m_Opened[i];
                openedView.Close();
            }
        }

        /// <summary>
        /// Unlike GetView, this uses 'is', so a derived view type also counts. Example: with T as
        /// FadingView, an open FadingTextView returns true.
        /// </summary>
        public bool IsDisplayed<T>()
        {
            for (int i = 0; i < m_Opened.SafeCount (); i++)
            {
                if (m_Opened[i] is T)
                {
                    return true;
                }
            }

            return false;
        }

        public void ExitGame()
        {
            Application.Quit();
        }
        #endregion

        # region Private methods

        private void Start ()
        {
        }

        private void OnViewClose (View view)
        {
            m_Opened.Remove (view);
        }

        /// <summary>
        /// GameplayDirector is found before behaviours initialize, and all views and behaviours are
        /// initialized before the default view is shown. A screen controller must exist among the
        /// children, because it is used without a null check.
        /// </summary>
        private void Initialize ()
        {
            m_AudioSource = GetComponent<AudioSource>();
            GameplayDirector = FindObjectOfType<GameplayDirector>();

            View[] views = GetComponentsInChildren<View> (true);
            m_Views.AddRange (views);
            foreach (View view in views)
            {
                // Each view gets OnViewClose as its close callback, which keeps m_Opened in step
                // with closes.
                view.Initialize (this, OnViewClose);
            }

            m_Behaviours.AddRange(GetComponentsInChildren<GUIBehaviour>(true));
            foreach (GUIBehaviour behaviour in m_Behaviours)
            {
                behaviour.Initialize( this);
            }

            m_ScreenController = GetComponentInChildren<IScreenController>(true);
            m_ScreenController.Initialize(this);

            if (m_DefaultView != null)
            {
                m_DefaultView.Show();
                m_Opened.Add(m_DefaultView);
            }
        }

        private void Deinitialize()
        {
            m_Opened.Clear();

            foreach(View view in m_Views)
            {
                view.Deinitialize();
            }

            foreach (GUIBehaviour behaviour in m_Behaviours)
            {
                behaviour.Deinitialize();
            }

            m_ScreenController.Deinitialize();
        }

        /// <summary>
        /// Uses an exact type match, and the first hit wins. Example: GetView&lt;FadingView&gt;
        /// does not find a FadingTextView, and two views of the same class return the earlier
        /// child.
        /// </summary>
        private View GetView<T> () where T : View
        {
            System.Type typeT = typeof (T);
            foreach (View view in m_Views)
            {
                System.Type type = view.GetType ();
                if (typeT != type)
                {
                    continue;
                }

                return view;
            }

            return null;
        }

        /// <summary>
        /// Scene activation waits until every behaviour and every view has finished initializing.
        /// Empty lists count as ready.
        /// </summary>
        bool GetIsReadyForActivation()
        {
            // Check if all GUIBehaviours are initialized
            for (int i = 0; i < m_Behaviours.SafeCount(); i++)
            {
                GUIBehaviour guiBehaviour = m_Behaviours[i];
                if (!guiBehaviour.IsInitialized)
                {
                    return false;
                }
            }

            // Check if all Views are initialized
            for (int i = 0; i < m_Views.SafeCount(); i++)
            {
                View view = m_Views[i];
                if (!view.IsInitialized)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Falls back to Unknown when no GameplayDirector was found during Initialize.
        /// </summary>
        EControllerType GetControllerType()
        {
            return GameplayDirector != null ? GameplayDirector.ControllerType : EControllerType.Unknown;
        }

        #endregion
    }
}
