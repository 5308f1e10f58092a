// Stand-in for Unity's UnityEngine.Random (engine not available here).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rnd = new System.Random();


        public static float value => (float)(rnd.Next(0, 16777217) / 16777216.0);

        // max exclusive; returns min when max <= min, as Unity does
        public static int Range(int min, int max) => max <= min ? min : rnd.Next(min, max);

        // both ends inclusive
        public static float Range(float min, float max) => min + (max - min) * value;
    }
}
