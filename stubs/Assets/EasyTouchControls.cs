// Stand-in for the Easy Touch Controls asset package (ETCBase, ETCJoystick, ETCInput): not the
// package's code, written from the game's calls. A joystick's value comes from the host (the
// on-screen stick or a look drag) or from the Unity input axes named in unityAxisX/unityAxisY.
// A movement joystick's axes with gravity pull its CharacterController down every frame, in the
// same Move as the stick's motion.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class ETCAxis
{
    public string name;
    public float speed = 1f;
    public float sensitivity = 1f;
    public float gravity;
    public Transform directTransform;
    public string unityAxis;
}

public abstract class ETCBase : MonoBehaviour
{
    internal static readonly List<ETCBase> s_Controls = new List<ETCBase>();
    public bool activated = true;
    public bool visible = true;
    public ETCAxis axisX = new ETCAxis();
    public ETCAxis axisY = new ETCAxis();

    private void OnEnable() { s_Controls.Add(this); }
    private void OnDisable() { s_Controls.Remove(this); }
}

public class ETCJoystick : ETCBase
{
    [Serializable] public class OnMoveHandler : UnityEvent<Vector2> { }

    /// <summary>true: moves axisX/axisY's transforms through their CharacterController; false: turns them (look).</summary>
    public bool isMovement = true;
    public UnityEvent onMoveStart = new UnityEvent();
    public OnMoveHandler onMove = new OnMoveHandler();
    public UnityEvent onMoveEnd = new UnityEvent();

    private Vector2 m_Touch;
    private bool m_OneFrame, m_Moving;

    /// <summary>The host's touch: a stick position that stays, or a drag that lasts one frame.</summary>
    public void SetTouch(Vector2 value, bool oneFrame)
    {
        m_Touch = value;
        m_OneFrame = oneFrame;
    }

    private void Update()
    {
        Vector2 value = m_Touch, drag = m_OneFrame ? m_Touch : Vector2.zero;
        if (!string.IsNullOrEmpty(axisX.unityAxis)) value.x += Input.GetAxis(axisX.unityAxis);
        if (!string.IsNullOrEmpty(axisY.unityAxis)) value.y += Input.GetAxis(axisY.unityAxis);
        if (m_OneFrame) m_Touch = Vector2.zero;
        if (!activated) value = Vector2.zero;

        if (value == Vector2.zero)
        {
            if (m_Moving) onMoveEnd.Invoke();
            m_Moving = false;
        }
        else
        {
            if (!m_Moving) onMoveStart.Invoke();
            m_Moving = true;
            onMove.Invoke(value);
        }

        if (isMovement)
        {
            Transform body = axisX.directTransform ?? axisY.directTransform;
            if (body == null) return;
            Vector3 motion = (body.right * value.x * axisX.speed + body.forward * value.y * axisY.speed) * Time.deltaTime;
            CharacterController controller = body.GetComponent<CharacterController>();
            if (controller == null) body.position += motion;
            else
            {
                motion += Vector3.down * (axisX.gravity + axisY.gravity) * Time.deltaTime;
                if (motion != Vector3.zero) controller.Move(motion);
            }
        }
        else if (value != Vector2.zero)
        {
            // A drag turns by its size once; a held stick turns per second, as ETC's joystick axes do.
            Vector2 turn = drag + (value - drag) * Time.deltaTime;
            if (axisX.directTransform != null) axisX.directTransform.Rotate(0, turn.x * axisX.sensitivity, 0);
            if (axisY.directTransform != null) axisY.directTransform.Rotate(-turn.y * axisY.sensitivity, 0, 0);
        }
    }
}

public static class ETCInput
{
    private static ETCAxis Find(string axisName)
    {
        foreach (ETCBase control in ETCBase.s_Controls)
        {
            if (control.axisX.name == axisName) return control.axisX;
            if (control.axisY.name == axisName) return control.axisY;
        }
        return null;
    }

    public static void SetAxisSpeed(string axisName, float speed)
    {
        ETCAxis axis = Find(axisName);
        if (axis != null) axis.speed = speed;
    }

    public static float GetAxisSpeed(string axisName)
    {
        ETCAxis axis = Find(axisName);
        return axis != null ? axis.speed : 0f;
    }

    public static void SetAxisSensitivity(string axisName, float sensitivity)
    {
        ETCAxis axis = Find(axisName);
        if (axis != null) axis.sensitivity = sensitivity;
    }

    public static float GetAxisSensitivity(string axisName)
    {
        ETCAxis axis = Find(axisName);
        return axis != null ? axis.sensitivity : 0f;
    }

    public static void SetAxisDirecTransform(string axisName, Transform transform)
    {
        ETCAxis axis = Find(axisName);
        if (axis != null) axis.directTransform = transform;
    }
}
