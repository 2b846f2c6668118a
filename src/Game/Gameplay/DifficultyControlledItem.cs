/*
 * Shows or hides its GameObject once, when the director initializes it, based on difficulty. With
 * extra locks on, or on Nightmare, it is always active. Otherwise it is active only when the
 * current difficulty is at least m_MinDifficulty, comparing enum values by their underlying order.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class DifficultyControlledItem : BaseBehaviour, IGameplayObject
    {
        [SerializeField] private EDifficulty m_MinDifficulty;
        private GameplayDirector m_Director;
        private bool m_IsInitialized;
        bool IGameplayObject.IsInitialized { get { return m_IsInitialized; } }
        GameplayDirector IGameplayObject.GameplayDirector { get { return m_Director; } }
        void IGameplayObject.Initialize(GameplayDirector director)
        {
            m_Director = director;
            m_IsInitialized = true;
            if (director.IsExtraLocks)
            {
                SetActive(true);
                return;
            }
            if (director.Difficulty.Type == EDifficulty.Nightmare)
            {
                SetActive(true);
                return;
            }
            bool isActive = m_MinDifficulty <= m_Director.Difficulty.Type;
            SetActive(isActive);
        }
        void IGameplayObject.Deinitialize() { }
        void IGameplayObject.Reset() { }
    }
}
