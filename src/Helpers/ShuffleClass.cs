using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class ShuffleClass
    {
        /// <summary>
        /// Shuffles the list in place (Fisher-Yates), so that every order is equally likely.
        /// </summary>
        public static void Shuffle<T>(List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }
    }
}
