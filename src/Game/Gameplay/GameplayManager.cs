/*
 * Base for the director's managers. Initialize stores the director before calling the OnInitialize
 * hook, and StartGameplay forwards to the OnStartGameplay hook.
 */
namespace Game.Gameplay
{
    public abstract class GameplayManager : BaseBehaviour
    {
        protected GameplayDirector GameplayDirector { get; private set; }

        protected virtual void OnInitialize(GameplayDirector director)
        {

        }

        protected virtual void OnStartGameplay()
        {

        }

        public void Initialize(GameplayDirector director)
        {
            GameplayDirector = director;

            OnInitialize(director);
        }

        public void StartGameplay()
        {
            OnStartGameplay();
        }
    }
}
