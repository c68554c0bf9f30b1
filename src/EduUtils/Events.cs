using System;
using UnityEngine;
using EduUtils.Visual;

namespace EduUtils.Events
{
    /// <summary>
    /// The games name the same three mouse events in several ways; each name stands for one of them.
    /// </summary>
    public enum MouseEventType
    {
        Down,
        Up,
        UpAsButton,
        ON_DOWN = Down,
        MOUSE_DOWN = Down,
        OnPointerDown = Down,
        MouseUp = Up,
        MOUSE_UP = Up,
        MouseUpAsButton = UpAsButton
    }

    /// <summary>
    /// Raises MouseEvent with its own object for the mouse messages that the object gets.
    /// </summary>
    public class MouseEventSystem : MonoBehaviour
    {
        public event Action<GameObject, MouseEventType> MouseEvent;

        private void OnMouseDown()
        {
            Raise(MouseEventType.Down);
        }

        private void OnMouseUp()
        {
            Raise(MouseEventType.Up);
        }

        private void OnMouseUpAsButton()
        {
            Raise(MouseEventType.UpAsButton);
        }

        protected virtual void Raise(MouseEventType type)
        {
            if (MouseEvent != null)
            {
                MouseEvent(gameObject, type);
            }
        }
    }

    /// <summary>
    /// The same events, with the ObjectSequence on its object as target.
    /// </summary>
    public class SequenceMouseEvent : MouseEventSystem
    {
        public new event Action<ObjectSequence, MouseEventType> MouseEvent;

        protected override void Raise(MouseEventType type)
        {
            if (MouseEvent != null)
            {
                MouseEvent(GetComponent<ObjectSequence>(), type);
            }
        }
    }

    /// <summary>
    /// Handed to the handlers of ParticleSystemCleaner.ParticleSystemDone.
    /// </summary>
    public class ParticleSystemEvent
    {
    }
}
