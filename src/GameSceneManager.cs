using System.Collections.Generic;

/// <summary>
/// Maps the instance IDs of AI body-part rigidbodies to the state machine that owns them, so a
/// hit or a sight ray on a body part can be traced back to its AI.
/// </summary>
public class GameSceneManager
{
    private static GameSceneManager m_Instance;

    private Dictionary<int, HDK_AIStateMachine> m_StateMachines = new Dictionary<int, HDK_AIStateMachine>();

    public static GameSceneManager instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameSceneManager();
            }
            return m_Instance;
        }
    }

    public void RegisterAIStateMachine(int key, HDK_AIStateMachine stateMachine)
    {
        m_StateMachines[key] = stateMachine;
    }

    /// <summary>
    /// The machine registered under key, or null.
    /// </summary>
    public HDK_AIStateMachine GetAIStateMachine(int key)
    {
        HDK_AIStateMachine stateMachine;
        m_StateMachines.TryGetValue(key, out stateMachine);
        return stateMachine;
    }
}
