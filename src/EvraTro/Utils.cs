/*
 * Static helpers the games share: coroutines that wait and then act or drive a 0 to 1 value each
 * frame, index and colour arrays, an in-place shuffle that arrays and lists both go through, and
 * copying a sprite's area into its own texture. The routines only run when a MonoBehaviour starts
 * them or another routine yields them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace EvraTro
{
    /// <summary>
    /// Helpers shared by the games: timed routines, index arrays, shuffles and textures.
    /// </summary>
    public static class Utils
    {
        public static IEnumerator ActionRoutine(float wait, Action action)
        {
            // WaitForSeconds uses scaled time, so a zero Time.timeScale holds the action back.
            yield return new WaitForSeconds(wait);
            action();
        }

        /// <summary>
        /// Calls action each frame with t going from 0 to 1 over duration; the last call has t = 1.
        /// </summary>
        public static IEnumerator ActionLoopRoutine(float duration, Action<float> action)
        {
            // Zero or negative durations skip the loop and only make the final call with 1.
            for (float time = 0; time < duration; time += Time.deltaTime)
            {
                action(time / duration);
                yield return null;
            }

            // Ends on exactly 1 even when the last frame's time step passes the duration.
            action(1);
        }

        public static int[] IndexedArray(int n)
        {
            var array = new int[n];
            for (int i = 0; i < n; i++)
                array[i] = i;
            return array;
        }

        public static int[] ShuffledIndexArray(int n)
        {
            var array = IndexedArray(n);
            ShuffleArray(array);
            return array;
        }

        public static void ShuffleArray<T>(T[] array)
        {
            // Arrays implement IList<T>, so arrays and lists use the same shuffle.
            ShuffleList(array);
        }

        public static void Shuffle<T>(List<T> list)
        {
            ShuffleList(list);
        }

        // Fisher–Yates, in place.
        static void ShuffleList<T>(IList<T> items)
        {
            for (int i = items.Count - 1; i > 0; i--)
            {
                // The int overload of Random.Range excludes its maximum, so i + 1 lets j equal i;
                // for i = 3, j is 0 to 3.
                int j = Random.Range(0, i + 1);
                var swap = items[i];
                items[i] = items[j];
                items[j] = swap;
            }
        }

        /// <summary>
        /// A new texture holding the sprite's part of its texture.
        /// </summary>
        public static Texture2D GetSubtexture(Sprite sprite)
        {
            var rect = sprite.rect;
            int width = (int)rect.width;
            int height = (int)rect.height;

            var texture = new Texture2D(width, height);
            // Sprite rect coordinates are truncated to whole pixels of the source texture.
            texture.SetPixels(0, 0, width, height, sprite.texture.GetPixels((int)rect.x, (int)rect.y, width, height));
            // Without Apply the pixels set above are not uploaded for rendering.
            texture.Apply();
            return texture;
        }

        public static Color[] ColoredArray(Color color, int n)
        {
            var array = new Color[n];
            for (int i = 0; i < n; i++)
                array[i] = color;
            return array;
        }
    }
}
