using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class Vector3Helper
    {
        /// <summary>
        /// Transform an array of floats of 3 values into a Vector3
        /// </summary>
        /// <param name="array">Array of float we convert</param>
        /// <param name="result">Out param for Vector3</param>
        /// <returns>True if array got a correct length false otherwise</returns>
        public static bool TryParse(float[] array, out Vector3 result)
        {
            // Elements after the third are ignored: {1, 2, 3, 4} gives (1, 2, 3). On failure the
            // result is zero, and a null array throws here.
            if (array.Length < 3)
            {
                result = Vector3.zero;
                return false;
            }
            result = new Vector3
            {
                x = array[0],
                y = array[1],
                z = array[2]
            };
            return true;
        }
    }
}
