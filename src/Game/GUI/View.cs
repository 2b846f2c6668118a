/*
 * Base for GUI views. Initialize stores the frontend and the close callback, hides the object and
 * runs OnInitialize. Show and Close toggle the object and IsOpened around the OnOpen, OnOpened and
 * OnClose hooks. Deinitialize runs OnDeinitialize and then drops the references. Update forwards
 * to OnUpdate, so it runs only while the object is active.
 */
using System;
using Game.Gameplay;
using UnityEngine;

namespace Game.GUI
{
	public abstract class View : MonoBehaviour
	{
		#region Fields

		private Action<View> m_CloseCallback;

		#endregion

		#region Properties

		public Frontend Frontend { get; private set; }

		public bool IsOpened { get; private set; }

		public bool IsInitialized { get; private set; }

		#endregion

		#region Methods

		protected virtual void OnUpdate()
		{
		}

		protected virtual void OnOpen()
		{
		}

		protected virtual void OnOpened()
		{
		}

		protected virtual void OnClose()
		{
		}

		protected virtual void OnInitialize()
		{
		}

		protected virtual void OnDeinitialize()
		{
		}

		public void Initialize(Frontend frontend, Action<View> onCloseCallback)
		{
			this.Frontend = frontend;
			m_CloseCallback = onCloseCallback;

			// Views start hidden until Show activates them.
			this.SetActive(false);

			this.OnInitialize();

			IsInitialized = true;
		}

		public void Deinitialize()
		{
			this.OnDeinitialize();

			this.Frontend = null;
			m_CloseCallback = null;

			IsInitialized = false;
		}

		public void Show()
		{
			// OnOpen runs while the view is still inactive; OnOpened runs after activation and
			// after IsOpened is set.
			this.OnOpen();
			this.SetActive(true);
			IsOpened = true;
			this.OnOpened();
		}

		public void Close()
		{
			this.OnClose();
			this.SetActive(false);
			IsOpened = false;

			// The callback receives the view after it is hidden; after Deinitialize it is null and
			// nothing is notified.
			if (m_CloseCallback != null)
			{
				m_CloseCallback(this);
			}
		}

		/// <summary>
		/// The audio helpers do nothing for a null clip or a frontend without an AudioSource, but
		/// Frontend itself must be set.
		/// </summary>
		protected void AudioPlay(AudioClip clip, ulong delay = 0)
		{
			if (clip == null)
			{
				return;
			}

			AudioSource audio = this.Frontend.AudioSource;
			if (audio == null)
			{
				return;
			}

			audio.clip = clip;
			audio.Play(delay);
		}

		protected void AudioPlayOneShot(AudioClip clip)
		{
			if (clip == null)
			{
				return;
			}

			if (this.Frontend.AudioSource == null)
			{
				return;
			}

			this.Frontend.AudioSource.PlayOneShot(clip);
		}

		protected void AudioStop()
		{
			if (this.Frontend.AudioSource == null)
			{
				return;
			}

			this.Frontend.AudioSource.Stop();
		}

		protected void SetActive(bool isActive)
		{
			this.gameObject.SetActive(isActive);
		}

		#endregion

		#region MonoBehaviour

		private void Update()
		{
			this.OnUpdate();
		}

		#endregion
	}
}
