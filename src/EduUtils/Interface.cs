using System.Collections.Generic;
using UnityEngine;
using EduUtils.Interface.Navigation;

namespace EduUtils.Interface
{
    /// <summary>
    /// Turns a raw score, 0 to 100, into stars.
    /// </summary>
    public interface IStarsScoreGeter
    {
        int GetScore(int originalScore);
    }

    /// <summary>
    /// A game that asks questions and is scored by the first answer to each.
    /// </summary>
    public abstract class StarsMainGameScript<T> : MonoBehaviour
    {
        private int questions;
        private int rightFirst;
        private bool answered;

        protected void RegisterQuestion()
        {
            questions++;
            answered = false;
        }

        protected void RegisterAnswer(T answer, bool correct)
        {
            if (!answered && correct)
            {
                rightFirst++;
            }
            answered = true;
        }

        /// <summary>
        /// Logs the raw score, 100 times the questions right at the first answer over the questions asked,
        /// and its stars, and goes back to the chapter screen.
        /// </summary>
        protected void die()
        {
            int score = 100 * rightFirst / questions;
            int stars = new FiseScoreGetter().GetScore(score);
            Debug.Log("Score: " + score + ", stars: " + stars);
            Navigator.getInstance().LoadLevel("Interface_Capitol");
        }
    }

    /// <summary>
    /// A video or a game on the chapter screen; its name is its object's.
    /// </summary>
    public class Element : MonoBehaviour
    {
        public enum ElementType { VIDEO, GAME }

        public ElementType type;

        public ElementType getElementType()
        {
            return type;
        }
    }

    public static class InterfacePlayList
    {
        public static ActionList ActionList = new ActionList();
    }

    public class ActionList
    {
        public int currentChapterIndex;

        private readonly Dictionary<int, Chapter> chapters = new Dictionary<int, Chapter>();

        /// <summary>
        /// The chapter at currentChapterIndex, made when first asked.
        /// </summary>
        public Chapter currentChapter
        {
            get
            {
                if (!chapters.ContainsKey(currentChapterIndex))
                {
                    chapters[currentChapterIndex] = new Chapter();
                }
                return chapters[currentChapterIndex];
            }
        }
    }

    public class Chapter
    {
        /// <summary>
        /// The name of the element last played, kept by name since scenes are reloaded.
        /// </summary>
        public string currentAction;

        public void setCurrentActionFromElement(Element element)
        {
            currentAction = element.name;
        }
    }
}
