using System;
using UnityEngine;
using EduUtils.Events;

namespace EduUtils.Interface.CapitolInterface
{
    /// <summary>
    /// The chapter screen: a click on an element of the current chapter makes it the active one, and the
    /// play button hands on to handlePlay.
    /// </summary>
    public abstract class CapitolInterface : MonoBehaviour
    {
        public GameObject[] capitols;
        public GameObject playButton;

        protected Element ActiveELement;

        /// <summary>
        /// The active element starts as the chapter's current action, else as its first element.
        /// </summary>
        protected virtual void Start()
        {
            Element[] elements = capitols[InterfacePlayList.ActionList.currentChapterIndex].GetComponentsInChildren<Element>(true);
            string current = InterfacePlayList.ActionList.currentChapter.currentAction;
            ActiveELement = Array.Find(elements, element => element.name == current) ?? elements[0];
            foreach (Element element in elements)
            {
                element.gameObject.AddComponent<MouseEventSystem>().MouseEvent += ElementClicked;
            }
            playButton.AddComponent<MouseEventSystem>().MouseEvent += handlePlay;
        }

        private void ElementClicked(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.Down)
            {
                ActiveELement = target.GetComponent<Element>();
            }
        }

        protected abstract void handlePlay(GameObject target, MouseEventType type);
    }
}
