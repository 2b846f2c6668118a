using UnityEngine;

/// <summary>
/// A full-screen overlay faded through its CanvasGroup: TextIn raises the alpha to 1, TextOut
/// lowers it to 0, at m_Speed per second. TextIn wins when both are set.
/// </summary>
public class HDK_UIFade : MonoBehaviour
{
    public bool TextIn;
    public bool TextOut;

    [SerializeField] private float m_Speed = 1f;

    private CanvasGroup m_CanvasGroup;

    private void Awake()
    {
        m_CanvasGroup = GetComponent<CanvasGroup>();
    }

    private void Update()
    {
        if (TextIn)
        {
            m_CanvasGroup.alpha = Mathf.Clamp01(m_CanvasGroup.alpha + m_Speed * Time.deltaTime);
        }
        else if (TextOut)
        {
            m_CanvasGroup.alpha = Mathf.Clamp01(m_CanvasGroup.alpha - m_Speed * Time.deltaTime);
        }
    }
}
