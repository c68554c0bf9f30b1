using System;
using UnityEngine;
using EduUtils.Events;

namespace EduUtils.Visual
{
    /// <summary>
    /// A set of child objects of which one is shown at a time.
    /// </summary>
    public class ObjectSequence : MonoBehaviour
    {
        public GameObject[] children;

        public int CurrentChildIndex { get; private set; }

        public GameObject CurrentChild
        {
            get { return children[CurrentChildIndex]; }
        }

        /// <summary>
        /// Shows that child and hides the others.
        /// </summary>
        public void setCurrentChildIndex(int index)
        {
            CurrentChildIndex = index;
            for (int i = 0; i < children.Length; i++)
            {
                children[i].SetActive(i == index);
            }
        }
    }

    /// <summary>
    /// Once started, waits for its particle system to play out, tells so once and destroys its object.
    /// </summary>
    public class ParticleSystemCleaner : MonoBehaviour
    {
        public event Action<ParticleSystemEvent> ParticleSystemDone;

        private void Start()
        {
            Invoke("Done", GetComponent<ParticleSystem>().duration);
        }

        private void Done()
        {
            if (ParticleSystemDone != null)
            {
                ParticleSystemDone(new ParticleSystemEvent());
            }
            Destroy(gameObject);
        }
    }
}
