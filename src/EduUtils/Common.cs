using System;

namespace EduUtils.Common
{
    /// <summary>
    /// An array that a scene can hold in an array, one row each.
    /// </summary>
    [Serializable]
    public class MultiDimensionalArray<T>
    {
        public T[] elements;

        public MultiDimensionalArray(int size)
        {
            elements = new T[size];
        }
    }
}

namespace EduUtils.DataManager
{
    /// <summary>
    /// The names of the sound channels.
    /// </summary>
    public enum CHANNELS
    {
        VOICE,
        SFX
    }
}
