/*
 * Interactive object that drives an Animator found on itself or, failing that, on a child.
 * Interaction sets the bool parameter "interaction" to true. The setters do nothing when no
 * Animator was found, and the getters return fallback values.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class AnimatedInteractiveObject : InteractiveObject
    {
        private Animator m_Animator;
        protected override void OnInitialized()
        {
            base.OnInitialized();
            m_Animator = GetComponent<Animator>();
            if (m_Animator == null)
            {
                m_Animator = GetComponentInChildren<Animator>();
            }
        }
        protected override void OnInteraction(Agent agent)
        {
            base.OnInteraction(agent);
            // Nothing in this class sets the flag back to false.
            SetAnimParam("interaction", true);
        }
        protected void SetAnimParam(string param, bool value)
        {
            if (m_Animator == null)
            {
                return;
            }
            m_Animator.SetBool(param, value);
        }
        protected void SetAnimParam(string param, int value)
        {
            if (m_Animator == null)
            {
                return;
            }
            m_Animator.SetInteger(param, value);
        }
        protected void SetAnimParam(string param, float value)
        {
            if (m_Animator == null)
            {
                return;
            }
            m_Animator.SetFloat(param, value);
        }
        /// <summary>
        /// With no Animator the getters return false, int.MinValue or float.MinValue. These values
        /// are distinct from a real zero parameter.
        /// </summary>
        protected bool GetBoolAnimParam(string param)
        {
            return m_Animator != null && m_Animator.GetBool(param);
        }
        protected int GetIntAnimParam(string param)
        {
            if (m_Animator == null)
            {
                return int.MinValue;
            }
            return m_Animator.GetInteger(param);
        }
        protected float GetFloatAnimParam(string param)
        {
            if (m_Animator == null)
            {
                return float.MinValue;
            }
            return m_Animator.GetFloat(param);
        }
    }
}
