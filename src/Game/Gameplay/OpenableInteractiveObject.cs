/*
 * An animated interactive object that keeps its open state in the Animator's "open" bool.
 * Interaction toggles that state, ForceOpen and ForceClose set it directly, and opening or closing
 * plays a sound. AI agents may use it only while it is closed, and a reset closes it silently.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Gameplay
{
	public class OpenableInteractiveObject : AnimatedInteractiveObject
	{
		[Space]
		[Header( "Openable Interactive Object" )]
		[SerializeField] private AudioClip m_OpenSound;
		[SerializeField] private AudioClip m_CloseSound;

		public bool IsOpen
		{ 
			get { return GetBoolAnimParam( "open" ); }
		}
		
		public void ForceOpen()
		{
			if ( IsOpen )
			{
				return;
			}
			
			Open();
		}
		
		public void ForceClose()
		{
			if ( !IsOpen )
			{
				return;
			}
			
			Close();
		}

		protected override void OnInteraction( Agent agent )
		{
			// Each interaction flips the state, so an open object closes and a closed one opens,
			// both with sound.
			bool open = GetBoolAnimParam( "open" );

			if ( open )
			{
				Close();

				return;
			}

			Open();
		}

		protected override bool CanBeUsedByAI( Agent agent )
		{
			if ( !IsUsableByAI )
			{
				return false;
			}
			
			return !GetBoolAnimParam( "open" );
		}

		protected override void OnReset()
		{
			base.OnReset();

			if ( !IsOpen )
			{
				return;
			}

			// Closed silently so that a reset does not play the close sound.
			Close(  true );
		}
		
		private void Open( bool silent = false )
		{
			SetAnimParam( "open" , true );

			if ( silent )
			{
				return;
			}
			
			PlayOneShot( m_OpenSound );
		}
		
		private void Close( bool silent = false )
		{
			SetAnimParam( "open" , false );
			
			if ( silent )
			{
				return;
			}
			
			PlayOneShot( m_CloseSound );
		}
	}
}
