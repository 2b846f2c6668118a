using Game;
using UnityEngine;

/// <summary>
/// The player's health. Reaching zero sends Player.Died once and leaves the health below zero,
/// the mark Player uses to revive on respawn.
/// </summary>
public class HDK_PlayerHealth : MonoBehaviour
{
    [SerializeField] private float m_MaxHealth = 100f;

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

        // Set before sending: the Died handlers respawn the player, which revives it.
        m_Health = -1f;
        Messages.Send(MessageID.Player.Died, this);
    }
}
