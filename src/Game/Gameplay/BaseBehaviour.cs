/*
 * Common base for gameplay MonoBehaviours. Unity's private Start and Update call the protected
 * virtual OnStart and OnUpdate, so subclasses override those and call base. Position and Forward
 * read the transform directly.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public abstract class BaseBehaviour : MonoBehaviour
    {
        public Vector3 Position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }
        public Vector3 Forward
        {
            get { return transform.forward; }
        }
        protected virtual void OnStart() { }
        protected virtual void OnUpdate() { }
        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
        private void Start()
        {
            OnStart();
        }
        private void Update()
        {
            OnUpdate();
        }
    }
}
