using UnityEngine;

/// <summary>
/// A hand-held gun. Each semi-automatic shot uses one round, plays the shot sound and casts a ray
/// along the view; an AI body part hit takes the damage and the push.
/// </summary>
public class HDK_FireWeapon : MonoBehaviour
{
    public int ammo = 1;

    [SerializeField] private AudioSource m_ShotSound;
    [SerializeField] private float m_Range = 50f;
    [SerializeField] private int m_Damage = 100;
    [SerializeField] private float m_Force = 20f;

    public void FireSemi()
    {
        if (ammo <= 0)
        {
            return;
        }

        ammo--;
        if (m_ShotSound != null)
        {
            m_ShotSound.Play();
        }

        // Aimed from the camera holding the weapon, or from the weapon itself.
        Camera view = GetComponentInParent<Camera>();
        Transform aim = view != null ? view.transform : transform;

        // Walls (Default) and doors (Interact) stop the shot; the AI's sensor and other triggers
        // do not.
        int layers = LayerMask.GetMask("Default", "Interact", "AI Body Part");
        RaycastHit hit;
        if (!Physics.Raycast(aim.position, aim.forward, out hit, m_Range, layers, QueryTriggerInteraction.Ignore) || hit.rigidbody == null)
        {
            return;
        }

        HDK_AIStateMachine stateMachine = GameSceneManager.instance.GetAIStateMachine(hit.rigidbody.GetInstanceID());
        if (stateMachine != null)
        {
            stateMachine.TakeDamage(hit.point, aim.forward * m_Force, m_Damage, hit.rigidbody);
        }
    }
}
