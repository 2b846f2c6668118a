/*
 * Lets an enemy that walks into this object's trigger collider use the linked interactive object
 * by itself. On entry it checks that the object is set, usable by AI and not finished, and looks
 * for an Enemy on the collider or its parents. If the interaction succeeds, that enemy is paused
 * for half a second.
 */
using System.Collections;
using UnityEngine;

namespace Game.Gameplay.AI
{
    [RequireComponent(typeof(Collider))]
    public class AIInteractiveObjectActivator : BaseBehaviour
    {
        [SerializeField]
        private InteractiveObject m_InteractiveObject;

        #region Event's Handlers

        private void OnTriggerEnter(Collider other)
        {
            if (m_InteractiveObject == null)
                return;

            if (!m_InteractiveObject.IsUsableByAI)
                return;

            if (m_InteractiveObject.IsFinished)
                return;

            // GetComponentInParent also checks the collider's own GameObject, so colliders on
            // child bones of an enemy still count.
            Enemy enemy = other.gameObject.GetComponentInParent<Enemy>();
            if (enemy == null)
                return;

            if (m_InteractiveObject.Interact(enemy))
                StartCoroutine(WaitForAnimation_Coroutine(enemy));
        }

        #endregion

        private IEnumerator WaitForAnimation_Coroutine(Enemy enemy)
        {
            enemy.Stop();

            //Wait for animation
            yield return new WaitForSeconds(0.5f);

            enemy.Resume();
        }
    }
}
