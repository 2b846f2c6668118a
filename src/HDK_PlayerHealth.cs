using System.Collections;
using Game;
using UnityEngine;

/// <summary>
/// The player's health. Reaching zero leaves it below zero, the mark Player uses to revive on
/// respawn, and sends Player.Died once after a short delay.
/// </summary>
public class HDK_PlayerHealth : MonoBehaviour
{
    [SerializeField] private float m_MaxHealth = 100f;
    [SerializeField] private float m_DeathDelay = 1f;

    private float m_Health;

    public float Health { get { return m_Health; } }

    private void Awake()
    {
        m_Health = m_MaxHealth;
    }

    public void Revive()
    {
        m_Health = m_MaxHealth;
    }

    public void TakeDamage(float damage)
    {
        if (m_Health <= 0f)
        {
            return;
        }

        m_Health -= damage;
        if (m_Health > 0f)
        {
            return;
        }

        // Died comes after m_DeathDelay, so what still runs on the dead player (the paralysis's
        // forced look) ends before the Died handlers respawn it, which revives it.
        m_Health = -1f;
        StartCoroutine(SendDied());
    }

    private IEnumerator SendDied()
    {
        yield return new WaitForSeconds(m_DeathDelay);
        Messages.Send(MessageID.Player.Died, this);
    }
}
