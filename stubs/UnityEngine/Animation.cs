// Stand-in for the Unity engine: Animator, its parameters, StateMachineBehaviour and the IK and
// bone lookups. Not Unity's code: written from the game's calls. States, clips and root motion
// are not simulated; the host gives what the controller asset and the avatar would: parameter
// names, state machine behaviours, bone transforms and whether the layer has an IK pass.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AvatarIKGoal { LeftHand = 2, RightHand = 3 }
    public enum HumanBodyBones { LeftFoot = 5, RightFoot = 6, Head = 10 }

    public sealed class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
    }

    public abstract class StateMachineBehaviour : ScriptableObject { }

    public sealed class Animator : Behaviour
    {
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();

        AnimatorControllerParameter[] m_Parameters = new AnimatorControllerParameter[0];
        float[] m_Values = new float[0];
        StateMachineBehaviour[] m_Prototypes = new StateMachineBehaviour[0], m_Behaviours;
        int m_BehavioursOwner;
        readonly Transform[] m_Bones = new Transform[(int)HumanBodyBones.Head + 1];
        readonly Vector3[] m_IKPositions = new Vector3[4];
        readonly float[] m_IKWeights = new float[4];
        Vector3 m_LookAtPosition;
        float m_LookAtWeight;

        /// <summary>Host side: the controller's layer has an IK pass, so OnAnimatorIK(0) is sent each frame.</summary>
        public bool ikPass;

        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name) hash = (hash ^ c) * 16777619;
            s_Names[(int)hash] = name;
            return (int)hash;
        }

        /// <summary>Host side: a parameter of the controller, at its default (0, false).</summary>
        public void AddParameter(string name, AnimatorControllerParameterType type)
        {
            m_Parameters = m_Parameters.Append(new AnimatorControllerParameter { name = name, type = type }).ToArray();
            m_Values = m_Values.Append(0f).ToArray();
        }
        /// <summary>Host side: a behaviour on the controller's states; each animator gets its own copy.</summary>
        public void AddBehaviour(StateMachineBehaviour behaviour)
        {
            m_Prototypes = m_Prototypes.Append(behaviour).ToArray();
            m_Behaviours = null;
        }
        /// <summary>Host side: the avatar's bone.</summary>
        public void SetBoneTransform(HumanBodyBones bone, Transform transform) { m_Bones[(int)bone] = transform; }

        public AnimatorControllerParameter[] parameters
        {
            get { return m_Parameters.Select(p => new AnimatorControllerParameter { name = p.name, type = p.type }).ToArray(); }
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            if (m_Behaviours == null || m_BehavioursOwner != GetInstanceID())
            {
                m_Behaviours = m_Prototypes.Select(p => Instantiate(p)).ToArray();
                m_BehavioursOwner = GetInstanceID();
            }
            return m_Behaviours.OfType<T>().ToArray();
        }

        int Find(int id, AnimatorControllerParameterType type, bool trigger)
        {
            int i = Array.FindIndex(m_Parameters, p => p.nameHash == id);
            string name = s_Names.TryGetValue(id, out string n) ? n : "Hash " + id;
            if (i < 0)
                Debug.LogWarning("Parameter '" + name + "' does not exist.");
            else if (m_Parameters[i].type != type && !(trigger && m_Parameters[i].type == AnimatorControllerParameterType.Trigger))
                Debug.LogWarning("Parameter '" + name + "' does not match type.");
            else
                return i;
            return -1;
        }
        void Set(int id, AnimatorControllerParameterType type, float value)
        {
            int i = Find(id, type, type == AnimatorControllerParameterType.Bool);
            if (i >= 0) m_Values[i] = value;
        }
        float Get(int id, AnimatorControllerParameterType type)
        {
            int i = Find(id, type, type == AnimatorControllerParameterType.Bool);
            return i < 0 ? 0f : m_Values[i];
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { Set(id, AnimatorControllerParameterType.Bool, value ? 1f : 0f); }
        public bool GetBool(string name) { return Get(StringToHash(name), AnimatorControllerParameterType.Bool) != 0f; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { Set(id, AnimatorControllerParameterType.Float, value); }
        public float GetFloat(string name) { return Get(StringToHash(name), AnimatorControllerParameterType.Float); }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { Set(id, AnimatorControllerParameterType.Int, value); }
        public int GetInteger(string name) { return (int)Get(StringToHash(name), AnimatorControllerParameterType.Int); }
        /// <summary>Stays set: no transition consumes it, since states are not simulated.</summary>
        public void SetTrigger(int id) { Set(id, AnimatorControllerParameterType.Trigger, 1f); }

        /// <summary>States are not simulated: there is nothing to jump to.</summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) { }

        public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return m_Bones[(int)humanBoneId]; }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { m_IKPositions[(int)goal] = goalPosition; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { m_IKWeights[(int)goal] = Mathf.Clamp01(value); }
        public void SetLookAtPosition(Vector3 lookAtPosition) { m_LookAtPosition = lookAtPosition; }
        public void SetLookAtWeight(float weight) { m_LookAtWeight = Mathf.Clamp01(weight); }

        internal override void EngineUpdate(float deltaTime)
        {
            if (ikPass) Engine.SendToObject(gameObject, "OnAnimatorIK", 0);
        }
    }
}
