/*
 * Unity state machine behaviour that stores an AI state machine reference, set through a
 * write-only property.
 */
using UnityEngine;

public class HDK_AIStateMachineLink : StateMachineBehaviour
{
    //// REFERENCE:
    //// https://docs.unity3d.com/ScriptReference/ScriptableObject.html

    protected HDK_AIStateMachine _stateMachine;
    public HDK_AIStateMachine stateMachine
    {
        // No getter exists, so only subclasses can read the stored reference, through the
        // protected field.
        set { _stateMachine = value; }
    }
}
