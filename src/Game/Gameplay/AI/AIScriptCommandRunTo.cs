/*
 * Same as walking, but with the Run animator flag and a default nav mesh speed of 6 when the data
 * speed is zero.
 */
namespace Game.Gameplay.AI
{
    public class AIScriptCommandRunTo : AIScriptCommandWalkTo
    {
        public override ECommandType Type { get { return ECommandType.RunTo; } }
        protected override string AnimParam { get { return "Run"; } }

        #region protected methods
        protected override void OnActivate()
        {
            base.OnActivate();

            // Replaces the 1.5 walking default that the base activation already set, and keeps the
            // destination set there.
            Owner.NavMeshAgent.speed = Data.Speed != 0f ? Data.Speed : 6f;
            Owner.NavMeshAgent.isStopped = false;
        }         
        #endregion
    }
}
