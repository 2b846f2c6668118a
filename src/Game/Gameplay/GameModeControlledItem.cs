/*
 * Scene object that stays active only in the game mode chosen in the inspector. The check runs
 * once in Initialize, and having a director set counts as initialized.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class GameModeControlledItem : BaseBehaviour, IGameplayObject
    {
        [SerializeField] private EGameMode m_GameMode;

        private GameplayDirector m_Director;

        bool IGameplayObject.IsInitialized
        {
            get { return m_Director != null; }
        }

        GameplayDirector IGameplayObject.GameplayDirector
        {
            get { return m_Director; }
        }

        void IGameplayObject.Initialize(GameplayDirector director)
        {
            m_Director = director;

            // GameMode resolves a DEBUG user setting to the director's own serialized mode.
            bool isActive = director.GameMode == m_GameMode;
            SetActive(isActive);
        }

        void IGameplayObject.Deinitialize()
        {

        }

        void IGameplayObject.Reset()
        {

        }
    }
}
